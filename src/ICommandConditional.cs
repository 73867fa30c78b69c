/// <summary>
/// Conditional command contract with separate condition check, execution and completion query.
/// </summary>
public interface ICommandConditional
{
	bool CheckCondition();

	void Execute();

	bool IsComplete();
}
