/// <summary>
/// Car control snapshot: gas, brake, steer and handbrake inputs, plus speed, engine RPM, reverse
/// gear and control flags.
/// </summary>
public struct CarInputOutputData
{
	// Fields
	public float gasInput;
	
	public float brakeInput;
	
	public float steerInput;
	
	public float handbrakeInput;
	
	public bool AIController;
	
	public bool reverseGear;
	
	public float speed;
	
	public float engineRPM;
	
	public float minEngineRPM;
	
	public bool canControl;
	
	public bool repairNow;
	
	public float forPivot;
}
