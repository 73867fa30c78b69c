using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "+N" that flies up from a picked-up cash drop. It is made at the pickup's screen position,
/// moves under the game menu's fly parent, rises for LifeTime seconds and then removes itself.
/// </summary>
public class UITakenFlyView : MonoBehaviour
{
    public Text Value;
    public Image Icon;
    public Color PlusColor = Color.green;
    public Color MinusColor = Color.red;
    /// <summary>
    /// Screen units per second, upwards.
    /// </summary>
    public float Speed = 100f;
    public float LifeTime = 1f;

    private float timer;

    public void SetValue(string value, bool plus)
    {
        if (Value)
        {
            Value.text = (plus ? "+" : "-") + value;
            Value.color = plus ? PlusColor : MinusColor;
        }
    }

    public void SetSprite(Sprite sprite)
    {
        if (Icon)
        {
            Icon.sprite = sprite;
            Icon.enabled = sprite != null;
        }
    }

    void Start()
    {
        if (GameMenu.Instance)
        {
            GameMenu.Instance.PlaceToTakenFlyParent(transform as RectTransform);
        }
    }

    void Update()
    {
        // Unscaled, so the view still leaves while Time.timeScale is 0.
        float dt = Time.unscaledDeltaTime;
        transform.position += Vector3.up * (Speed * dt);
        timer += dt;
        if (timer >= LifeTime)
        {
            Destroy(gameObject);
        }
    }
}
