/*
 * Shows a repeating offer of type GetTank on a fixed delay schedule until the player accepts it or
 * the show limit is reached. OfferDateTankCall builds the schedule and starts
 * WaitActTimeCoroutine, unless that coroutine is already running or the tank flag is already set.
 * The coroutine subscribes OfferEventTank and steps through the schedule from the current show
 * count. An accepted offer sets IsTank, which saves the flag to PlayerPrefs, and RemoveOfferTank
 * stops the schedule. The static show count and the static max-show value are shared with IsTank,
 * which treats reaching the limit as having the tank.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class MiniKostilMissionController
{
    private static int DefaultMaxShow;
    private static bool m_IsTank;
    private Coroutine m_CorOfferTank;

    /// <summary>
    /// Each Time is a wait counted from the previous show, because the coroutine resets its timer
    /// for every node. On the 8-node list, offers appear at 8, 53, 173, 473, 773, 1373, 1973 and
    /// 2573 seconds. Which list is used depends on the saved first-show flag, and BeginMission sets
    /// that flag only after its first call here.
    /// </summary>
    private OfferGetTankNode[] DefaultNodes()
    {
        OfferGetTankNode[] nodes;

        if (!IsFirstShowOfferGetTank)
        {
            nodes = new OfferGetTankNode[8]
            {
                new OfferGetTankNode() {Time = 8f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 45f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 120f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 300f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 300f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 600f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 600f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 600f, Act = ShowOfferTank}
            };
        }
        else
        {
            nodes = new OfferGetTankNode[7]
            {
                new OfferGetTankNode() {Time = 30f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 120f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 300f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 300f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 600f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 600f, Act = ShowOfferTank},
                new OfferGetTankNode() {Time = 600f, Act = ShowOfferTank}
            };
        }
        
        return nodes;
    }

    private void OfferDateTankCall()
    {
        if (m_CorOfferTank != null)
        {
            return;
        }
            
        OfferGetTankNode[] nodes = DefaultNodes();
        // This assignment must come before IsTank is read: while DefaultMaxShow is 0, the getter
        // sees a count of 0 as having reached the limit and saves the flag.
        DefaultMaxShow = nodes.Length;

        if (IsTank)
            return;
        
        m_CorOfferTank = StartCoroutine(WaitActTimeCoroutine(nodes));
        return;
    }

    public static void AddTankOffeerByAfterWinFirstBattle()
    {
        if (IsTank)
            return;
        
        IsTank = true;
        I.RemoveOfferTank();
    }

    static bool IsTank
    {
        get
        {
            // Once the flag is true it is cached, so PlayerPrefs is read only while it is still
            // false.
            if (!m_IsTank)
                m_IsTank = PlayerPrefs.GetInt("IsGetTankOffer", 0) == 1;

            // Reaching the show limit counts as having the tank, and assigning through the setter
            // also saves it. With 8 nodes, the eighth show makes this true.
            if (!m_IsTank)
                IsTank = CountShowOfferGetTank >= DefaultMaxShow;

            return m_IsTank;
        }
        set
        {
            PlayerPrefs.SetInt("IsGetTankOffer", value ? 1 : 0);

            // Moving the count to the limit keeps the count check and the flag in agreement.
            if (value)
                CountShowOfferGetTank = DefaultMaxShow;

            m_IsTank = value;
        }
    }

    void RemoveOfferTank()
    {
        ControllerOfferEvents.I.ShowOfferEvent -= OfferEventTank;

        if (m_CorOfferTank != null)
        {
            StopCoroutine(m_CorOfferTank);
            m_CorOfferTank = null;
        }
    }

    void ShowOfferTank()
    {
        if (!IsTank)
            ControllerOfferEvents.I.showOffer(TypeOffer.GetTank, true, true);
    }

    /// <summary>
    /// The count is kept only in memory, so it starts at 0 on each run while the tank flag
    /// persists.
    /// </summary>
    static int CountShowOfferGetTank
    {
        get;
        set;
    }

    static bool IsFirstShowOfferGetTank
    {
        get
        {
            return PlayerPrefs.GetInt("FirstShowOfferGetTank", 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt("FirstShowOfferGetTank", value ? 1 : 0);
        }
    }

    public bool BlockShowOfferGetTank { get; set; }
    
    IEnumerator WaitActTimeCoroutine(OfferGetTankNode[] nodes)
    {
        // Removing the handler before adding it keeps a single subscription when the coroutine
        // starts again.
        ControllerOfferEvents.I.ShowOfferEvent -= OfferEventTank;
        ControllerOfferEvents.I.ShowOfferEvent += OfferEventTank;
        float time;
        int saveShow = CountShowOfferGetTank;

        // Starting at the current count resumes the schedule: after 3 shows, the loop begins at
        // index 3 with a 300-second wait.
        for (int i = saveShow; i < nodes.Length; i++)
        {
            OfferGetTankNode no = nodes[i];
            time = 0f;

            while (time < no.Time)
            {
                time += TimeManager.TimeDeltaTime;
                yield return null;
            }

            if (!BlockShowOfferGetTank && !ControllerOfferEvents.IsBlock)
            {
                CountShowOfferGetTank++;
                if (no.Act != null)
                    no.Act();
            }
            else
            {
                // Stepping the index back makes the loop repeat this node, so a blocked show waits
                // its full Time again before the next try.
                i--;
            }
        }
    }

    void OfferEventTank(ControllerOfferEvents.OfferArgs args)
    {
        // Only an accepted GetTank offer counts; other offer types and states are ignored.
        if (args.Type == TypeOffer.GetTank)
        {
            if (args.State == ControllerOfferEvents.OfferArgs.Accept)
                AddTankOffeerByAfterWinFirstBattle();
        }
    }

    class OfferGetTankNode
    {
        public float Time;
        public Action Act;
    }
}
