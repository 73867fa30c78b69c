/// <summary>
/// Wraps an IState with an ID (default -1) and a priority; Update forwards to that state.
/// </summary>
public class AiTask
{
    public int ID = -1;
    public IState Task;
    public int    Priority;
    
    public void Update()
    {
        Task.Update();
    }
}
