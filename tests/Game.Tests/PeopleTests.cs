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
}
