/*
 * Keeps one tooltip label that static calls can fill, show or hide, and hides its text while a
 * dialog is open. Awake claims the static Instance for the first copy, finds a child Text if none
 * is assigned and then deactivates the object. Every static call does nothing when Can is false.
 * Show(msg) writes the text and activates the object. After that, Update checks
 * DialogViewer.I.IsDialogShow each frame and toggles only the Text component's enabled flag, so
 * the object itself stays active.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionTooltip : MonoBehaviour
{
  public static MissionTooltip Instance;
  [SerializeField]
  private Text m_Tooltip;

  public static bool Can
  {
    get
    {
      if ((bool) (UnityEngine.Object) Instance)
        return (UnityEngine.Object) Instance.gameObject != (UnityEngine.Object) null;
      return false;
    }
  }

  private void Awake()
  {
    if ((UnityEngine.Object) Instance == (UnityEngine.Object) null)
      Instance = this;
    else
    {
      // Only this component is destroyed, so a later copy's GameObject stays in the scene without
      // a tooltip script.
      Destroy((UnityEngine.Object) this);
      return;
    }
    if ((UnityEngine.Object) m_Tooltip == (UnityEngine.Object) null)
      m_Tooltip = this.GetComponentInChildren<Text>(true);
    gameObject.SetActive(false);
  }

  public string AAAAAAAAAAAAAAAAAde()
  {
    // Returns an empty string while the object is inactive or no label was found.
    return !this.isActiveAndEnabled || !((UnityEngine.Object) m_Tooltip != (UnityEngine.Object) null) ? string.Empty : m_Tooltip.text;
  }

  public static void Show(string msg)
  {
    if (!Can)
      return;
    Instance.AAAAAAAAAAAAAAAAAbd(msg);
  }

  public static void Show()
  {
    if (!Can)
      return;
    Instance.AAAAAAAAAAAAAAAAAbd();
  }

  public static void Hide()
  {
    if (!Can)
      return;
    Instance.AAAAAAAAAAAAAAAAAdf();
  }

  public void AAAAAAAAAAAAAAAAAbd(string msg)
  {
    if (string.IsNullOrEmpty(msg))
      return;
    // A label still missing at this point falls back to a Text on this same object; if there is
    // none, the call leaves the text and active state unchanged.
    if (!(bool) (UnityEngine.Object) m_Tooltip)
      m_Tooltip = this.GetComponent<Text>();
    if (!(bool) (UnityEngine.Object) m_Tooltip)
      return;
    m_Tooltip.text = msg;
    gameObject.SetActive(true);
    UpdateTooltipVisibility();
  }

  public void AAAAAAAAAAAAAAAAAbd()
  {
    if (!((UnityEngine.Object) gameObject != (UnityEngine.Object) null))
      return;
    gameObject.SetActive(true);
  }

  public void AAAAAAAAAAAAAAAAAdf()
  {
    if (!((UnityEngine.Object) gameObject != (UnityEngine.Object) null))
      return;
    gameObject.SetActive(false);
  }

  private void Update()
  {
    UpdateTooltipVisibility();
  }

  private void UpdateTooltipVisibility()
  {
    if (!(bool) (UnityEngine.Object) m_Tooltip || !(bool) (UnityEngine.Object) DialogViewer.I)
      return;
    if (DialogViewer.I.IsDialogShow)
    {
      // The enabled flag is written only when it differs from the wanted state.
      if (!m_Tooltip.enabled)
        return;
      m_Tooltip.enabled = false;
    }
    else
    {
      if (m_Tooltip.enabled)
        return;
      m_Tooltip.enabled = true;
    }
  }
}
