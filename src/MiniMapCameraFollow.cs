/*
 * Keeps the minimap camera above the player at the height it had in Awake, looking straight down
 * and turned to the main camera's yaw.
 */
using UnityEngine;

public class MiniMapCameraFollow : MonoBehaviour {

    Transform TF;
    float height;
    Vector3 pos;
    void Awake()
    {
        TF = transform;
        height = TF.position.y;
    }

    void LateUpdate()
    {
        // Falls back to Player.Info's transform when no controlled object exists; if neither
        // exists, the last position is reused.
        if (Player.CurrentObjectPlayerControl == null)
        {
            if (Player.Info != null)
                pos = Player.Info.TF.position;
        }
        else
            pos = Player.CurrentObjectPlayerControl.position;
        pos.y = height;
        TF.position = pos;
        pos = CameraSwitcher.Instance.MainCamera.camTrans.eulerAngles;
        // A pitch of 90 looks straight down, and roll is cleared.
        pos.x = 90f;
        pos.z = 0f;
        TF.eulerAngles = pos;
    }
}
