/*
 * Shows how many of two packages the player owns and lets them use one. InitStart caches the
 * GameObject and PackagesControl.I, then calls SetEnable. SetEnable subscribes to the button group
 * and to the package Change event, and pulls the current counts for ids 0 and 1 so the display
 * matches at once. SetDisable removes both subscriptions, with null checks so it works before
 * InitStart.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPanelPackage : FreeMonoBehaviourTemplate
{
    private PackagesControl pc;
    public UIPointerDownUpElements Buttons;
    public Text[] Texts;
    public GameObject[] ButtonObjects;
    private GameObject self;

    protected override void InitStart()
    {
        self = gameObject;
        pc = PackagesControl.I;
        SetEnable();
    }

    protected override void SetDisable()
    {
        if (Buttons != null)
        {
            Buttons.Callback -= OnClickButtons;
        }

        if (pc != null)
        {
            pc.Change -= OnChange;
        }
    }

    protected override void SetEnable()
    {
        Buttons.Callback += OnClickButtons;
        pc.Change += OnChange;

        // The same variable receives both counts through ref, and each is shown before the next
        // call overwrites it.
        int count = 0;

        pc.GetCount(0, ref count);
        OnChange(0, count);

        pc.GetCount(1, ref count);
        OnChange(1, count);
    }

    public void Active(bool state)
    {
        // Uses the GameObject cached in InitStart, so InitStart must have run first.
        if (self.activeSelf != state)
        {
            self.SetActive(state);
        }
    }

    /// <summary>
    /// Ids beyond Texts are ignored. A package's button object is visible only while its count is
    /// above zero.
    /// </summary>
    private void OnChange(int id, int count)
    {
        if (id >= Texts.Length)
        {
            return;
        }

        Texts[id].text = count.ToString();

        if (ButtonObjects[id].activeSelf != count > 0)
        {
            ButtonObjects[id].SetActive(count > 0);
        }
    }

    private void OnClickButtons(int id, bool state)
    {
        // Packages are used on release only, and ids other than 0 and 1 do nothing.
        if (state) return;

        switch (id)
        {
            case 0:
                pc.UseFirstPackage();
                break;
            case 1:
                pc.UseSecondPackage();
                break;
        }
    }
}
