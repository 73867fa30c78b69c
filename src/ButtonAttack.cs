/*
 * Wraps a UIPointerDownUpElements group of attack buttons and reports presses as one combined
 * signal. Awake subscribes to the group's Callback and caches its IDs. Each press or release
 * updates a per-button flag, then raises this class's Callback with the event's id and whether any
 * button in the group is still held. The other methods switch visibility, interactability and
 * On/Off sprite pairs. The parameterless SetNone/SetHands/SetMelee/SetShoot record the mode in
 * innerState and return early when that mode is already current.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ButtonAttack : MonoBehaviour
{
    public const int Char = 0;
    public const int Sniper = 1;
    public const int Vehicle = 2;

    [SerializeField]
    private UIPointerDownUpElements Button;
    private enum State
    {
        None,
        Hands,
        Shoot,
        Melee,
    }

    public Sprite HandsOn;
    public Sprite HandsOff;
    public Sprite ShootOn;
    public Sprite ShootOff;
    public Sprite MeleeOn;
    public Sprite MeleeOff;

    /// <summary>
    /// Starts as State.None, the enum's first value, so a first SetNone call returns without
    /// deactivating anything.
    /// </summary>
    State innerState;
    private int[] ids;
    private bool[] clicksButtonAttack;

    /// <summary>
    /// Fetches the IDs lazily, so the helpers still work if called before Awake has cached them.
    /// </summary>
    private int[] IDs
    {
        get
        {
            if (ids == null)
            {
                ids = Button.GetIDS;
            }

            return ids;
        }
    }

    public event Action<int, bool> Callback;

    private void Awake()
    {
        // One pressed flag per button, in the same order as IDs.
        clicksButtonAttack = new bool[Button.Count];

        Button.Callback += OnButtonCallback;

        if (ids == null)
        {
            ids = Button.GetIDS;
        }
    }

    /// <summary>
    /// The id is matched against IDs to find its flag, then all flags are OR-ed. For example, with
    /// IDs {3,7}, pressing 7 gives flags {false,true}, and Callback(7,true) fires. Releasing 7 then
    /// gives Callback(7,false). An id not in IDs changes no flag but still raises Callback with the
    /// current combined state.
    /// </summary>
    private void OnButtonCallback
        (int id, bool pressed)
    {
        for (int i = 0; i < IDs.Length; i++)
        {
            if (id == IDs[i])
            {
                clicksButtonAttack[i] = pressed;
            }
        }

        bool anyPressed = false;

        for (int i = 0; i < clicksButtonAttack.Length; i++)
        {
            anyPressed = anyPressed || clicksButtonAttack[i];
        }

        if (Callback != null)
        {
            Callback(id, anyPressed);
        }
    }

    private void SetButtonsActive(bool state)
    {
        for (int i = 0; i < IDs.Length; i++)
        {
            Button.SetButtonActive(IDs[i], state);
        }
    }

    private void SetButtonsActive(bool state, Sprite off, Sprite on)
    {
        for (int i = 0; i < IDs.Length; i++)
        {
            Button.SetButtonActive(IDs[i], state);
            Button.SetSprites(IDs[i], off, on);
        }
    }

    private void SetAllSprites(Sprite off, Sprite on)
    {
        for (int i = 0; i < IDs.Length; i++)
        {
            Button.SetSprites(IDs[i], off, on);
        }
    }

    /// <summary>
    /// The index here is a position in IDs, not a button id. SetHands(int), SetMelee(int) and
    /// SetShoot(int) all pass their argument through this.
    /// </summary>
    private void SetSpritesByIndex(int index, Sprite off, Sprite on)
    {
        Button.SetSprites(IDs[index], off, on);
    }


    public void SetSprites(int id, Sprite off, Sprite on)
    {
        Button.SetSprites(id, off, on);
    }

    /// <summary>
    /// Clears only this class's pressed flags. Active resets the underlying group's clicks instead.
    /// </summary>
    public void ResetClicks()
    {
        for (int i = 0; i < clicksButtonAttack.Length; i++)
        {
            clicksButtonAttack[i] = false;
        }
    }

    public void Active(bool state)
    {
        SetButtonsActive(state);
        Button.ResetClicks();
    }

    public void SetButtonActive(int id, bool state)
    {
        Button.SetButtonActive(id, state);
    }

    public void SetButtonInteractable(int id, bool state)
    {
        Button.SetInteractable(id, state);
    }

    public void SetAllInteractable(bool state)
    {
        Button.SetAllInteractable(state);
    }

    public void SetHands(int index)
    {
        SetSpritesByIndex(index, HandsOff, HandsOn);
    }

    public void SetMelee(int index)
    {
        SetSpritesByIndex(index, MeleeOff, MeleeOn);
    }

    public void SetShoot(int id)
    {
        SetSpritesByIndex(id, ShootOff, ShootOn);
    }

    /// <summary>
    /// Hides the buttons but leaves their sprites unchanged. The other mode setters change sprites
    /// only and do not reactivate buttons.
    /// </summary>
    public void SetNone()
    {
        if (innerState == State.None) return;

        innerState = State.None;
        SetButtonsActive(false);
    }

    public void SetHands()
    {
        if (innerState == State.Hands) return;
        innerState = State.Hands;
        SetAllSprites(HandsOff, HandsOn);
    }

    public void SetMelee()
    {
        if (innerState == State.Melee) return;
        innerState = State.Melee;
        SetAllSprites(MeleeOff, MeleeOn);
    }

    public void SetShoot()
    {
        if (innerState == State.Shoot) return;
        innerState = State.Shoot;
        SetAllSprites(ShootOff, ShootOn);
    }
}
