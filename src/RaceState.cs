using UnityEngine;

/// <summary>
/// The player's place in the race that the RaceController on the same object runs. A rival is
/// ahead when it has finished more laps, or on the same lap heads for a later waypoint, or for the
/// same one from closer. The state removes itself once the race is over.
/// </summary>
public class RaceState : MonoBehaviour
{
    public struct RacePosition
    {
        public int Rank;
    }

    public RacePosition curPosition;

    private RaceController race;

    /// <summary>
    /// Starts following the race; the player starts from the first place of the grid.
    /// </summary>
    public void AAAAAAAAAAAAAAAAAbf()
    {
        race = GetComponent<RaceController>();
        curPosition.Rank = 1;
    }

    private void Update()
    {
        if (race == null)
            return;

        if (!race.RaceNow)
        {
            // Before the start the race is steady; once it is over it is neither.
            if (!race.RaceIsSteady)
                Destroy(this);
            return;
        }

        race.AAAAAAAAAAAAAAAAAvn();
        RacePlayerVeh player = race.RPV;
        // The player's lap counter counts down from the race's lap count.
        int playerLaps = race.Cicles - player.Cicles;
        int rank = 1;
        for (int i = 0; i < race.NPCVehicles.Length; i++)
        {
            int laps = race.NpcCicles[i];
            int waypoint = race.NpcAIs[i].NavigateToWaypoints.currentWaypoint;
            float distance = race.DistancesToCheckPoint[i];
            // The player's distance is kept squared.
            if (laps > playerLaps ||
                laps == playerLaps && (waypoint > player.curP ||
                                       waypoint == player.curP && distance * distance < player.dist))
            {
                rank++;
            }
        }
        curPosition.Rank = rank;
    }
}
