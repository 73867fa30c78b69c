/*
 * Visual side of a firearm: plays shot, reload and empty effects, shows, hides, attaches to
 * transforms, sets material, and reports muzzle pose.
 */
using UnityEngine;

public interface IViewFireArm
{
	ViewGunSettings Settings { get; set; }

	void PlayShot();

	void PlayReload();

	void Show();

	void Hide();

	void PlayEmpty();

	void ResetView();

	void GetMuzzle(out Vector3 position, out Quaternion rotation);

	Transform TargetAim { get; set; }

	void Attach(Transform parent);

	void Detach(Transform parent);

	void SetMaterial(Material material);
}
