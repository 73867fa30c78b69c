using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System;
using System.Collections.Generic;

public class PromoSDK : MonoBehaviour
{
	private static PromoSDK I;

	public static bool IsOneShot;

	[SerializeField]
	private ScreenOrientation GameOrientation = ScreenOrientation.Landscape;

	[SerializeField]
	private string m_JsonUrlTag = JSON_URL_pref;
    
	private string JSON_URL;
	private const string JSON_URL_pref = url_http + url_test + SDK_prefix + json_prefix;
	private const string url_http = "https://";
	private const string url_test = "promo.example/";
	private const string SDK_prefix = "_sdk/";
	private const string json_prefix = "json/";

	static private PromoData data  = new PromoData();

	//Проверка инициализации SDK
	static private bool isInit;

	private Platform platform;

	public static event Action<bool> BrowserActive;

	public static void Open(string fallbackURL)
	{
		if (Can)  
		{
			I.OpenBrowser(fallbackURL);
		}
	}

	public static bool Can
	{
		get
		{
			return I != null && I.gameObject != null;
		}
	}

	public bool NeedShowPage
	{
		get
		{
			return  data.needShowPage;
		}

	}

	public bool IsInit
	{
		get
		{
			return isInit;
		}
	}

	public static bool IsReceive
	{
		get
		{
			return Can && data.jsonReceived;
		}
	}

	public static bool IsShow
	{
		get
		{
			return InAppBrowser.IsInAppBrowserOpened();
		}
	}

	public static bool IsCanOpen
	{
		get
		{
			return isInit &&   
				data.jsonReceived && 
				data.needShowPage &&
				!string.IsNullOrEmpty(data.PAGE_URL);
		}
	}

	void Awake()
	{   
		if (I != null)
		{
			Destroy(this);
			return;
		}

		I = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		Init();
	}

	private void OnApplicationFocus(bool focus)
	{
		if(focus)
		{
			SetDefaultOrientation();
		}
	}

	void OnDestroy()
	{
		if (I != this)
		{
			return;
		}
		BrowserActive = null;
		isInit = false;
	}

	private void CreateURLPostJSON()
	{
		string id = Application.identifier;
		string tag = m_JsonUrlTag;
		const string plainScheme = "http://";
		if (!string.IsNullOrEmpty (tag) && tag.StartsWith (plainScheme, StringComparison.OrdinalIgnoreCase))
		{
			tag = url_http + tag.Substring (plainScheme.Length);
		}
		JSON_URL = tag + id + ".json?v=" + DateTime.UtcNow.ToFileTimeUtc ();
	}

	private void Init()
	{
		if (isInit)
		{ 
			return;
		}

		SetPlatform ();
		CreateURLPostJSON ();

		InAppBrowserBridge bridge = FindObjectOfType<InAppBrowserBridge> ();
		bridge.onBrowserClosed.AddListener (delegate { 
			SetDefaultOrientation();
			if (BrowserActive != null) BrowserActive (false); });

		bridge.onAndroidBackButtonPressed.AddListener (delegate {
			SetDefaultOrientation();
			if (BrowserActive != null) BrowserActive (false); });

		bridge.onBrowserFinishedLoading.AddListener (delegate(string url) {
			SetDefaultOrientationForBehavior();
		});

		bridge.onBrowserFinishedLoadingWithError.AddListener (delegate(string url, string error) {
			InAppBrowser.CloseBrowser();
			SetDefaultOrientation();
			if (BrowserActive != null) BrowserActive(false);
		});

		SetDefaultOrientation();
		isInit = true;
		InitData ();
	}

	private void SetPlatform()
	{
		#if UNITY_IOS
		platform = Platform.IOS;
		#elif UNITY_ANDROID
		platform = Platform.ANDROID;
		#endif
	}

	private void InitData()
	{
		if (!data.jsonReceived) 
		{
			StartCoroutine (GetData ());
		}
	}

	private void OpenBrowser(string fallbackURL = "")
	{
		if (!isInit) 
		{
			Init ();
		}

		if (!data.jsonReceived)
		{
			InitData ();
			if (BrowserActive != null) BrowserActive (false);
			return;
		}
		if (!data.needShowPage)
		{
			if (BrowserActive != null) BrowserActive (false);
			return;
		}
		InAppBrowser.DisplayOptions options = new InAppBrowser.DisplayOptions();
		options.displayURLAsPageTitle = false;
		options.backButtonText = "Back in Game";
		options.barBackgroundColor = "#C0C0C0";
		options.textColor = "#FFFFFF";
		options.shouldStickToPortrait = true;

		if (!string.IsNullOrEmpty(data.PAGE_URL))
		{
			IsOneShot = true;
			if (BrowserActive != null) BrowserActive (true);
			InAppBrowser.OpenURL (data.PAGE_URL,options);
			UserAnalytics.SendEvent (fallbackURL + ": Open Browser");
		}
		else
		{
			if (BrowserActive != null) BrowserActive (false);
		}
	}

	private void SetDefaultOrientationForBehavior()
	{
		switch (platform) 
		{
		case Platform.ANDROID:
			{
				SetDefaultOrientation(data.portraitOrientation ? ScreenOrientation.Portrait : GameOrientation);
				break;
			}

		case Platform.IOS:
			{

				break;
			}
		}
	}

	private void SetDefaultOrientation(ScreenOrientation orientation)
	{
		if (Screen.orientation != orientation)
		{
			Screen.orientation = orientation;
		}
	}

	private void SetDefaultOrientation()
	{
		switch (platform) 
		{
		case Platform.ANDROID:
			{
				SetDefaultOrientation(GameOrientation);
				break;
			}

		case Platform.IOS:
			{
				break;
			}
		}
	}

	IEnumerator GetData()
	{
		WWW www = new WWW (JSON_URL);
		yield return www;
		data.GetJSON(www.text, platform);
	}

	private enum Platform
	{
		ANDROID = 1, 
		IOS = 2
	}

	private class PromoData 
	{
		public bool needShowPage;
		public bool portraitOrientation;
		public string PAGE_URL;
		public bool jsonReceived;

		private JSONNode jsonArray = null;

		public void GetJSON(string s, Platform platform)
		{

			if (string.IsNullOrEmpty (s) || !ParseJSON (s))
			{
				return;
			}
			//разобрать массив и выделить given JSON
			switch (platform) 
			{
			case Platform.ANDROID: 
				{
					JSONElement("needShowPage", "portrait", "urlAndroid");
					break;
				}
			case Platform.IOS: 
				{
					JSONElement("needShowPageiOS", "portrait", "urliOS");
					break;
				}
			}
			jsonReceived = true;
			jsonArray = null;
		}

		private bool ParseJSON(string s)
		{
			try 
			{
				jsonArray = JSON.Parse (s);
			} 
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		private bool FindData(ref string key)
		{
			JSONNode j = jsonArray [key];
			bool result = (j != null) && (!string.IsNullOrEmpty (j.Value));
			if (result)
			{
				key = j.Value;
			}
			return result;
		}

		private void JSONElement(string nameData1, string nameData2, string nameData3) 
		{
			if (jsonArray == null) 
			{
				Debug.LogError (this.GetType() + " error: jsonArray is null");
				return;
			}

			if (FindData (ref nameData1))
			{
				needShowPage = Convert.ToBoolean (nameData1);
			}

			if (FindData (ref nameData2)) 
			{
				portraitOrientation = Convert.ToBoolean (nameData2);
			}

			if (FindData (ref nameData3))
			{
				PAGE_URL = Convert.ToString (nameData3);
			}
		}
	}
}
