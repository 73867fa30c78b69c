/// <summary>
/// Update timing choices, including Fixed, OnAnimatorIK and LateUpdate. Common is the default.
/// </summary>
public enum TypeUpdate
{
    Common,
    Fixed,
    OnAnimatorIK,
    LateUpdate,
    Update
}
