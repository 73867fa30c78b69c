using UnityEngine;

/// <summary>
/// An enemy of the tutorial's cover fight (TutorialCoverSystem). Once the player picks it,
/// its own targeter frames it on screen; the targeter's animation prompts to shoot it.
/// </summary>
public class TutorialEnemyDude : EnemyDude
{
	public NewTargeter selfTargeter;

	public void InCamera()
	{
		selfTargeter.target = targetPos.gameObject;
		selfTargeter.highlighted = highlighted;
	}
}
