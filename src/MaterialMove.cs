/*
 * Scrolls the assigned material's texture upward each physics step, restarting from zero offset.
 */
using UnityEngine;

public class MaterialMove : MonoBehaviour {
    public Material arrow;

	// Use this for initialization
	void Start () {
        arrow.mainTextureOffset = new Vector2(0f, 0f);
	}
	
	void FixedUpdate () {
        // With a 0.02 s fixed step the offset passes one after about fifty steps, roughly one
        // second, then resets.
        if (arrow.mainTextureOffset.y > 1)
        {
            arrow.mainTextureOffset = new Vector2(0f, 0f);
        }
        else { arrow.mainTextureOffset = new Vector2(0f, arrow.mainTextureOffset.y + Time.fixedDeltaTime); }

    }
}
