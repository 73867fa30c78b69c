/*
 * A standalone buy button with two display modes. The price overload shows a price with a money or
 * gems icon; the message overload shows text only. Each Set replaces the stored callback, which
 * runs when the trigger reports a false flag. A null callback makes clicks do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShopBuyButton : MonoBehaviour
{
    public Image ImgButton;
    public Text PriceText;
    public Image IconCurrency;
    public Text Message;
    public UIPointerDownUpElements ButtonTrigger;
    System.Action Callback;

    void Awake() { ButtonTrigger.Callback += OnClickButtonTrigger; }

    private void OnClickButtonTrigger(int id, bool flag)
    {
        if (flag)
            return;
        if (Callback != null)
            Callback();
    }

    public void Set(int price, System.Action callback = null, CurrencyType type = CurrencyType.MONEY)
    {
        PriceText.text = price.ToString();
        // Any currency other than MONEY gets the gems sprite.
        IconCurrency.sprite = type == CurrencyType.MONEY ? SpriteData.I.Money : SpriteData.I.Gems;
        Callback = callback;


        PriceText.enabled = true;
        IconCurrency.enabled = true;
        Message.enabled = false;
    }

    public void Set(string message, System.Action callback = null)
    {
        Message.text = message;
        PriceText.enabled = false;
        IconCurrency.enabled = false;
        Message.enabled = true;
        Callback = callback;
    }
}
