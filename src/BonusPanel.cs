/*
 * Drives one bonus slot in the UI. Setup fills the slot's texts and sprites and wires the take
 * button. A click asks AdGenerator for an ad, and each reported ad view is counted until the
 * required number fires the bonus callback, after which the slot greys itself out through NoAds.
 * UpdateTime keeps the slider and an mm:ss countdown in step with the owner's timer, and
 * OnTimeIsOut or EnableBonus restores the active look. CheckAdsAvailable chooses the active or
 * disabled look by whether an ad can be shown, and SetBlocked swaps two overlay panels
 * independently of the rest.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BonusPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject MainContainer;
    [SerializeField]
    private Button TakeBonusButton;
    [SerializeField]
    private Image TakeBonusButtonImage;
    [SerializeField]
    private Text NameText;
    [SerializeField]
    private Text NumberText;
    [SerializeField]
    private Text WatchCountText;
    [SerializeField]
    private Image BonusImage;
    [SerializeField]
    private Slider TimeSlider;
    [SerializeField]
    private Text TimeText;
    [SerializeField]
    private Image FillImage;
    [SerializeField]
    private GameObject BlockPanel;
    [SerializeField]
    private GameObject NoBlockPanel;
    /// <summary>
    /// Set by Setup; UIBonusesPanel matches slots against it when blocking by gift type.
    /// </summary>
    [NonSerialized]
    public GiftType TypeGift;

    private Action _callback;

    [SerializeField]
    private Color ActiveColor;
    [SerializeField]
    private Color DeactiveColor;

    private Sprite m_SpriteOff;
    private Sprite m_SpriteOn;

    /// <summary>
    /// Ads watched so far toward m_WatchCount; reset to zero each time the callback fires.
    /// </summary>
    private int m_WatchCounter;

    [SerializeField]
    private Color clrStart = Color.white;
    [SerializeField]
    private Color clrWithAlpha = new Color(0.396f, 0.793f, 0.89f, 0.5f);

    /// <summary>
    /// Ads needed per claim; Setup overwrites this default.
    /// </summary>
    private int m_WatchCount = 1;

    public void Active(bool isActive)
    {
        // Without an assigned container, the component's own GameObject is toggled.
        if (!MainContainer)
        {
            MainContainer = gameObject;
        }
        MainContainer.SetActive(isActive);
    }

    public void Setup(GiftType gt, string name, int num, int watchCount, Sprite onSprite, Sprite offSprite, int mainTime, Action callback)
    {
        TypeGift = gt;
        if (NameText)
        {
            NameText.text = name;
        }
        if (NumberText)
        {
            // Zero shows no number rather than "0".
            NumberText.text = num != 0 ? num.ToString() : string.Empty;
        }
        if (BonusImage)
        {
            BonusImage.sprite = offSprite;
        }

        m_SpriteOff = offSprite;
        m_SpriteOn = onSprite;
        m_WatchCount = watchCount;

        if (TimeText)
        {
            TimeText.text = name;
        }

        // The given callback runs first and NoAds after it, so a claimed bonus greys its button
        // out; combining with a null callback leaves just NoAds.
        _callback = callback + new Action(NoAds);

        if (TakeBonusButton)
        {
            // Clearing first keeps repeated Setup calls from stacking click handlers; with a null
            // callback the button ends up with no handler.
            TakeBonusButton.onClick.RemoveAllListeners();

            if (callback != null)
            {
                TakeBonusButton.onClick.AddListener(() =>
                {
                    ButtonClick();
                });
            }
        }

        if (TimeSlider)
        {
            TimeSlider.value = 1f;
        }
    }

    public void SetBlocked(bool state) {

        if (BlockPanel) {

            BlockPanel.SetActive(state);
        }

        if (NoBlockPanel) {

            NoBlockPanel.SetActive(!state);
        }
    }

    public void OnTimeIsOut(BonusType bonusType) {

        if (FillImage) {

            FillImage.color = clrStart;
        }
        
        if (TimeSlider) {

            TimeSlider.value = 1;
        }
        
        EnableBonus();

        switch (bonusType)
        {
            case BonusType.ByTime:
                {
                    break;
                }
            case BonusType.InMoment:
                {
                    break;
                }
        }
    }

    public void UpdateTime(int activeTime, int bonusTimeDelay)
    {
        // Fraction of the delay already elapsed, with a zero delay treated as 0 instead of
        // dividing by zero; e.g. 30 of 60 gives 0.5.
        float value = bonusTimeDelay == 0 ? 0 : (float)activeTime / (float)bonusTimeDelay;

        if (TimeSlider)
        {
            // Floored at 0.12 so the fill never disappears entirely.
            TimeSlider.value = value < 0.12f ? 0.12f : value;
        }

        ChangeTimer(bonusTimeDelay - activeTime);
    }
         
    private void ChangeTimer(int ttt)
    {
        string curTimeString = string.Empty;

        int remainingTime = ttt;

        // Zero or negative remaining time leaves the label blank. For 125 seconds this gives
        // minutes 2, seconds 5 and the text 02:05.
        if (remainingTime > 0)
        {
            int minutes = remainingTime / 60;
            int seconds = remainingTime % 60;

            curTimeString = (minutes > 9 ? minutes.ToString() : "0" + minutes) + ":"
                   + (seconds > 9 ? seconds.ToString() : "0" + seconds);
        }

        if (TimeText)
        {
            TimeText.text = curTimeString;
        }
    }

    /// <summary>
    /// Receives the ad result; false is ignored. With m_WatchCount 2, the first success shows 1/2,
    /// and the second fires the callback, resets and shows 0/2, because the label is written after
    /// the reset.
    /// </summary>
    private void BackControl(bool ad)
    {
        if (ad)
        {
            m_WatchCounter++;

            if (m_WatchCounter >= m_WatchCount)
            {
                if (_callback != null)
                {
                    _callback();
                }

                m_WatchCounter = 0;
            }

            if (WatchCountText)
            {
                WatchCountText.text = m_WatchCounter.ToString() + "/" + m_WatchCount.ToString();
            }
        }
    }

    private void ButtonClick()
    {
        // The ad outcome is passed to BackControl, which does the counting.
        AdGenerator.ShowAnyAd(true, 1, new Action<bool>(BackControl));
    }

    public void CheckAdsAvailable() {

        if (AdGenerator.CanShowAnyAd(true, -1))
        {
            EnableBonus();
        }
        else
        {
            NoAds();
        }
    }

    public void NoAds() {

        if (TakeBonusButton) {

            // Disabling the Button component stops clicks while the object stays visible.
            TakeBonusButton.enabled = false;
        }

        // The dedicated image takes the off sprite if assigned, otherwise the button's own image
        // does; EnableBonus mirrors this with the on sprite.
        if (TakeBonusButtonImage) {

            TakeBonusButtonImage.sprite = m_SpriteOff;
        }
        else if(TakeBonusButton){

            TakeBonusButton.image.sprite = m_SpriteOff;
        }

        if (FillImage) {

            FillImage.color = clrWithAlpha;
        }
    }

    public void EnableBonus() {

        if (TakeBonusButton)
        {
            TakeBonusButton.enabled = true;
        }

        if (TakeBonusButtonImage)
        {
            TakeBonusButtonImage.sprite = m_SpriteOn;
        }
        else if (TakeBonusButton)
        {
            TakeBonusButton.image.sprite = m_SpriteOn;
        }

        if (FillImage)
        {
            FillImage.color = clrStart;
        }
    }
}
