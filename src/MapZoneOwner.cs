/*
 * Shows which side owns a map zone: assigning owner fades the current sprite out, then stores the
 * new owner and fades its sprite in.
 */
using UnityEngine;
using System.Collections;

public class MapZoneOwner : MonoBehaviour {

	public SpriteRenderer zoneRenderer;
	[SerializeField] Owner _owner;
	public Owner chTo = Owner.None;

	public enum Owner {
		None,
		Player,
		Martinez
	}
	public Sprite[] zoneSprites;

	public Owner owner {
		get { return _owner; }
		set {
			// The stored owner changes only after the fade-out, so reading owner during it still
			// returns the old value.
			StartCoroutine(SwapOwners(value));
		}
	}
	public static Color cHidden = new Color(1,1,1,0);
	public static float fadeTime = 1;
	void Awake() {
		if (zoneRenderer == null) {
			zoneRenderer = GetComponent<SpriteRenderer>();
		}
		if (zoneRenderer == null) {
			Debug.LogError("No zone sprite to change on gameobject " + gameObject.name);
			Destroy(this);
			return;
		}
	}
	IEnumerator SwapOwners(Owner value) {
	if (value == _owner) {
	yield break;
	}
		if (_owner != Owner.None) {
			// Real time is used, so fades ignore Time.timeScale.
			float time = Time.realtimeSinceStartup;
			float endTime = time + fadeTime;
			while(time < endTime) {
				time = Time.realtimeSinceStartup;
				// t falls from 1 to 0, taking the colour from white to transparent.
				zoneRenderer.color = Color.Lerp(cHidden, Color.white,(endTime - time) / fadeTime);
				yield return null;
			}
		}
		_owner = value;
		if (_owner != Owner.None) {
			// Player uses zoneSprites[0] and Martinez [1]; None leaves the zone hidden.
			zoneRenderer.sprite = zoneSprites[((int)_owner)-1];
			float time = Time.realtimeSinceStartup;
			float endTime = time + fadeTime;
			while(time < endTime) {
				time = Time.realtimeSinceStartup;
				zoneRenderer.color = Color.Lerp(Color.white, cHidden, (endTime - time)/fadeTime);
				yield return null;
			}
		}
	}
}
