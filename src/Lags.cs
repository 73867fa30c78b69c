/*
 * The component destroys itself on Start, so at run time only the "FF" context menu does anything.
 * It turns off shadow casting and shadow receiving on every MeshRenderer under this object,
 * inactive ones included.
 */
using UnityEngine;
// ака тормоза
public class Lags : MonoBehaviour
{
	public bool IsLags;
	public int Count;
	public bool FixFPS;
	public int CountFPS = 10;
	public bool IsSpeedTime;
	public float TimeScale = 1;

	int lastFps;
	bool FixFPSs;

	void Start()
	{
		Destroy(this);
	}

	[ContextMenu("FF")]
	void DisableShadows()
	{
		var ren = GetComponentsInChildren<MeshRenderer>(true);

		foreach (var item in ren)
		{
			item.receiveShadows = false;
			item.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
		}
	}
}
