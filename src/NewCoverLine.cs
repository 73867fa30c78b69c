/*
 * Groups cover points and enemies into one line that can be activated as a unit, and reports
 * through LineIsFree once none of its enemies is alive. ActivateLine wakes the enemies and
 * subscribes to each one's death event. Every death then rescans the whole line.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

[Serializable]
public class NewCoverLine
{
    public CoverPoint[] LinePoints;
    public EnemyHallway[] EnemiesInLine;
    public bool isFreeLine;

    public event UnityAction SetLineAsActive;
    public event UnityAction LineIsFree;

    public void ActivateLine(bool activarte_always = false)
    {
        for(int i = 0; i < EnemiesInLine.Length; ++i)
        {
            if(EnemiesInLine[i])
            {
                // With activarte_always false, enemies whose IsDead() is true are skipped and get
                // no death handler; with true, every non-null entry is activated and subscribed.
                if(activarte_always || (!EnemiesInLine[i].IsDead()))
                {
                    EnemiesInLine[i].SetActive();
                    EnemiesInLine[i].selfHealther.OnDeath += LineIndicator_selfHealther_death;
                }
            }
        }
        // Raised once all enemies are handled, even when the array is empty or every enemy was
        // skipped.
        if (SetLineAsActive != null) SetLineAsActive();
    }

    public void ClearLine()
    {
        for (int i = 0; i < EnemiesInLine.Length; ++i)
        {
            if (EnemiesInLine[i] && !EnemiesInLine[i].IsDead())
            {
                // Only living enemies are reset; dead ones keep their state.
                EnemiesInLine[i].selfHealther.setCurrence(-1,-1);
                EnemiesInLine[i].ResetEnemy();
            }
        }
    }

    /// <summary>
    /// Checks the whole line rather than counting deaths, so the order of deaths does not matter
    /// and null entries are ignored.
    /// </summary>
    public void LineIndicator_selfHealther_death(GameObject obj)
    {
        bool free = true;

        for (int i = 0; i < EnemiesInLine.Length; ++i)
        {
            if (EnemiesInLine[i])
            {
                // Dead enemies lose the handler, while living ones keep it so that their own death
                // runs this check again.
                if (EnemiesInLine[i].selfHealther.isLived) free = false;
                else EnemiesInLine[i].selfHealther.OnDeath -= LineIndicator_selfHealther_death;
            }
        }

        // isFreeLine is only ever set to true here; nothing in this class sets it back to false.
        if(free)
        {
            isFreeLine = true;
            if (LineIsFree != null) LineIsFree();
        }
    }
}
