/*
 * Passes the player's driving input to the controller of the vehicle the player is in. Boarding
 * and leaving events from PlayerController set or clear the link to that controller, and Update
 * works only while the link exists. Each frame it reads the controller's current output, builds
 * gas, steering and brake values from the touch buttons or from Unity's Vertical and Horizontal
 * axes, and writes them back. Touch-button state arrives through the UIGamePanel callback and is
 * cleared when the app pauses or loses focus.
 */
using UnityEngine;

/// <summary>
/// Передает управление машинами из зарезервированных контроллеров, в объект, который управляет машиной
/// </summary>
public class VehicleControlMediator : MonoBehaviour
{
    public static VehicleControlMediator I;

    public bool TouchControl = true; //Использовать ли тач-кнопки для управления?

    //Контроллер, который задает параметры для машины
    private ILinkToController<CarInputOutputData> linkController;
    //Информация об управлении
    private CarInputOutputData linkData;

    private float timerInput = 0.0f;

    private float increaseValue = 0.0f;
    private bool wForward = false;
    private bool BackForward = false;
    private bool Right = false;
    private bool Left = false;

    //Скорость нажатия нажатой кнопки
    private float deltaInput = 1.5f;


    void Start()
    {
        TouchControl = true;
        I = this;

        CallBack(true);
    }

    //Подписка и отписка на делегаты от кнопок
    public void CallBack(bool plus_minus)
    {
        // Removing the handler first means repeated calls with true leave only one subscription,
        // while a call with false just unsubscribes.
        UIGamePanel.I.ButtonsVehicleControl.Callback -= ButtonsVehicleControlCallback;

        if (plus_minus)
            UIGamePanel.I.ButtonsVehicleControl.Callback += ButtonsVehicleControlCallback;
    }

    void OnEnable()
    {
        if (PlayerController.Can)
        {
            PlayerController.I.VehicleControl.InVeh += PlayerControllerOnInVeh;
            PlayerController.I.VehicleControl.OutVeh += VehicleControlOnOutVeh;
        }
    }

    void OnDisable()
    {
        if (PlayerController.Can)
        {
            PlayerController.I.VehicleControl.InVeh -= PlayerControllerOnInVeh;
            PlayerController.I.VehicleControl.OutVeh -= VehicleControlOnOutVeh;
        }
    }
    
    //Обработка управления
    void Update()
    {
        if (linkController == null) return;

        linkData = linkController.GetOutput();

        float targY,
            targX = 0.0f;
        if (TouchControl)
        {
            float delta = TimeManager.TimeDeltaTime * deltaInput;
            // A held button ramps its value toward 1 and a released one decays toward 0. With
            // deltaInput at 1.5, a full ramp needs the frame deltas to add up to about 0.67.
            timerInput = Mathf.Clamp01(timerInput + (wForward ? delta : -delta)); //За какое время эмуляция нажатия входит на максимум

            increaseValue = Mathf.Clamp01(increaseValue + (BackForward ? delta : -delta));

            targY = (Right ? 1.0f : 0.0f) - (Left ? 1.0f : 0.0f);
            // Opposing buttons cancel each other: with both held long enough the result is 1 − 1 =
            // 0.
            targX = timerInput - increaseValue;
        }
        else
        {
            targY = Input.GetAxis("Vertical");
            targX = Input.GetAxis("Horizontal");
        }

        float brake = 0.0f;

        // Pushing against the current gear turns into braking. In reverse, targY 0.8 gives brake
        // 0.8; going forward, targY −0.5 gives brake 0.5, while gasInput still carries the raw
        // value.
        if (linkData.reverseGear)
        {
            if (targY > 0.0f)
                brake = targY;
        }
        else
        {
            if (targY < 0.0f)
                brake = -targY;
        }

        linkData.gasInput = targY;
        linkData.steerInput = targX;
        linkData.brakeInput = brake;

        linkController.SetInput(linkData);
    }

    // Сброс значений при паузе или потере фокуса.
    private void DROP()
    {
        if (TouchControl)
        {
            wForward = BackForward = Right = Left = false;
            timerInput = increaseValue = 0.0f;
        }
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus) DROP();
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus) DROP();
    }


    //Получение ссылки на контроллер, который отвечает за управление
    void PlayerControllerOnInVeh(VehicleInfo obj)
    {
        // The output is read at once so that linkData matches the new vehicle before the next
        // Update.
        linkController = obj.GO.GetComponent<GroundVehicle>().linkToController;
        if (linkController != null)
            linkData = linkController.GetOutput();
    }

    void VehicleControlOnOutVeh(VehicleInfo obj)
    {
        linkController = null;
    }


    //Прослушка тач-кнопок
    public void ButtonsVehicleControlCallback(int index, bool state)
    {
        switch (index)
        {
            case 0: Right = state;
                break;
            case 1: Left = state;
                break;
            case 2: BackForward = state;
                break;
            case 3: wForward = state;
                break;

        }
    }

}
