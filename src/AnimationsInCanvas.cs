/*
 * Drives simple UI animations with coroutines: sprite swaps, color flashes, a highlight moving
 * across a list of images, circular motion, a scale pulse and alpha fades. TA selects which
 * coroutine AAAAAAAAAAAAAAAhv starts. AAAAAAAAAAAAAAAAAAAAAhj stops every coroutine and can
 * restore a default look. OnEnable and OnDisable call this pair so the animation restarts cleanly
 * each time the object is shown. Timing comes from two cached waits: one between the frames of a
 * run and one as the pause before each run. When RandomSpeed is set, both are rebuilt every cycle.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Collections;

/// <summary>
/// основной функционал анимации
/// </summary>
public class AnimationsInCanvas : MonoBehaviour {
    public enum TypeAnimation {
        No = 0,
        SwipeImage = 1,             //проностить спрайты в Target по очереди
        SwipeImageWithDisable = 2,  //проностить спрайты в Target по очереди и отключить Target после окончения показа
        FlashColor = 3,             //мигать 2 цветами компонента Image Target
        SequentialEnableImage = 4,  //показывать в ListImage только по 1 элементу
        SequentialFlashColorSomeImage = 5,    //перекрашиовать в цвета EndColor и BeginColor некоторое кол-во image
        UniqueAnim1 = 6,
        ShrinkEnlarge = 7,
        FlashAlpha = 8,
        FlashAlphaPingPong = 9,
    }

    [Header("AnimationsInCanvas objects:")]
    public Image Target;    //Image анимации спрайтов (смена спрайтов или мигание цветом)
    public Sprite[] ListSpriteSwipeImage;   //массив спрайтов
    public Image[] ListImage;    //массив Image, 1-ый тип показ одного, 2-ой тип - анимация цвета
    public float[] PosForUniqueAnim1;
    public TypeAnimation TA;

    public float SpeedPlayAnim; //скорость проигрывания анимации покадрово
    public float SpeedBetweenAnim; //задержка между проигрыванием анимации, будет работать только после завершения всей анимации 1 раз
    public bool RandomSpeed;
    public float MinSpeedPlayAnim;
    public float MaxSpeedPlayAnim;
    public float MinSpeedBetweenAnim;
    public float MaxSpeedBetweenAnim;
    public Color BeginColor;    //цвет анимации 1
    public Color EndColor;      //конечный цвет анимации 1
    public bool CircleAnim; 
   
    /// <summary>
    /// Wait yielded between the frames of a run, built from SpeedPlayAnim; the alpha fades replace
    /// it with WaitForEndOfFrame.
    /// </summary>
    protected YieldInstruction AAAAAAAAAAAAAAAAki;
    /// <summary>
    /// Wait yielded once before each run, built from SpeedBetweenAnim.
    /// </summary>
    protected YieldInstruction AAAAAAAAAAAAAAAAAAAAAka;
    /// <summary>
    /// True from a start until the next stop; OnEnable and OnDisable read it so a second coroutine
    /// is never started over a running one.
    /// </summary>
    protected bool AAAAAAAAAAAAAAAAAAAkh;

    [Header("New parameters:")]
    public bool PlayOnEnable;
    public bool Loop = true; //зацикленность анимации
    
    
    public bool DefaultOnStop = true; //возврат к дефолтному состоянию
    /// <summary>
    /// Scale captured when ShrinkEnlarge starts. StartCoroutine runs that coroutine up to its first
    /// yield at once, so this value is set before any stop can restore it.
    /// </summary>
    Vector3 defaultScale;

    /// <summary>
    /// тест: отображает инициализирующийся параметр, можно эксперементально отображать значения в анимации
    /// </summary>
    public float flArg1;
    /// <summary>
    /// тест: отображает инициализирующийся параметр, можно эксперементально отображать значения в анимации
    /// </summary>
    public float flArg2;

    Transform cachedTransform;

    public AnimationsInCanvas() { }
    protected void Awake()
    {
        cachedTransform = transform;
        if (TA == TypeAnimation.SwipeImage)
        {
            if (Target == null) Target = GetComponent<Image>();
            if (Target == null) Destroy(this);
        }
        // With RandomSpeed the waits are left unset here and each coroutine rolls new ones per
        // cycle. UniqueAnim1 does not roll, so if nothing has assigned the wait, each of its steps
        // yields null and lasts one frame.
        if (!RandomSpeed) {
            AAAAAAAAAAAAAAAAki = new WaitForSeconds(SpeedPlayAnim);
            AAAAAAAAAAAAAAAAAAAAAka = new WaitForSeconds(SpeedBetweenAnim);
        }
    }

    protected void OnEnable() {
        if (PlayOnEnable) {
            // Already marked running: stop first so the defaults are restored and no second
            // coroutine runs alongside the first.
            if (!AAAAAAAAAAAAAAAAAAAkh) AAAAAAAAAAAAAAAhv();
            else {
                AAAAAAAAAAAAAAAAAAAAAhj();
                AAAAAAAAAAAAAAAhv();
            }
        }
    }

    protected void OnDisable()
    {
        // Stopping here restores the default look and clears the flag, so the next OnEnable starts
        // from the beginning.
        if (AAAAAAAAAAAAAAAAAAAkh)
            AAAAAAAAAAAAAAAAAAAAAhj();
    }

    public void AAAAAAAAAAAAAAAhv()
    {
        // Returns before setting the flag when the component is inactive, so a start requested on
        // a hidden object is dropped.
        if (!isActiveAndEnabled) return;
        switch (TA)
        {
            case TypeAnimation.SwipeImage:
                StartCoroutine(AnimSwipeImage());
                break;
            case TypeAnimation.SequentialEnableImage:
                StartCoroutine(AnimSequentialEnableImage());
                break;
            case TypeAnimation.FlashColor:
                StartCoroutine(AnimImageFlashColor());
                break;
            case TypeAnimation.SequentialFlashColorSomeImage:
                StartCoroutine(SequentialFlashColorSomeImage());
                break;
            case TypeAnimation.UniqueAnim1:
                StartCoroutine(UniqueAnim1());
                break;
            case TypeAnimation.ShrinkEnlarge:
                StartCoroutine(ShrinkEnlarge());
                break;
            case TypeAnimation.FlashAlpha:
                StartCoroutine(AAAAAAAAAAAAAAAAAAAAmo());
                break;
            case TypeAnimation.FlashAlphaPingPong:
                StartCoroutine(AAAAAAAAAAAAAAAAAmw());
                break;
        }
        AAAAAAAAAAAAAAAAAAAkh = true;
    }

    public void AAAAAAAAAAAAAAAAAAAAAhj()
    {
        // StopAllCoroutines ends every coroutine on this component. The resets below read element
        // 0, so with DefaultOnStop the array they use must be non-empty.
        StopAllCoroutines();
        switch (TA)
        {
            case TypeAnimation.SwipeImage:
                if (DefaultOnStop) Target.sprite = ListSpriteSwipeImage[0];
                break;
            case TypeAnimation.SequentialEnableImage:
                if (DefaultOnStop)
                {
                    ListImage[0].enabled = true;
                    for (int i = 1; i < ListImage.Length; i++)
                        ListImage[i].enabled = false;
                }
                break;
            case TypeAnimation.FlashColor:
                if (DefaultOnStop) Target.color = BeginColor;
                break;
            case TypeAnimation.SequentialFlashColorSomeImage:
                if (DefaultOnStop) ListImage[0].color = BeginColor;
                break;
            case TypeAnimation.UniqueAnim1:
                //ничего не требуется тут стоять. по логике после завершения анимации всё и так будет сброшено
                break;
            case TypeAnimation.ShrinkEnlarge:
                cachedTransform.localScale = defaultScale;
                break;
            case TypeAnimation.FlashAlpha:
                //ничего не требуется тут стоять. по логике после завершения анимации всё и так будет сброшено
                break;
            case TypeAnimation.FlashAlphaPingPong:
                //ничего не требуется тут стоять. по логике после завершения анимации всё и так будет сброшено
                break;
        }
        AAAAAAAAAAAAAAAAAAAkh = false;
    }

    /// <summary>
    /// анимация 1
    /// покадровая смена спрайтов
    /// </summary>
    protected virtual IEnumerator AnimSwipeImage()
    {   
        // Each cycle shows sprite 0 for the pause, then sprites 1..n-1 for one frame wait each.
        // Example: 3 sprites, pause 1 and frame 0.1 show sprite 0 for 1 s, then sprites 1 and 2
        // for 0.1 s each. An empty array ends the coroutine.
        do {
            if (ListSpriteSwipeImage.Length == 0) break;
            if (RandomSpeed) {
                AAAAAAAAAAAAAAAAAAAAAka = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                AAAAAAAAAAAAAAAAki = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }
            Target.sprite = ListSpriteSwipeImage[0];
            yield return AAAAAAAAAAAAAAAAAAAAAka;
            for (int i = 1; i < ListSpriteSwipeImage.Length; i++) {
                Target.sprite = ListSpriteSwipeImage[i];
                yield return AAAAAAAAAAAAAAAAki;
            }
        } while (Loop);
    }

    protected virtual IEnumerator SequentialFlashColorSomeImage()
    {
        do
        {
            if (ListImage.Length == 0) break;
            if (RandomSpeed)
            {
                AAAAAAAAAAAAAAAAAAAAAka = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                AAAAAAAAAAAAAAAAki = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }
            ListImage[0].color = BeginColor;
            yield return AAAAAAAAAAAAAAAAAAAAAka;
            int i;
            // Forward pass: each step sets the previous image back to EndColor and the next one to
            // BeginColor, so only one image is highlighted at a time.
            for (i = 1; i < ListImage.Length; i++)
            {
                ListImage[i - 1].color = EndColor;
                ListImage[i].color = BeginColor;
                yield return AAAAAAAAAAAAAAAAki;
            }
            // Without CircleAnim the highlight walks back and stops at index 1, because the next
            // cycle marks index 0 itself. Example with 4 images: forward 0, 1, 2, 3, then back 2,
            // 1.
            if (!CircleAnim)
            {
                i--;

                for (; i > 1; i--)
                {
                    ListImage[i].color = EndColor;
                    ListImage[i - 1].color = BeginColor;
                    yield return AAAAAAAAAAAAAAAAki;
                }
            }
            else
            {
                // With CircleAnim the last image is cleared, so the next cycle restarts at index
                // 0.
                ListImage[i - 1].color = EndColor;
            }
        }
        while (Loop);
    }

    protected virtual IEnumerator UniqueAnim1()
    {
        int n = 0;
        float radius = 44f;
        RectTransform rt = this.Target.GetComponent<RectTransform>();
        Vector3 tmpV3 = rt.localPosition;
        float f;
        do
        {
            // Sweeps i from 135 down to -220 in 5-degree steps, 72 positions per loop, on a circle
            // of radius 44 around the parent's origin. i is scaled to radians for Mathf.Cos and
            // Mathf.Sin. Only x and y are rewritten; z keeps its starting value.
            for (int i = 135; i > -225; i -= 5)
            {
                f = i * 0.017453292f;
                tmpV3.x = radius * Mathf.Cos(f);
                tmpV3.y = radius * Mathf.Sin(f);

                // True only at the odd multiples of 45 in range (135, 45, -45, -135), so the
                // highlight advances four times per sweep. n wraps by modulo, and when n is 0 the
                // previous image is the last one.
                if (i != 0 && i % 90 != 0 && i % 45 == 0)
                {
                    if (n > 0)
                    {
                        ListImage[n - 1].color = EndColor;
                    }
                    else
                    {
                        ListImage[ListImage.Length - 1].color = EndColor;
                    }
                    ListImage[n].color = BeginColor;
                    n = (n + 1) % (ListImage.Length);
                }
                rt.localPosition = tmpV3;

                yield return AAAAAAAAAAAAAAAAki;
            }
        }
        while (Loop);
    }

    protected virtual IEnumerator AnimImageFlashColor()   //анимация 3-ья мигание цветом компонента Imgae
    {
        // Ignores Loop: it pauses at the current color, shows EndColor for one frame wait, then
        // returns to BeginColor.
        while (true)
        {
            if (RandomSpeed)
            {
                AAAAAAAAAAAAAAAAAAAAAka = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                AAAAAAAAAAAAAAAAki = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }
            yield return AAAAAAAAAAAAAAAAAAAAAka;
            Target.color = EndColor;
            yield return AAAAAAAAAAAAAAAAki;
            Target.color = BeginColor;
        }
    }
    protected virtual IEnumerator AnimSequentialEnableImage()        //анимация показывает по 1 элементу с заданной скоростью
    {
        // Image 0 stays enabled. Each cycle hides the rest during the pause, then enables them one
        // per frame wait so they add up. Loop is not read.
        ListImage[0].enabled = true;
        while (true)
        {
            if (RandomSpeed)
            {
                AAAAAAAAAAAAAAAAAAAAAka = new WaitForSeconds(Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim));
                AAAAAAAAAAAAAAAAki = new WaitForSeconds(Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim));
            }

            for (int i = 1; i < ListImage.Length; i++)
            {
                ListImage[i].enabled = false;
            }
            yield return AAAAAAAAAAAAAAAAAAAAAka;

            for (int i = 1; i < ListImage.Length; i++)
            {
                ListImage[i].enabled = true;
                yield return AAAAAAAAAAAAAAAAki;
            }
        }
    }

    /// <summary>
    /// анимация 7
    /// сжатие и увеличение объекта
    /// </summary>
    IEnumerator ShrinkEnlarge() {
        // Invalid bounds fall back to 0.8 and 1.2; flArg2 must be greater than flArg1.
        if (flArg1 <= 0)
            flArg1 = 0.8f;

        if (flArg2 <= flArg1)
            flArg2 = 1.2f;

        float length = flArg2 - flArg1;
        defaultScale = cachedTransform.localScale;

        while (Loop) {
            // PingPong moves from 0 to length and back at one unit per real second, so the factor
            // swings between flArg1 and flArg2. With 0.8 and 1.2 each direction takes 0.4 s.
            cachedTransform.localScale = defaultScale * (flArg1 + Mathf.PingPong(Time.realtimeSinceStartup, length));
            yield return null;
        }
        // Reached only when Loop is false; a stop resets the scale through AAAAAAAAAAAAAAAAAAAAAhj
        // instead.
        cachedTransform.localScale = defaultScale;
    }

    /// <summary>
    /// показывает и скрывает image за заданное время
    /// </summary>
    protected virtual IEnumerator AAAAAAAAAAAAAAAAAAAAmo() {
        // A zero duration would divide by zero in the fade step, so the coroutine logs an error
        // and exits.
        if ((SpeedPlayAnim == 0 && !RandomSpeed) || ((MinSpeedPlayAnim == 0 && MaxSpeedPlayAnim == 0 && RandomSpeed))) {
            Debug.LogError(this.GetType() + " error: speed anim 0");
            yield break;
        }

        AAAAAAAAAAAAAAAAki = new WaitForEndOfFrame();
        do {
            if (RandomSpeed) {
                // Random mode writes the rolled values into SpeedPlayAnim and SpeedBetweenAnim
                // themselves; a rolled 0 skips that cycle.
                SpeedPlayAnim = Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim);
                SpeedBetweenAnim = Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim);
                AAAAAAAAAAAAAAAAAAAAAka = new WaitForSeconds(SpeedBetweenAnim);
            }

            if (SpeedPlayAnim == 0) {
            }
            else
            {
                yield return AAAAAAAAAAAAAAAAAAAAAka;
                Color tmpC = EndColor;
                tmpC.a = 1f;
                Target.color = tmpC;
                // Alpha drops from 1 to EndColor.a in half of SpeedPlayAnim. Example: EndColor.a 0
                // and SpeedPlayAnim 2 give 1 per second, so the fade takes 1 s; the last line then
                // sets EndColor exactly.
                float step = (1 - EndColor.a) * 2 / SpeedPlayAnim;
                while (tmpC.a > EndColor.a) {
                    tmpC.a -= step * TimeManager.UnscaledDeltaTime;
                    Target.color = tmpC;
                    yield return AAAAAAAAAAAAAAAAki;
                }
                Target.color = EndColor;
            }
        } while (Loop);
    }

    protected virtual IEnumerator AAAAAAAAAAAAAAAAAmw() {
        if ((SpeedPlayAnim == 0 && !RandomSpeed) || ((MinSpeedPlayAnim == 0 && MaxSpeedPlayAnim == 0 && RandomSpeed))) {
            Debug.LogError(this.GetType() + " error: speed anim 0");
            yield break;
        }

        AAAAAAAAAAAAAAAAki = new WaitForEndOfFrame();
        do {
            if (RandomSpeed) {
                SpeedPlayAnim = Random.Range(MinSpeedPlayAnim, MaxSpeedPlayAnim);
                SpeedBetweenAnim = Random.Range(MinSpeedBetweenAnim, MaxSpeedBetweenAnim);
                AAAAAAAAAAAAAAAAAAAAAka = new WaitForSeconds(SpeedBetweenAnim);
            }
            if (SpeedPlayAnim == 0) {
            }
            else {
                yield return AAAAAAAAAAAAAAAAAAAAAka;
                float timer = 0;
                float sign = 1;
                // timer rises from 0 to 1 and back at 2/SpeedPlayAnim per second, so one
                // Begin-End-Begin pulse lasts SpeedPlayAnim seconds. Example: SpeedPlayAnim 1
                // gives 0.5 s each way.
                float step = 2f / SpeedPlayAnim;
                while (true) {
                    timer += TimeManager.UnscaledDeltaTime * step * sign;
                    if (timer > 1) {
                        sign = -1;
                        timer = 1;
                    }
                    if (timer < 0) {
                        timer = 0;
                    }
                    Target.color = Color.Lerp(BeginColor, EndColor, timer);
                    yield return AAAAAAAAAAAAAAAAki;

                    // Ends the pulse after the frame where timer is back at 0; the clamps keep
                    // Lerp's input within 0..1.
                    if (timer == 0) {
                        break;
                    }
                }
            }
        } while (Loop);
    }
}
