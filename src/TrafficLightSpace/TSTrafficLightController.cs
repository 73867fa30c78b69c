/*
 * Runs the phase cycle of every registered traffic light each frame. Start takes the records
 * gathered by TSTrafficLight and clears the static list. Update counts each timer down and, when
 * it expires, applies the next phase: it opens or reserves the controlled points and updates the
 * shader colour.
 */
using OptimizeOnDistance;
using UnityEngine;

namespace TrafficLightSpace
{
	public sealed class TSTrafficLightController : MonoBehaviour {
		
		// we do it for optimization
		private TrafficLightInfo[] list;
		private TrafficLightInfo curInfo;
		private TSLight curLight;
		private int count = 0;

		private void Start () {
			// Must run after every light's Awake; lights registered later are not in this array.
			list = TSTrafficLight.list.ToArray();
			TSTrafficLight.list = null;
			count = list.Length;
		}
			
		// Update is called once per frame
		void Update () {
			for(int i = 0; i < count; ++i){
				curInfo = list[i];
				// Timers start at 0, so the first frame applies phase 0 at once.
				if(curInfo.curTimer <= 0){
					curLight = curInfo.lights[curInfo.lightToPlay];
					// Points and colour are touched only when the type changes; for example, a
					// light whose cycle ends and starts with red keeps its reservations across the
					// wrap.
					if(curInfo.CurLightType != curLight.lightType){
						curInfo.CurLightType = curLight.lightType;
						// Green releases each point by setting reservationID to 0 and, for
						// connectors, clearing the traffic-light reservation flag.
						if(curInfo.CurLightType == TrafficLightType.Green){
							for(int j = 0; j < curInfo.CountPointsNormalLight; ++j){
								TSPointReference temp = curInfo.pointsNormalLight[j];
								if(temp.isConnector == -1) {
									temp.point2.reservationID = 0;
								}else {
									temp.point2.reservationID = 0;
									temp.connector2.connectorReservedByTrafficLight =false;
								}	
							}
						}else if(curInfo.CurLightType == TrafficLightType.Red){
							// Red tags each point with this light's ID; on connectors it also
							// flags the connector and drops any car's claim on the point.
							for(int j = 0; j < curInfo.CountPointsNormalLight; ++j){
								TSPointReference temp = curInfo.pointsNormalLight[j];
								temp.point2.reservationID = curInfo.trafficLightID;
								if(temp.isConnector != -1){
									temp.connector2.connectorReservedByTrafficLight = true;
									temp.point2.carwhoReserved = null;
								}
							}
						}else if(curInfo.yellowLightsStopTraffic){
							for(int j = 0; j < curInfo.CountPointsNormalLight; ++j){
								TSPointReference temp = curInfo.pointsNormalLight[j];
								temp.point2.reservationID = curInfo.trafficLightID;
								if(temp.isConnector != -1){
									temp.connector2.connectorReservedByTrafficLight =true;
									temp.point2.carwhoReserved = null;
								}	
							}
						}

						if (curInfo.View.EnabledRenderer != curInfo.View.Data.isRenderer)
						{
							curInfo.View.EnabledRenderer = curInfo.View.Data.isRenderer;
						}
						if (curInfo.View.EnabledRenderer == 1)
						{
							curInfo.View.material.SetInt(VisualTrafficLight.idProperty, (int)curInfo.CurLightType);
						}
					}
					// Wraps the index: with CountLights 4, index 3 goes back to 0.
					curInfo.lightToPlay = (curInfo.lightToPlay + 1 == curInfo.CountLights) ? 0 : curInfo.lightToPlay + 1;
					// The timer takes the duration of the phase just applied.
					curInfo.curTimer = curLight.lightTime;
				}else{
					curInfo.curTimer -= TimeManager.TimeDeltaTime;
				}
			}
		}
	}
}
