using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <inheritdoc />
/// <summary>
/// Стрелка, указывающая от рельса на квестового ВИП человека
/// </summary>
public class RailsGiverArrow : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Трансформ к кому направлена стрелка
    /// </summary>
    private Transform targetGiverTF;

    /// <summary>
    /// Файлы всех ВИП квестовых челов (для обращения по данным)
    /// </summary>
    [SerializeField] private OSM.OSMQuestGiver[] giversData;

    /// <summary>
    /// Был ли создан чекпоинтстрелка
    /// </summary>
    public bool arrowCreated;

    /// <summary>
    /// Включена ли чекпоинтстрелка
    /// </summary>
    public bool arrowEnabled;

    // Список подходящих ВИП челов
    private List<int> list;

    #endregion

    #region Unity

    private void Start()
    {
        // Capacity equals the giver count, the most entries the list can hold.
        list = new List<int>(giversData.Length);
        StartCoroutine(UpdateArrowState());
    }

    #endregion

    /// <summary>
    /// Поменять состояние по проверке наличия если есть миссия
    /// </summary>
    private IEnumerator UpdateArrowState()
    {
        while(true)
        {
            // State is checked once per frame, from the frame after Start.
            yield return null;

            if (MiniKostilMissionController.I.HaveMission)
            {
                HideArrow();
            }
            else if (!MiniKostilMissionController.I.HaveMission)
            {
                ShowArrowToReadyGiver();
            }
        }
    }

    /// <summary>
    /// Нет миссии => показать стрелку на случайного готового квестового ВИП человека
    /// </summary>
    private void ShowArrowToReadyGiver()
    {
        // Once shown, no new giver is chosen until HideArrow clears both flags.
        if (arrowCreated || arrowEnabled)
            return;

        list.Clear();
        for (var i = 0; i < giversData.Length; i++)
        {
            if (giversData[i].Info.State == OSM.OSMQuestGiverState.Ready)
                list.Add(i);
        }

        // With no giver ready nothing is shown; the next frame tries again.
        if (list.Count > 0)
        {
            // Upper bound is exclusive: with 3 ready givers, an index 0 to 2.
            var val = list[Random.Range(0, list.Count)];
            targetGiverTF = giversData[val].TF;

            CheckPointArrow.Instance.AddTarget(targetGiverTF, default);
            arrowCreated = true;
            arrowEnabled = true;
        }
    }

    /// <summary>
    /// Выключить стрелку
    /// </summary>
    private void HideArrow()
    {
        if (!arrowEnabled)
            return;

        // A destroyed target compares equal to null; the flags are still cleared.
        if (targetGiverTF != null && targetGiverTF.gameObject != null)
        {
            CheckPointArrow.Instance.RemoveTarget(targetGiverTF);
        }

        arrowEnabled = false;
        arrowCreated = false;
    }
}
