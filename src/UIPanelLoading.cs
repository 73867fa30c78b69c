/*
 * Runs a loading screen for an AsyncOperation. StartLoading clears the previous state, stores the
 * operation and sets state to 1. Update then polls progress each frame into the slider and a
 * percent text with cycling trailing dots, and periodically reapplies a promo tip. Timers use
 * unscaled time, so they still advance when time scale is zero. OnDisable returns everything to
 * the idle state -1, and Awake adapts the layout once for narrower screens.
 */
using UnityEngine;
using System;
using System.Text;
using UnityEngine.UI;

public class UIPanelLoading : MonoBehaviour
{
    [Serializable]
    public struct ImageArray
    {
        public string name;
        public Sprite[] BackImage;
    }

    /// <summary>
    /// Supplies the promo image index that selects the tip text.
    /// </summary>
    public SwitchPromoImage SwitcherPromo; /// <summary>
    /// Максимальное количество точек в конце строкового литерала LoadPercent.
    /// </summary>
    const int MaxDotsCount = 3;

    /// <summary>
    /// Максимальное количество символов в LoadPercent:
    /// количество цифр 0-100, знак процента, и точки.
    /// </summary>
    const int MaxLoadPercentChars = 7;

    /// <summary>
    /// Время в секундах, через которое изменяется количество точек в конце строки с процентами загрузки.
    /// </summary>
    public float DotsTimer = 0.5f;

    /// <summary>
    /// Количество отображаемого процента загрузки. Текстовый компонент.
    /// </summary>
    public Text LoadPercent;


    /// <summary>
    /// Таймер текста. Время в секундах, через которое изменяется текст подсказки.
    /// </summary>
    public float TextsTimer = 5;

    /// <summary>
    /// Таймер фона. Время в секундах, через которое изменяется фоновая картинка.
    /// </summary>
    public float ImagesTimer = 7;

    /// <summary>
    /// Подсказка, текстовый компонент.
    /// </summary>
    public Text LoadText;

    /// <summary>
    /// Read once in StartLoading. It is -1 when there is no switcher, which GetPromoText turns into
    /// an empty string.
    /// </summary>
    private int promoIndex;

    /// <summary>
    /// Анимирует точки в конце строки с процентами загрузки.
    /// </summary>
    public bool IsDots = true;

    /// <summary>
    /// Обновлять текст подсказки.
    /// </summary>
    public bool IsTexts = true;

    private AsyncOperation operation;
    private float dotsTime;
    private float textsTime;
    private int dotsCount;
    /// <summary>
    /// The initial capacity of 7 fits the longest form, "100%...".
    /// </summary>
    private StringBuilder percentBuilder = new StringBuilder(MaxLoadPercentChars);

    /// <summary>
    /// Слайдер с индикатором процесса загрузки.
    /// </summary>
    public Slider LoadSlider;
    private float imagesTime;
    /// <summary>
    /// Displayed progress in 0..1. Within one load it only increases.
    /// </summary>
    private float progress;
    /// <summary>
    /// Set to 1 while a load is shown and -1 when idle. Update does nothing unless it is 1.
    /// </summary>
    private int state = -1;

    /// <summary>
    /// AR0 means "not yet detected". DetectAspectRatio acts only in that case, so the layout change
    /// is applied at most once per instance.
    /// </summary>
    private PlatformAR platformAR = PlatformAR.AR0;

    /// <summary>
    /// Timers reload to their full intervals, so the first dot change and the first tip refresh
    /// come one interval after a start.
    /// </summary>
    private void ResetState()
    {
        operation = null;
        percentBuilder.Remove(0, percentBuilder.Length);
        dotsTime = DotsTimer;
        textsTime = TextsTimer;
        imagesTime = ImagesTimer;
        progress = 0;
        dotsCount = 0;
        LoadPercent.enabled = false;
        LoadPercent.text = string.Empty;
        LoadText.enabled = false;
        LoadText.text = string.Empty;
        LoadSlider.value = progress;
        state = -1;
    }

    /// <summary>
    /// A null operation returns immediately, leaving any load already in progress untouched.
    /// </summary>
    public void StartLoading(AsyncOperation loadOperation, bool isDots = true, bool isTexts = true)
    {
        if (loadOperation == null)
        {
            return;
        }

        ResetState();
        operation = loadOperation;
        IsDots = isDots;
        IsTexts = isTexts;

        LoadPercent.enabled = true;
        LoadPercent.text = "0%";

        // LoadText is enabled even when isTexts is false. It then stays empty, because ResetState
        // cleared it.
        LoadText.enabled = true;
        if (SwitcherPromo != null)
        {
            promoIndex = SwitcherPromo.GetCurrentImage();
        }
        else
        {
            promoIndex = -1;
        }

        if (IsTexts)
        {
            LoadText.text = GetPromoText(promoIndex);
        }

        // Set last, so Update only starts polling after every field is ready.
        state = 1;
    }

