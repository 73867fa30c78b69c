/*
 * Runs the scene's game menu. Awake publishes this instance and the canvas camera through static
 * fields, and Start hides the game and pause panels at once. GoToMainMenu saves the player's data,
 * then asks SceneLoadAnalytics to load scene 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameMenu : MonoBehaviour {
    public static UnityEngine.Camera UICamera;
    public static GameMenu Instance;
    
    public UIGamePanel GamePanel;
    public UIPausePanel PausePanel;
    [HideInInspector]
    public RectTransform CanvasRoot;
    [HideInInspector]
    public Canvas Canvas;

    public RectTransform ParentTakenFlyView;

    public void PlaceToTakenFlyParent(RectTransform view) {
        if (view == null) {
            return;
        }
        view.SetParent(ParentTakenFlyView);
        // Reparenting can change the view's local scale, so it is reset to one.
        view.localScale = TransEx.V3One;
    }

    private void Awake() {
        Instance = this;
        // Canvas must already be assigned when Awake runs, since its worldCamera is read here.
        UICamera = Canvas.worldCamera;
    }

    private void Start() {
        GamePanel.HideInstantly();
        PausePanel.HideInstantly();
    }

    public void GoToMainMenu() {
        // The player's data is saved before the scene load starts.
        StaticData.SavePD();
        SceneLoadAnalytics.SceneLoad(1);
    }
}
