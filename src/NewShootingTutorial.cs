using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
#if Helper
using PrilaVan.Helper;
#endif
public class NewShootingTutorial : MonoBehaviour
{
    public static event System.Action PlayerDestroyFirstTech;
    public static event System.Action PlayerDestroySecondTech;
    public static event System.Action PlayerTutorMove;

    private static int countDestroyTech = 0;

    public static NewShootingTutorial I;
#pragma warning disable 649
    [SerializeField]
    private List<CarLife> m_TutorialObjects;

    [SerializeField]
    private Transform m_ParentEquipment;
    [SerializeField]
    private GameObject m_TargeterPrefab;
#pragma warning restore 649
    UIPointerDownUpElements m_AttackButtonPointer;

    List<TargeterController> m_TargController;
    CarDetails[] m_CarDet;

    bool m_Complete, m_HaveTarget;
    Text m_Text;

    // Изображения на кнопку выстрела
    Sprite m_SpriteOn, m_SpriteOff;
    //оболочка миссии электросборки, чтобы добавить возможность проверки миссий?
    PrilaVan.ElectroMission em;

    Coroutine m_FlickCoroutine;

    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
    }

    //обработка компонента
    private void Start()
    {
        if (m_ParentEquipment != null && m_ParentEquipment.childCount > 0)
        {
            m_CarDet = m_ParentEquipment.GetComponentsInChildren<CarDetails>(true);
        }
        m_TargController = new List<TargeterController>(m_TutorialObjects.Count);
        m_Text = PrilaVan.SplashTutorial.I.GetShootingText();
        m_Text.text = StaticData.RUL ? "ЗАЖМИ" : "HOLD";
        m_AttackButtonPointer = UIGamePanel.I.AttackButton.GetComponent<UIPointerDownUpElements>();
        m_SpriteOn = UIGamePanel.I.AttackButton.ShootOn;
        m_SpriteOff = UIGamePanel.I.AttackButton.ShootOff;
        enabled = false;
    }
    public void StartTutorial(PrilaVan.ElectroMission em)
    {
        this.em = em;
        //Сначала отключи все неактивное обрудование
        for (int i = m_CarDet.Length - 1; i >= 0; i--)
        {
            m_CarDet[i].BlockHowTarget = true;
        }
        //включить сразу первое
        m_TutorialObjects[0].GetComponent<CarDetails>().BlockHowTarget = false;
        m_TutorialObjects[0].OnDeath += FirstTargetDead;
        //Теперь создаем визуальный выделитель для обьектов
        for (int i = 0; i < m_TutorialObjects.Count; i++)
        {
            var gm = Instantiate(m_TargeterPrefab);
            if (gm != null)
            {
                gm.transform.SetParent(ImageViewer.I.Places[1].transform, false);
                m_TargController.Add(gm.GetComponent<TargeterController>());
                m_TargController[i].combatCam = FreeLookCam.I.cam;
                m_TargController[i].target = m_TutorialObjects[i].transform.GetChild(0).gameObject;
            }
        }
        //теперь нужно выделить первый объект
        m_TargController[0].highlighted = true;
        FreeLookCam.I.LookAtDirection = -Player.Info.TF.position + m_TutorialObjects[1].transform.position;
        FreeLookCam.I._SetState(CameraState.FixedDirection);
        FreeLookCam.I.SetLookAt(m_TutorialObjects[1].transform);
        MobileJoystick.I.Hide();
        TouchPad.I.Active(false);
        enabled = true;
    }

    private void Update()
    {
        if (m_Complete) return;
        //при входе в конус прицел и при выходе показываем надпись
        bool newTarget = PlayerCrosshair.Instance.HAS_TARGET;
        if (newTarget && !m_HaveTarget)
        {
            m_HaveTarget = true;
            m_TargController[0].highlighted = false;
            m_Text.gameObject.SetActive(true);
            m_FlickCoroutine = StartCoroutine(Flick());
        }

        if (!newTarget && m_HaveTarget)
        {
            m_HaveTarget = false;
            //сработает если не было уничтожения, а только попали в прицел
            if (m_TargController.Count > 0)
            {
                m_TargController[0].highlighted = true;
                m_Text.gameObject.SetActive(false);
                if (m_FlickCoroutine != null)
                {
                    StopCoroutine(m_FlickCoroutine);
                    m_AttackButtonPointer.SetSprite(0, m_SpriteOff);
                    m_FlickCoroutine = null;
                }
            }
        }
    }

    System.Collections.IEnumerator Flick()
    {
        float timer = 0f, sign = 1f;
        m_AttackButtonPointer.SetSprite(0, m_SpriteOn);
        while (true)
        {
            timer += sign * TimeManager.TimeDeltaTime;
            if (timer >= 1f)
            {
                timer = 1f;
                sign = -1f;
                m_AttackButtonPointer.SetSprite(0, m_SpriteOff);
            }

            if (timer <= 0f)
            {
                timer = 0f;
                sign = 1f;
                m_AttackButtonPointer.SetSprite(0, m_SpriteOn);
            }

            yield return null;
        }
    }

    private void FirstTargetDead(GameObject go)
    {
        countDestroyTech++;
        //Когда транспорт уничтожен-убираем его из списка для прицеливания
        m_TutorialObjects[0].OnDeath -= FirstTargetDead;
        m_TutorialObjects.RemoveAt(0);
        Destroy(m_TargController[0].gameObject);
        m_TargController.RemoveAt(0);
        //включить выделение объекта в прицеле
        if (m_TargController.Count > 0)
        {
            m_TargController[0].highlighted = true;
        }
        //если ещё остались какие-то элементы - двигай дальше
        if (m_TutorialObjects.Count > 0)
        {
            m_TutorialObjects[0].OnDeath += FirstTargetDead;
            m_TutorialObjects[0].GetComponent<CarDetails>().BlockHowTarget = false;
        }
        else
        {
            //если этот был последний - отключаем обучение
            m_Complete = true;
            if (m_FlickCoroutine != null)
            {
                StopCoroutine(m_FlickCoroutine);
                m_AttackButtonPointer.SetSprite(0, m_SpriteOff);
                m_FlickCoroutine = null;
            }
            m_Text.gameObject.SetActive(false);
            Invoke("EndThisTutorial", 1f);
        }

        if (countDestroyTech == 1)
        {
            if (PlayerDestroyFirstTech != null)
            {
                PlayerDestroyFirstTech();
            }
        }
        else if (countDestroyTech == 2)
        {
            if (PlayerDestroySecondTech != null)
            {
                PlayerDestroySecondTech();
            }
        }

    }

    [Obfuscator.Attribute.DoNotRename]
    private void EndThisTutorial()
    {
        for (int i = m_CarDet.Length - 1; i >= 0; i--)
        {
            m_CarDet[i].BlockHowTarget = false;
        }
        //закончил - отключаюсь
        enabled = false;
        TouchPad.I.Active(true);
        //включаем перемещение миссии
        MobileJoystick.I.Show();
        FreeLookCam.I._SetState(CameraState.HANDLE);
        em.AAAAAAAAAAAAAbao();
        PrilaVan.SplashTutorial.I.ShowTutorial(PrilaVan.SplashTutorialType.Moving);

        if (PlayerTutorMove != null)
        {
            PlayerTutorMove();
        }
    }

}
