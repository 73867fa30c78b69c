/// <summary>
/// The task an event is about, as the task events hand it on (by ref, one instance reused): its
/// name and its state.
/// </summary>
public struct TaskParams
{
	public string Name;
	public TaskDefStates State;

	public void Set(string name, TaskDefStates state)
	{
		Name = name;
		State = state;
	}

	/// <summary>
	/// The state as the analytics write it, e.g. "COMPLETE".
	/// </summary>
	public static string GetStateString(TaskDefStates state)
	{
		return state.ToString();
	}
}
