/*
 * Shows one NPC's health as the fill of an image. The bar and background sprites switch to the red
 * pair below a quarter and to the green pair otherwise. The bar listens to the Healther's
 * OnChangeHealth event, subscribed in Start for the serialized Healther or in Set for a new
 * target. Each frame Update drops the Healther and hides the bar once the Healther is gone or its
 * object is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

public class NPCHPBar : MonoBehaviour {

    [SerializeField] private Image barIMG;
    [SerializeField] private Image backgroundIMG;
    [SerializeField] private Image npcFaceIMG;

    [SerializeField] private Sprite barGreen;
    [SerializeField] private Sprite barRed;

    [SerializeField] private Sprite backgroundGreen;
    [SerializeField] private Sprite backgroundRed;

    [SerializeField] private Healther npcHealther;
    
	void Start () {
        if(!npcHealther)
        {
            gameObject.SetActive(false);
            return;
        }
        npcHealther.OnChangeHealth += ProcessHealChange;
        // The starting fill is HP over Health; for example 30 of 200 gives 0.15, below 0.25, so
        // the red sprites are chosen. Later changes go through ProcessHealChange, which clamps the
        // ratio to 0..1.
        SetValue((float)npcHealther.HP / npcHealther.Health);
    }
	
	void Update ()
    {
        if(npcHealther == null || !npcHealther.gameObject.activeSelf)
        {
            if (npcHealther != null)
                npcHealther.OnChangeHealth -= ProcessHealChange;
            npcHealther = null;
            gameObject.SetActive(false);
        }
    }

    void ProcessHealChange(int newHP, int maxHP)
    {
        SetValue(Mathf.Clamp((float)newHP / maxHP,0,1));
    }

    void SetValue(float value)
    {
        barIMG.fillAmount = value;

        // The threshold reads fillAmount, which Image keeps within 0..1.
        if(barIMG.fillAmount<0.25f)
        {
            // Each swap is skipped when that sprite is unassigned or already shown.
            if (barRed && barIMG.sprite != barRed)
            barIMG.sprite = barRed;

            if (backgroundRed && backgroundIMG.sprite != backgroundRed)
                 backgroundIMG.sprite = backgroundRed;
        }
        else
        {
            if (barGreen && barIMG.sprite != barGreen)
                barIMG.sprite = barGreen;

            if (backgroundGreen && backgroundIMG.sprite != backgroundGreen)
                backgroundIMG.sprite = backgroundGreen;
        }
    }

    public void Set(GameObject target)
    {
        // Unsubscribing first stops a replaced Healther from updating this bar. If the target has
        // no Healther, npcHealther becomes null and Update hides the bar on its next frame. Set
        // does not refresh the fill, so it keeps its value until the new Healther reports a
        // change.
        if (npcHealther != null)
            npcHealther.OnChangeHealth -= ProcessHealChange;
        npcHealther =  target.GetComponent<Healther>();
        if (npcHealther)
        {
            npcHealther.OnChangeHealth += ProcessHealChange;
            gameObject.SetActive(true);
        }
    }

    public void SetFaceSprite(Sprite sprite)
    {
        if (sprite)
            npcFaceIMG.sprite = sprite;
    }
}