    private void Update()
    {
        if (state != 1)
        {
            return;
        }

        if (operation == null)
        {
            state = -1;
        }

        float deltaTime = Time.unscaledDeltaTime;

        float loadProgress = operation.progress;

        // Progress is never allowed to move backwards. Unity's scene-load progress holds at 0.9
        // while activation is pending, so anything above 0.899 is shown as 0.99, which reads
        // "99%", never 100%.
        if (progress < loadProgress)
        {
            if (loadProgress > 0.899f)
            {
                loadProgress = 0.99f;
            }

            progress = loadProgress;
        }

        LoadSlider.value = progress;

        // The cast truncates, so progress 0.456 shows "45%".
        percentBuilder.Remove(0, percentBuilder.Length).Append((int)(progress * 100)).Append('%');

        // When the countdown runs out it is reloaded and dotsCount steps 0,1,2,3,0. With DotsTimer
        // 0.5, each step takes about half a second plus the frame on which the reload happens,
        // since no time is subtracted on that frame.
        if (dotsTime <= 0f)
        {
            dotsTime = DotsTimer;

            if (IsDots)
            {
                dotsCount = (dotsCount + 1) % (MaxDotsCount + 1);
            }
        }
        else
        {
            dotsTime -= deltaTime;
        }

        // No dots are appended while IsDots is false, whatever dotsCount holds.
        for (int i = 0; IsDots && i < dotsCount; i++)
        {
            percentBuilder.Append(".");
        }

        LoadPercent.text = percentBuilder.ToString(0, percentBuilder.Length);

        // Every TextsTimer seconds the tip for the promoIndex stored at StartLoading is written
        // again.
        if (IsTexts)
        {
            if (textsTime <= 0f)
            {
                textsTime = TextsTimer;
                LoadText.text = GetPromoText(promoIndex);
            }
            else
            {
                textsTime -= deltaTime;
            }
        }
    }

    /// <summary>
    /// Returns the Russian set when StaticData.RUL is true, otherwise the English set. Indexes 2
    /// and 3 share one text. Any index outside 1–6, including -1, yields an empty string.
    /// </summary>
    private string GetPromoText(int index)
    {
        if (StaticData.RUL)
        {
            switch (index)
            {
                case 1:
                    return "В магазине оружия теперь доступны уникальные модификации!";
                case 2:
                case 3:
                    return "Выбирай скины для персонажа на любой вкус в магазине одежды!";
                case 4:
                    return "В автомагазине теперь можно приобрести мотоциклы!";
                case 5:
                    return "Изучай город и находи кристаллы!";
                case 6:
                    return "Участвуй в нелегальных гонках!";
            }
        }
        else
        {
            switch (index)
            {
                case 1:
                    return "In the weapons store, now unique modifications are available!";
                case 2:
                case 3:
                    return "Choose skins for the character for every taste in the clothing store!";
                case 4:
                    return "In the autoshop you can now buy motorcycles!";
                case 5:
                    return "Explore the city and find crystals!";
                case 6:
                    return "Participate in illegal races!";
            }
        }

        return string.Empty;
    }

    private string GetRandomLoadingText()
    {
        string text = string.Empty;

        if (StaticData.RUL)
        {
            // The integer overload excludes the maximum, so index is 0..10. Value 4 matches no
            // branch and leaves text empty.
            int index = UnityEngine.Random.Range(0, 11);

            if (index == 0)
            {
                text = "Загрузка геометрии...";
            }

            if (index == 1)
            {
                text = "Чешем за ухом...";
            }

            if (index == 2)
            {
                text = "Загрузка текстур счастья...";
            }

            if (index == 3)
            {
                text = "Выборы президента России.";
            }

            if (index == 5)
            {
                text = "Тяжело...фух...но я справлюсь!";
            }

            if (index == 6)
            {
                text = "Ой, всё...";
            }

            if (index == 7)
            {
                text = "Делаем ставки, господа...";
            }

            if (index == 8)
            {
                text = "Полегче, полегче, не так быстро...";
            }

            if (index == 9)
            {
                text = "Стоп, стоп...Упс, не то загружал...";
            }

            if (index == 10)
            {
                text = "Много терпения говоришь? Ха!";
            }
        }
        else
        {
            int index = UnityEngine.Random.Range(0, 11);

            if (index == 0)
            {
                text = "Loading geometry...";
            }

            if (index == 1)
            {
                text = "Loading textures...";
            }

            if (index == 2)
            {
                text = "Lollipop, lollipop...";
            }

            if (index == 3)
            {
                text = "Loading CIA databases...";
            }

            if (index == 5)
            {
                text = "The sity was here yesterday...";
            }

            if (index == 6)
            {
                text = "Setting up police ambushes...";
            }

            if (index == 7)
            {
                text = "All bets are off...";
            }

            if (index == 8)
            {
                text = "Establishing lawlesness...";
            }

            if (index == 9)
            {
                text = "Oops,that was the wrong texture...";
            }

            if (index == 10)
            {
                text = "Patience is the highest virtue...";
            }
        }

        return text;
    }

    /// <summary>
    /// Disabling the panel drops the operation and blanks the texts, so it stays idle until the
    /// next StartLoading.
    /// </summary>
    private void OnDisable() => 
        ResetState();

    private void Awake()
    {
        DetectAspectRatio();
    }

    private void DetectAspectRatio()
    {
        if (platformAR == PlatformAR.AR0)
        {
            // The float casts avoid integer division. Ratios above 1.55 count as widescreen; for
            // example, 1920x1080 gives about 1.78. A 1024x768 screen gives about 1.33 and takes
            // the 4:3 branch, which sets a smaller font, moves the tip to y 63 and resizes the
            // slider to 600x40.
            if ((float)Screen.width / (float)Screen.height > 1.55f)
            {
                platformAR = PlatformAR.AR16_9;
            }
            else
            {
                platformAR = PlatformAR.AR4_3;

                LoadText.fontSize = 20;
                LoadText.rectTransform.anchoredPosition =
                    new Vector2(
                        LoadText.rectTransform.anchoredPosition.x,
                        63
                        );

                LoadSlider.transform.GetComponent<RectTransform>().sizeDelta =
                    new Vector2(600, 40);
            }
        }
    }

    /// <summary>
    /// Only the components are toggled and state is left as is, so Update keeps polling while they
    /// are hidden.
    /// </summary>
    public void Active(bool state)
    {
        LoadPercent.enabled = state;
        LoadText.enabled = state;
        LoadSlider.enabled = state;
    }
}
