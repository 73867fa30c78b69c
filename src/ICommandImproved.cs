/// <summary>
/// ICommand can be executed or cancelled, executors run such commands, and ICommandImproved returns
/// a T from Execute.
/// </summary>
public interface ICommand
{
	void Execute();
	void Cancel();
}

public interface ICommandExecutor<TCommand> where TCommand : ICommand
{
	void Execute(TCommand command);
}

public interface ICommandImproved<T>
{
	/// <summary>
	/// Выполнение команды.
	/// </summary>
	T Execute();
}
