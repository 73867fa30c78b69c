/*
 * Bundles the settings for placing an object: a prefab name, position, rotation, coordinate space
 * and parent. The shorter constructors fill in the rest: without a parent they use Space.World and
 * a null parent, and with a parent they use Space.Self.
 */
using UnityEngine;

public struct DefaultParameters
{
	public string namePrefab;
	public Vector3 position;
	public Quaternion rotation;
	public Space space;
	public Transform parent;
    public DefaultParameters(string s,Vector3 p, Quaternion r,Space sp,Transform par)
    {
		namePrefab = s;
        position = p;
        rotation = r;
        space = sp;
        parent = par;
    }
    public DefaultParameters(string s,Vector3 p, Quaternion r)
    {
		namePrefab = s;
        position = p;
        rotation = r;
        space = Space.World;
        parent = null;
    }
	public DefaultParameters(Vector3 p, Quaternion r)
	{
		namePrefab = string.Empty;
		position = p;
		rotation = r;
		space = Space.World;
		parent = null;
	}
	/// <summary>
	/// Puts the object at TransEx.V3Zero with identity rotation in the parent's local space, and
	/// leaves the prefab name empty.
	/// </summary>
	public DefaultParameters(Transform par)
	{
		namePrefab = string.Empty;
		position = TransEx.V3Zero;
		rotation = Quaternion.identity;
		space = Space.Self;
		parent = par;
	}
	public DefaultParameters(string s, Transform par, Vector3 p, Quaternion r)
	{
		namePrefab = s;
		position = p;
		rotation = r;
		space = Space.Self;
		parent = par;
	}
}
