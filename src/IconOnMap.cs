/*
 * Wraps one minimap icon made from the "IconMiniMap" prefab. Create must run first, because the
 * object and its RectTransform are null until then. Show and Hide change the active state only
 * when it differs, and SetParent resets the scale to one after reparenting.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconOnMap
{

    RectTransform Icon;
    GameObject Gp;
    public void Show() { if (!Gp.activeSelf) Gp.SetActive(true); }
    public void Hide() { if (Gp.activeSelf) Gp.SetActive(false); }

    public GameObject GetGP() { return Gp; }
    
    public void SetParent(RectTransform parent)
    {
        Icon.SetParent(parent);
        Icon.localScale = Vector3.one;
    }

    public Vector3 Position
    {
        set { Icon.position = value; }
        get { return Icon.position; }
    }

    public Vector3 Rotation
    {
        get { return Icon.eulerAngles; }
        set { Icon.eulerAngles = value; }
    }

    public void Create(Sprite spr)
    {
        Gp = GameObject.Instantiate(PrefabsData.Get("IconMiniMap"));
        Icon = Gp.GetComponent<RectTransform>();
        Icon.GetComponent<Image>().sprite = spr;
    }

}
