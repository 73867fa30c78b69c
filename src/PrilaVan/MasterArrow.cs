/*
 * Wraps an arrow's RectTransform together with the Text on its first child. The label stays blank
 * until set, and the reported size includes the label's height.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{
    public class MasterArrow
    {
        public RectTransform Obj;

        Text text;

        public MasterArrow(RectTransform rect)
        {
            Obj = rect;
            // The RectTransform needs at least one child; if that child has no Text, text stays
            // null and the label calls do nothing.
            text = Obj.GetChild(0).GetComponent<Text>();

            if (text != null)
            {
                text.text = string.Empty;
            }
        }

        public void SetText(string str)
        {
            if (text != null)
            {
                text.text = str;
            }
        }

        public Vector2 GetSize()
        {
            Vector2 baseSize = Obj.rect.size;

            if (text != null)
            {
                // Label height is added on top: a 40×40 arrow with a 20-high label reports 40×60.
                baseSize.y += text.rectTransform.rect.size.y;
            }

            return baseSize;
        }
    }
}
