/*
 * Singleton panel asking whether to enter a building: ShowPanel shows localized text and remembers
 * the building type and ID, while Apply and Cancel hide it and raise the matching event.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using UnityEngine.UI;

public class EnterToHousePanel : MonoBehaviour
{
    public DataControllersManager DCManager;
    public EnterToBuildingPanelUI EnterPanelUI;
    public Button EnterButton;
    public Button ExitButton;
    public Text EnterPanelText;
    public static EnterToHousePanel Instance { get; private set; }

    private ObjectType type;
    private int _buildingID;

    private Dictionary<ObjectType, string[]> objects;

    //Т.е. может использоваться в сторонних классах
    public event UnityAction ApplyHousePanelEvent;
    public event UnityAction CancelHousePanelEvent;

    private void Awake()
    {
        // A later duplicate destroys its whole GameObject, not only this component.
        if (!Instance) Instance = this;
        else Destroy(gameObject);

        if (EnterPanelUI) EnterPanelUI.Active(false);
    }

    private void Start()
    {
    }

    public void ShowPanel(ObjectType type_, int ID)
    {
        if (EnterPanelUI)
        {
            EnterPanelUI.Active(true);
            // The entry for type_ must hold at least two strings.
            if (EnterPanelText) EnterPanelText.text = StaticData.RUL ? objects[type_][0] : objects[type_][1];

            type = type_;
            _buildingID = ID;
        }
    }

    private void Apply()
    {
        EnterPanelUI.Active(false);
        // The apply event and analytics are sent only when DCManager is assigned; the panel hides
        // either way.
        if (DCManager)
        {
            if (ApplyHousePanelEvent != null) ApplyHousePanelEvent();
            UserAnalytics.SendEvent("USER_ACTION_EVENTS:{ Open " + type.ToString() + " }");
        }
    }

    private void Cancel()
    {
        // -1 marks that no building is pending.
        _buildingID = -1;
        EnterPanelUI.Active(false);
        if (CancelHousePanelEvent != null)
            CancelHousePanelEvent();
    }
}
