/*
 * Builds fixed, staggered phase schedules for a group of three or four traffic lights, one per
 * child object, and writes them into each child's TSTrafficLight lights list. ConnectLight picks
 * the schedule by child count, and child order sets the order in which the lights get green. All
 * durations derive from greenLightTime and yellowLightTime, so every light in a group has the same
 * cycle length and only one shows green at a time. Awake removes this component, so it does no
 * work at runtime; only the lists it wrote stay behind.
 */
using UnityEngine;
using TrafficLightSpace;

public class TSTrafficLightGroupManager : MonoBehaviour
{
	/// <summary>
	/// Child counts other than three or four leave the children untouched.
	/// </summary>
	public void ConnectLight()
	{
		int count = transform.childCount;
		
		if(count == 3) 
			Light3Connect();
		else if(count == 4)
			Light4Connect();
	}

	void Awake() { Destroy(this); }
	
	/// <summary>
	/// With the defaults G=25 and Y=3, every child gets a 4G+5Y = 115 second cycle, and greens fall
	/// at 0-25, 31-56, 59-84 and 87-112 for children 0 to 3. Each green has a yellow before and
	/// after it, and red fills the rest. Child 0's leading yellow is its last entry, reached on
	/// wrap-around. Every child needs a TSTrafficLight component.
	/// </summary>
	private void Light4Connect()
	{
		TSTrafficLight light1 = transform.GetChild(0).GetComponent<TSTrafficLight>();
		TSTrafficLight light2 = transform.GetChild(1).GetComponent<TSTrafficLight>();
		TSTrafficLight light3 = transform.GetChild(2).GetComponent<TSTrafficLight>();
		TSTrafficLight light4 = transform.GetChild(3).GetComponent<TSTrafficLight>();

		// Fresh TSLight objects are built for every child, so no two lights share a phase entry.
		TSLight[] copyForSetup = new[]
			{new TSLight(), new TSLight(), new TSLight(), new TSLight()};

		copyForSetup[0].lightType = TrafficLightType.Green; 
		copyForSetup[0].lightTime = greenLightTime;
		copyForSetup[1].lightType = TrafficLightType.Yellow; 
		copyForSetup[1].lightTime = yellowLightTime;
		copyForSetup[2].lightType = TrafficLightType.Red; 
		// Red covers the other three lights' green-plus-yellow slots: 3*(25+3) = 84 seconds with
		// the defaults.
		copyForSetup[2].lightTime = 3f *(greenLightTime+yellowLightTime);
		copyForSetup[3].lightType = TrafficLightType.Yellow; 
		copyForSetup[3].lightTime = yellowLightTime;
		
		light1.lights = new System.Collections.Generic.List<TSLight>(copyForSetup);
				
		copyForSetup = new[]
			{new TSLight(), new TSLight(), new TSLight(), new TSLight(), new TSLight()};
		
		// Child 1 waits one slot of G+Y (28 s), then shows a yellow, its green and a yellow, and
		// then red for the two remaining slots (56 s).
		copyForSetup[0].lightType = TrafficLightType.Red; 
		copyForSetup[0].lightTime = greenLightTime+yellowLightTime;
		copyForSetup[1].lightType = TrafficLightType.Yellow; 
		copyForSetup[1].lightTime = yellowLightTime;
		copyForSetup[2].lightType = TrafficLightType.Green; 
		copyForSetup[2].lightTime = greenLightTime;
		copyForSetup[3].lightType = TrafficLightType.Yellow; 
		copyForSetup[3].lightTime = yellowLightTime;
		copyForSetup[4].lightType = TrafficLightType.Red; 
		copyForSetup[4].lightTime = 2f*(greenLightTime+yellowLightTime);
		
		light2.lights = new System.Collections.Generic.List<TSLight>(copyForSetup);
		
		copyForSetup = new[]
			{new TSLight(), new TSLight(), new TSLight(), new TSLight(), new TSLight()};
		
		// Child 2 mirrors child 1 with the two red spans swapped: 56 s before its green and 28 s
		// after.
		copyForSetup[0].lightType = TrafficLightType.Red; 
		copyForSetup[0].lightTime = 2f*(greenLightTime+yellowLightTime);
		copyForSetup[1].lightType = TrafficLightType.Yellow; 
		copyForSetup[1].lightTime = yellowLightTime;
		copyForSetup[2].lightType = TrafficLightType.Green; 
		copyForSetup[2].lightTime = greenLightTime;
		copyForSetup[3].lightType = TrafficLightType.Yellow; 
		copyForSetup[3].lightTime = yellowLightTime;
		copyForSetup[4].lightType = TrafficLightType.Red; 
		copyForSetup[4].lightTime = greenLightTime+yellowLightTime;
		
		light3.lights = new System.Collections.Generic.List<TSLight>(copyForSetup);
		
		copyForSetup = new[]
			{new TSLight(), new TSLight(), new TSLight(), new TSLight()};
		
		
		// Child 3 waits three slots (84 s), and its closing yellow runs alongside child 0's
		// closing yellow at 112-115.
		copyForSetup[0].lightType = TrafficLightType.Red; 
		copyForSetup[0].lightTime = 3f*(greenLightTime+yellowLightTime);
		copyForSetup[1].lightType = TrafficLightType.Yellow; 
		copyForSetup[1].lightTime = yellowLightTime;
		copyForSetup[2].lightType = TrafficLightType.Green; 
		copyForSetup[2].lightTime = greenLightTime;
		copyForSetup[3].lightType = TrafficLightType.Yellow; 
		copyForSetup[3].lightTime = yellowLightTime;
		
		light4.lights = new System.Collections.Generic.List<TSLight>(copyForSetup);
	}

	
	/// <summary>
	/// This uses the same scheme for three children. With the defaults each cycle is 3G+4Y = 87
	/// seconds, with greens at 0-25, 31-56 and 59-84. G+G+Y+Y equals two slots of G+Y, which is 56
	/// s.
	/// </summary>
	private void Light3Connect()
	{
		TSTrafficLight light1 = transform.GetChild(0).GetComponent<TSTrafficLight>();
		TSTrafficLight light2 = transform.GetChild(1).GetComponent<TSTrafficLight>();
		TSTrafficLight light3 = transform.GetChild(2).GetComponent<TSTrafficLight>();

		TSLight[] copyForSetup = new[]
			{new TSLight(), new TSLight(), new TSLight(), new TSLight()};

		copyForSetup[0].lightType = TrafficLightType.Green; 
		copyForSetup[0].lightTime = greenLightTime;
		copyForSetup[1].lightType = TrafficLightType.Yellow; 
		copyForSetup[1].lightTime = yellowLightTime;
		copyForSetup[2].lightType = TrafficLightType.Red; 
		copyForSetup[2].lightTime = greenLightTime+greenLightTime+yellowLightTime+yellowLightTime;
		copyForSetup[3].lightType = TrafficLightType.Yellow; 
		copyForSetup[3].lightTime = yellowLightTime;
		
		light1.lights = new System.Collections.Generic.List<TSLight>(copyForSetup);
				
		copyForSetup = new[]
			{new TSLight(), new TSLight(), new TSLight(), new TSLight(), new TSLight()};
		
		// Child 1 has 28 s of red on both sides, so on wrap-around its two red entries run back to
		// back as one 56 s red.
		copyForSetup[0].lightType = TrafficLightType.Red; 
		copyForSetup[0].lightTime = greenLightTime+yellowLightTime;
		copyForSetup[1].lightType = TrafficLightType.Yellow; 
		copyForSetup[1].lightTime = yellowLightTime;
		copyForSetup[2].lightType = TrafficLightType.Green; 
		copyForSetup[2].lightTime = greenLightTime;
		copyForSetup[3].lightType = TrafficLightType.Yellow; 
		copyForSetup[3].lightTime = yellowLightTime;
		copyForSetup[4].lightType = TrafficLightType.Red; 
		copyForSetup[4].lightTime = greenLightTime+yellowLightTime;
		
		light2.lights = new System.Collections.Generic.List<TSLight>(copyForSetup);
		
		copyForSetup = new[]
			{new TSLight(), new TSLight(), new TSLight(), new TSLight()};
		
		copyForSetup[0].lightType = TrafficLightType.Red; 
		copyForSetup[0].lightTime = greenLightTime+greenLightTime+yellowLightTime+yellowLightTime;
		copyForSetup[1].lightType = TrafficLightType.Yellow; 
		copyForSetup[1].lightTime = yellowLightTime;
		copyForSetup[2].lightType = TrafficLightType.Green; 
		copyForSetup[2].lightTime = greenLightTime;
		copyForSetup[3].lightType = TrafficLightType.Yellow; 
		copyForSetup[3].lightTime = yellowLightTime;
		
		light3.lights = new System.Collections.Generic.List<TSLight>(copyForSetup);
	}

	
	/// <summary>
	/// Seconds each light stays green; together with yellowLightTime it sets every red span and the
	/// whole cycle length.
	/// </summary>
	public float greenLightTime = 25f;
	/// <summary>
	/// Seconds per yellow entry; each light gets two yellows per cycle.
	/// </summary>
	public float yellowLightTime = 3f;
}
