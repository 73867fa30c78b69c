using UnityEngine;
using Obfuscator.Attribute;

public class EditorFuncTest : MonoBehaviour //проверка апи из внешней среды, вызов методов из вне
{
    public GameObject GO; // тестовый объект
    int enableGOChangeNum;

    void Awake()
    {
        Destroy(gameObject);
        enableGOChangeNum = (GO.activeSelf)?1:0;
    }

    [DoNotRename]
    public void DeactivePanel() // метод на активацию/деактивацию объкта (связан с UI экстерна).
    {
        // Flips between 1 and 0 starting from the state read in Awake, not from GO.activeSelf, so
        // changes made to GO elsewhere are not seen.
        enableGOChangeNum = (enableGOChangeNum + 1) % 2;
        if (GO != null)
            GO.SetActive(enableGOChangeNum == 1);
    }

    [ContextMenu("Kill"), DoNotRename]
    public void KillPlayer() // Убийство игрока (связан с UI экстерна).
    {
        // Player.CurrentObjectPlayerControl must be set; damage applies only when it has an
        // IReceiver with an EffectReceiver.
        IReceiver healther = Player.CurrentObjectPlayerControl.GetComponent<IReceiver>();
        if (healther != null && healther.EffectReceiver != null)
        {
            DamageEffect d = new DamageEffect();
            // One large hit of 1000, against 7 in Takedamage.
            d.Damage = 1000;
            healther.EffectReceiver.SetEffect(d, null);
        }
    }

    [DoNotRename]
    [ContextMenu("Damage")]
    public void Takedamage() // Урон по игроку (связан с UI экстерна).
    {
        IReceiver healther = Player.CurrentObjectPlayerControl.GetComponent<IReceiver>();

        if (healther != null && healther.EffectReceiver != null)
        {
            DamageEffect d = new DamageEffect();
            d.Damage = 7;
            healther.EffectReceiver.SetEffect(d, null);
        }
    }

    [DoNotRename]
    [ContextMenu("Money")]
    public void TakeMoney() // Вычетание денег у игрока (связан с UI экстерна).
    {
        PlayerController.I.ControlCurrency.Money -= 50000;
    }
    [DoNotRename]
    [ContextMenu("Gems")]
    public void TakeGems() // Начисление камней игроку (связан с UI экстерна).
    {
        PlayerController.I.ControlCurrency.Gems += 1000;
    }

    [DoNotRename]
    [ContextMenu("FallBack")]
    public void FallBack() // Активация состояния FallBack (связан с UI экстерна).
    {
        PlayerController.I.PlayerTarget.MoveControl.SetFallState(CharacterFallState.FallBack);
    }
}
