/*
 * Moves the MonoBehaviour components of one object onto another at startup, then fires a set of
 * configured events. Start finds the target through the IObjectForWaypoint component. For each
 * source component it reuses a component of the same type on the target, or adds one, fills it
 * through GetCopyOf and destroys the source. Components marked INonCopybleScript are skipped, and
 * this script is one of them.
 */
using UnityEngine;
using System.Reflection;
using UnityEngine.Events;



public static class ComponentHelper {

	public static T GetCopyOf<T>(this Component comp, T other) where T : Component
	{
		System.Type type = comp.GetType();
		// Returns null when the two runtime types differ, so nothing is copied between unrelated
		// components.
		if (type != other.GetType()) return null;

		// DeclaredOnly limits the copy to public members declared on the exact runtime type, so
		// inherited properties and fields keep their current values.
		BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
		PropertyInfo[] pinfos = type.GetProperties(flags);
		foreach (var pinfo in pinfos)
		{
			if (pinfo.CanWrite)
			{
				try
				{
					// Exceptions from a getter or setter are swallowed, so one failing property
					// does not stop the rest from copying.
					pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
				}
				catch { }
			}
		}

		FieldInfo[] finfos = type.GetFields(flags);
		foreach (var finfo in finfos)
		{
			finfo.SetValue(comp, finfo.GetValue(other));
		}
		return comp as T;
	}

	public static T AddComponent<T>(this GameObject go, T toAdd) where T : Component
	{
		return go.AddComponent<T>().GetCopyOf(toAdd);
	}
}
namespace PrilaVan 
{
    [RequireComponent(typeof(IObjectForWaypoint))]
    public class CopyScriptsToPrefab : MonoBehaviour, INonCopybleScript
    {
    	[SerializeField]private GameObject		    CopybleObject;
    	[SerializeField] private bool m_Debug;
    	[SerializeField] UnityEvent [] Events;
    	
    	private void Start()
    	{		
    		IObjectForWaypoint destroy = GetComponent<IObjectForWaypoint>();
    		MonoBehaviour[] behaviours = CopybleObject.GetComponents<MonoBehaviour>();
    		for(int i = 0; i < behaviours.Length; i++)
    		{
    		    // The INonCopybleScript check leaves this script and any other marked script on
    		    // the source object.
    		    if(!((behaviours[i] ) is INonCopybleScript))
    			{
    				System.Type type = behaviours[i].GetType();
    				Component a = destroy.Get().GetComponent(behaviours[i].GetType());
    				if(a == null) 
    				{
    					a = destroy.Get().AddComponent(behaviours[i].GetType());
    				}
    				a.GetCopyOf(behaviours[i]);
    				// The source component is destroyed after copying, so the behaviour ends up
    				// only on the target.
    				Destroy(behaviours[i]);
    			}
    		}
    		for(int i = 0; i < Events.Length; i++)
    		{
    		    Events[i].Invoke();
    		}
    	}
    }
}
