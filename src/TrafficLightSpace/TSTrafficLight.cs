/*
 * Turns each TSTrafficLight component into a plain TrafficLightInfo record that
 * TSTrafficLightController drives every frame. In Awake a light copies its phase and point lists
 * into arrays and appends its info to the static list, which the controller takes over in its own
 * Start. In Start it resolves render data and the lane or connector points it controls, then
 * removes itself. From then on only the info record, held by that list, carries the light.
 */
using System;
using System.Collections.Generic;
using OptimizeOnDistance;
using UnityEngine;

namespace TrafficLightSpace
{ 
	[Serializable]
	public class TrafficLightInfo
	{
		[HideInInspector]
		public VisualTrafficLight View;
		[HideInInspector]
		public int CountLights;
		[HideInInspector]
		public int CountPointsNormalLight;
		[HideInInspector]
		public float curTimer;
		[HideInInspector]
		public int lightToPlay;
		[HideInInspector]
		public int trafficLightID;
		[HideInInspector]
		public TrafficLightType CurLightType;
		public TSLight[] lights;
		public TSPointReference[] pointsNormalLight;
		public bool yellowLightsStopTraffic = true;
	}
	
        	/// <summary>
        	/// Holds the material whose shader colour property the controller sets, plus the
        	/// renderer flag copied from RenderData.
        	/// </summary>
        	public class VisualTrafficLight{
        		public byte EnabledRenderer;
        		public RenderData Data;
        		private const string _TypeColor = "_TypeColor";
        		public static int idProperty = 0;
        		public Material material;
        		private static bool initId = false;

        		public void Connect(){
			        // The shader property ID is looked up once and shared by all lights.
			        if(initId == false){
				        initId = true;
				        idProperty = Shader.PropertyToID(_TypeColor);
			        }
			        // Reading Renderer.material gives this renderer its own material instance, so
			        // setting the colour affects only this light.
			        this.material = this.Data.Renderer.material;
			        this.EnabledRenderer = this.Data.isRenderer;
		        }
	        }

	[Serializable]
	public sealed class TSTrafficLight : MonoBehaviour
	{
		[SerializeField]
		public List<TSLight> lights = new List<TSLight>();
		public List<TSPointReference> pointsNormalLight = new List<TSPointReference>();
		public TSMainManager manager;
		public RenderOnDistance Renderer;
		public TrafficLightInfo info;
		
		// Just used for creating list.
		public static List<TrafficLightInfo> list = null;
		/// <summary>
		/// The first Awake sets this flag and OnDestroy clears it. Because Start destroys every
		/// light component, a light that wakes after that starts a new list instead of joining the
		/// old one.
		/// </summary>
		private static bool initList = false;
		
		private void Awake()
		{
			// The controller writes this instance ID into reservationID on red, marking points as
			// held by this light.
			info.trafficLightID = gameObject.GetInstanceID();
			info.View = new VisualTrafficLight();
			info.lights = lights.ToArray();
			info.pointsNormalLight = pointsNormalLight.ToArray();
			info.CountLights = info.lights.Length;
			info.CountPointsNormalLight = info.pointsNormalLight.Length;
			info.lightToPlay = 0;
			info.CurLightType = TrafficLightType.NoLights;
			if (initList == false)
			{
				list = new List<TrafficLightInfo>();
				initList = true;
			}
			list.Add(info);
		
		}

		private void OnDestroy()
		{
			initList = false;
		}

		private void Start()
		{
			Renderer = GetComponent<RenderOnDistance>();
			if (Renderer != null)
			{
				// Without a RenderOnDistance, the light's own Renderer is used and isRenderer is
				// set to 1, so the controller always updates its colour.
				info.View.Data = Renderer.data == null ? Renderer.RenderDataCreator() : Renderer.data;
			}else
			{
				info.View.Data = new RenderData();
				info.View.Data.Renderer = GetComponent<UnityEngine.Renderer>();
				info.View.Data.isRenderer = 1;
			}
			
			// Resolves each point reference's indices into lane, connector and point objects
			// through the main manager's singleton.
			for(int j = 0; j < info.CountPointsNormalLight; ++j){
				info.pointsNormalLight[j].Connect(TSMainManager.Instance);
			}
			
			info.View.Connect();
			
			Destroy(this);
		}

		/// <summary>
		/// Appends one phase at the end of the runtime array and rebuilds CountLights; the lights
		/// list edited in the Inspector is not changed.
		/// </summary>
		public void AddLightTime(TrafficLightType lightType, float time)
		{
			List<TSLight> aa = new List<TSLight>(this.info.lights);
			var aaa = new TSLight();
			aaa.lightType = lightType;
			aaa.lightTime = time;
			aa.Add(aaa);
			this.info.lights = aa.ToArray();
			this.info.CountLights = this.info.lights.Length;
		}
	}
}
