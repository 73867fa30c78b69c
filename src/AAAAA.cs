/// <summary>
/// As a struct, assignment copies this wrapper along with its single field JJ.
/// </summary>
public struct AAAAA
{
	// Fields
	public BBBB JJ;
}
