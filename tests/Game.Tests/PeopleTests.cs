using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PeopleTests : TestWorld
{
    /// <summary>
    /// The city's footpaths come joined end to start once MetaLanesController wakes, and a walker
    /// standing anywhere finds the lane point nearest to it, the one it walks on from.
    /// </summary>
    [Fact]
    public void CityLanesAreJoinedAndAWalkerFindsItsNearestLanePoint()
    {
        SceneManager.LoadScene(2);
        Frames(1);
        MetaLanesController net = MetaLanesController.I;
        Assert.Same(net.lanes[1], net.lanes[0].lanesFromEnd[0].targetLane);
        Assert.Same(net.lanes[3], net.lanes[0].lanesFromStart[0].targetLane);

        LaneController lane;
        int point = net.GetPointPosition(new Vector3(38, 0, 3), out lane);
        Assert.Same(net.lanes[1], lane);
        Assert.Equal(1, point);
    }

    /// <summary>
    /// A lane with no links at one end is left so (the walker turns back there); where two lanes
    /// share a point, the nearest search keeps the first found from the end of the list.
    /// </summary>
    [Fact]
    public void LaneWithoutLinksWakesAndASharedPointGoesToTheLaterLane()
    {
        LaneController a = new LaneController { points = new[] { Vector3.zero, new Vector3(10, 0, 0) }, CountPoints = 2 };
        LaneController b = new LaneController { points = new[] { new Vector3(10, 0, 0), new Vector3(10, 0, 10) }, CountPoints = 2 };
        a.lanesFromEnd = new[] { new LaneController.LaneToLane { NumTargetLane = 1 } };
        GameObject go = new GameObject("Lanes");
        go.SetActive(false);
        MetaLanesController net = go.AddComponent<MetaLanesController>();
        net.lanes = new[] { a, b };
        go.SetActive(true);
        Frames(1);

        Assert.Same(b, a.lanesFromEnd[0].targetLane);
        Assert.Null(b.lanesFromEnd);
        LaneController lane;
        Assert.Equal(0, net.GetPointPosition(new Vector3(10, 0, 0), out lane));
        Assert.Same(b, lane);
    }

    /// <summary>
    /// The city with the hero 5 m south of its centre, the walkers spawned round it (the seed
    /// picks their places and tempers).
    /// </summary>
    static WalkerController[] Walkers()
    {
        Random.InitState(1);
        SceneManager.LoadScene(2);
        Player.CurrentObjectPlayerControl.position = new Vector3(0, 0, -5);
        Frames(2);
        return Object.FindObjectsOfType<WalkerController>().Where(w => !w.GetComponent<NPC_HumanAI_Townspeople>().IsCop).ToArray();
    }

    /// <summary>
    /// A walker with the walk clip's motion (1.5 m/s), set 3 m before the point of its lane and
    /// facing it as the spawner sets it on its way, walks there, counts it reached at its stopping
    /// distance (0.5 m) short of it, and heads on for the next point, of its lane or of the next.
    /// </summary>
    [Fact]
    public void WalkerWalksToItsLanePointAndHeadsOnForTheNext()
    {
        WalkerController walker = Walkers().First();
        LaneController lane = walker.Info.lane;
        int index = walker.Info.curPoint;
        Vector3 point = lane.points[index];
        walker.AI.SetPosition(point + (walker.transform.position - point).normalized * 3);
        walker.AI.SetDestination(point);
        walker.transform.rotation = Quaternion.LookRotation(point - walker.transform.position);
        walker.Character.Anim.SetRootMotion(new Vector3(0, 0, 1.5f));
        Vector3 start = walker.transform.position;
        for (int n = 0; n < 90 && walker.Info.lane == lane && walker.Info.curPoint == index; n++)
            Frames(1);
        Assert.False(walker.Info.lane == lane && walker.Info.curPoint == index);
        Assert.Equal(1, walker.GetComponent<ThirdPersonCharacter>().Input.LinearMove);
        Vector3 at = walker.transform.position;
        Assert.InRange(Vector3.Distance(point, at), 0.3f, 0.5f);
        Assert.True(Vector3.Dot(point - at, point - start) > 0);

        Frames(30);
        Vector3 next = walker.Info.lane.points[walker.Info.curPoint];
        Assert.True(Vector3.Distance(next, walker.transform.position) < Vector3.Distance(next, at) - 1);
        Assert.True(Vector3.Dot(walker.transform.forward, (next - walker.transform.position).normalized) > 0.99f);
    }

    [Fact]
    public void ShotDeadNearAWalkerPutsItInFear()
    {
        WalkerController walker = Walkers().First(w => w.GetComponent<NPC_HumanAI_Controller>().currState == AI_NPC_States.FreedomState);
        NPC_HumanAI_Controller npc = walker.GetComponent<NPC_HumanAI_Controller>();
        // Another on foot (a cop on his round) is shot dead 3 m from it.
        WalkerController other = Object.FindObjectsOfType<WalkerController>().First(w => w != walker && w.GetComponent<NPC_HumanAI_Controller>().currState == AI_NPC_States.FreedomState);
        other.transform.position = walker.transform.position + new Vector3(3, 0, 0);
        other.Character.LifeControl.setDamage(1000, true, Player.Info.GO, Player.Info);
        Frames(2);
        Assert.Equal(AI_NPC_States.FearState, npc.currState);
        Assert.Same(Player.Info.transform, npc.fearHandler.dangerTF);
    }

    /// <summary>Two walkers killed by the hero, a transaction window apart: one star.</summary>
    static ControllerMiscPolice KillTwo(WalkerController[] walkers)
    {
        ControllerMiscPolice police = Object.FindObjectOfType<ControllerMiscPolice>();
        Assert.Equal(0, police.Stars);
        for (int i = 0; i < 2; i++)
        {
            walkers[i].Character.LifeControl.setDamage(1000, true, Player.Info.GO, Player.Info);
            Frames(15);
        }
        Assert.Equal(1, police.Stars);
        return police;
    }

    [Fact]
    public void KillingWalkersGivesAStarAndPoliceChase()
    {
        WalkerController[] walkers = Walkers();
        ControllerMiscPolice police = KillTwo(walkers);
        Frames(60);
        WalkerController[] cops = Object.FindObjectsOfType<WalkerController>().Where(w => w.GetComponent<NPC_HumanAI_Townspeople>().IsCop).ToArray();
        Assert.NotEmpty(cops);
        Assert.Contains(cops, c => c.Character.NPC_AI.fightHandler.points.agroSomething > 0);
        Assert.True(police.YOU_SEE);
    }

    /// <summary>
    /// Unseen by the police, the rating falls by the stars every 10 s; the star itself goes only
    /// when the rating is spent.
    /// </summary>
    [Fact]
    public void RatingFallsWhenTheHeroEscapes()
    {
        ControllerMiscPolice police = KillTwo(Walkers());
        int rating = police.CrimeRating.CurrentRating;
        Player.CurrentObjectPlayerControl.position = new Vector3(0, 0, 5000);
        Frames(30 * 12);
        Assert.False(police.YOU_SEE);
        Assert.Equal(rating - 1, police.CrimeRating.CurrentRating);
        Assert.Equal(1, police.Stars);
    }
}
