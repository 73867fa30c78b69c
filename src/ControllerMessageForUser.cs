/*
 * Shows a message panel and on-screen pause notices, hiding the mobile joystick while a message is
 * up and restoring it later. prevJ holds the joystick's state from before the first message: -1
 * not recorded, 1 shown, 0 hidden. Closing the panel resumes the game and raises a Focus event of
 * type 2, which comes back through OnChangeFocus and closes the panel.
 */
using UnityEngine;
using UserMessages;

public class ControllerMessageForUser : MonoBehaviour
{
  public UIMessageForUser UIMessagePanel;
  public static ControllerMessageForUser I;
  bool isPauseEnable;
  bool prevIsPause;
  bool prevPanelActive;
  bool prevUseJ;
  /// <summary>
  /// Index 0 holds the Russian text and index 1 the English text.
  /// </summary>
  public string[] RusEng_AppPause;

  int prevJ = -1;

  public void ShowMessage(string message, TypeMessageForUser type = TypeMessageForUser.Message)
  {
    ControllerFocusApplication.ClearQueue();

    if (MobileJoystick.I!=null)
    {
      // Recorded only once, so later messages do not overwrite the original state with "hidden".
      if (prevJ == -1)
      {
        prevJ = MobileJoystick.I.IsShow ? 1 : 0;
      }
      MobileJoystick.I.Hide();
    }
    UIMessagePanel.AddMessage(message, type);
  }
  void Awake()
  {
    if (I != null)
    {
      EditorDebugError._Dublicate(GetType(), I.gameObject, this.gameObject, false);
      Destroy(this);
      return;
    }
    I = this;
    ControllerFocusApplication.ChangeFocus+=OnChangeFocus;
  }
  void Start()
  {
    UIMessagePanel.Button.Callback += PleaseClose;
  }
  void OnDestroy(){
    ControllerFocusApplication.ChangeFocus-=OnChangeFocus;
  }
  void OnChangeFocus(FocusState state,int type){
    if (state == FocusState.UnFocus)
    {
      UIMessagePanel.AddMessage(StaticData.RUL ? RusEng_AppPause[0] : RusEng_AppPause[1]);
    }
    else if (state == FocusState.Focus)
    {
      // Only focus types 1 and 2 close the panel and restore the joystick, and the saved state is
      // cleared afterwards.
      if (type == 2 || type == 1)
      {
        UIMessagePanel.Active(false);

        if (MobileJoystick.I!=null && prevJ!=-1)
        {
          if (prevJ == 1)
          {
            MobileJoystick.I.Show();
          }
          prevJ=-1;
        }
      }
    }

  }
  void PleaseClose(int index, bool isLong)
  {

    if (isLong)
    {
      return;
    }
    ControllerFocusApplication.ResumeGame();
    ControllerFocusApplication.RaiseChangeFocus(FocusState.Focus,2);
  }
}
