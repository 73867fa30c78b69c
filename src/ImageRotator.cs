/*
 * Animates a UI Image while it is enabled. Each step rotates it 2.5 degrees around Z and flips
 * direction when the accumulated angle leaves the 130–160 range. Every 0.2 seconds it moves to the
 * next sprite in AnimationSprites, wrapping to the first. Each enable resets rotation to its Awake
 * value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Obfuscator.Attribute;


public class ImageRotator : MonoBehaviour
{
    private Image myImage;
    public Sprite[] AnimationSprites;

    private Quaternion defaultRotation;
    private float CurrentFrameValue;
    private float rotationSpeed = 130f;
    private float maxSpeed = 160f;
    private RectTransform rt;
    private YieldInstruction oneFrame;

    private void Awake()
    {
        myImage = GetComponent<Image>();
        rt = myImage.rectTransform;
        defaultRotation = rt.localRotation;
    }

    private void OnEnable()
    {
        rt.localRotation = defaultRotation;
        StartCoroutine("Animate");
    }

    private void OnDisable()
    {
        StopCoroutine("Animate");
    }

    [DoNotRename]
    IEnumerator Animate()
    {
        CurrentFrameValue = rt.rotation.eulerAngles.z;
        float timer = 0.0f;
        float speed = 2.5f;
        oneFrame = new WaitForSeconds(Time.deltaTime);
        int counter = 0;

        do
        {
            yield return oneFrame;

            rt.Rotate(0, 0, speed);
            CurrentFrameValue += speed;
            if (CurrentFrameValue > maxSpeed || CurrentFrameValue < rotationSpeed)
            {
                speed = -speed;
            }

            timer += Time.deltaTime;
            if (timer >= .2f)
            {
                counter++;
                if (counter >= AnimationSprites.Length)
                {
                    counter = 0;
                }
                myImage.sprite = AnimationSprites[counter];
                timer = 0.0f;
            }
        } while (true);
    }
}
