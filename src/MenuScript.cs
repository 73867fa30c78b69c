using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
/// <summary>
/// скрипт, что запускает уровень и показывает обучение если это нужно или запрошенно
/// в теории этот скрипт не нужен, если сделать обучение частью сцены уровня
/// </summary>
public class MenuScript : MonoBehaviour
{
    public GameObject MenuPanel;
    public UIPanelLoading LoadingPanel;
    public int IndexTutorial = 3;
    public int IndexGame = 2;
    /// <summary>
    /// отловить момент подготовки меню, для событий
    /// </summary>
    public event UnityAction OnLoadMenu = () => { };
    public bool SkipTutorial;
    public bool SaveSkipTutorial;
    AsyncOperation operation;
    bool skipTutorial;
    public event UnityAction ClickButtonPlay;
    private void Awake()
    {
        LoadingPanel.Active(false);
    }
    // Start is called before the first frame update
    void Start()
    {
        // These values persist across scene loads, so the menu resets them on entry.
        StaticData.ChangeTutorialOnGame = false;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        Time.timeScale = 1;
        MenuPanel.SetActive(true);
        StaticData.EndLoadPD += LoadPDd;


        if (!PlayerPrefs.HasKey("Tutorial"))
            PlayerPrefs.SetInt("Tutorial", SaveSkipTutorial == true ? 1 : 0); //0 == не пропускать, 1 == пропускать

        OnLoadMenu();
        // Loading starts at once on Start, without waiting for a click.
        OnClickButtonPlay();
    }


    public void BackMenu()
    {
        UserAnalytics.SendEvent("Возвращение в меню при ошибке загрузки");
        MenuPanel.SetActive(true);
        LoadingPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// функция запуска игры
    /// </summary>
    public void OnClickButtonPlay()
    {
        // When skipTutorial is true, the tutorial scene is loaded: the stored flag is 0 and
        // SkipTutorial is unset.
        skipTutorial = PlayerPrefs.GetInt("Tutorial") == 0 && !SkipTutorial; //всегда обучение перед игрой  или точечно из уровня
        StartLoad();
        StartCoroutine(ILoadScene());
    }

    void StartLoad()
    {
        MenuPanel.SetActive(false);
        LoadingPanel.gameObject.SetActive(true);

        ClickButtonPlay?.Invoke();
    }

    IEnumerator ILoadScene()
    {
        // Waits until the loading panel has been drawn before the asset loading starts.
        yield return new WaitForEndOfFrame();

        StaticData.LoadAllAsset();

        StaticData.SaveChanges();
        LoadingPanel.StartLoading(operation, true, false);
    }


    /// <summary>
    /// из тьютора стадии старта уровня
    /// </summary>
    public void PlayGameStart(bool tutorial)
    {
        skipTutorial = PlayerPrefs.GetInt("Tutorial") == 0;
        StartLoad();
        StartCoroutine(ILoadScene());
    }

    void LoadPDd()
    {
        // Unsubscribes so that one EndLoadPD event starts exactly one scene load.
        StaticData.EndLoadPD -= LoadPDd;

        int tmpIndx = skipTutorial ? IndexTutorial : IndexGame;

        operation = SceneLoadAnalytics.SceneLoadAsync(tmpIndx);
        
    }
}
