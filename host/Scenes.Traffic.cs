// The traffic's part of the city: the lane network in its plainest form (TSMainManager), a
// junction with two crossing connectors and a traffic light for each way, the light controller,
// the spawner that takes the traffic's vehicles (VehiclesMiscStaticData.GetDefaultPopulation,
// the vehicles' game prefabs of host/Scenes.Vehicles.cs) round the hero, and the renderers hidden
// far from the hero (DisableRenderOnDistance). Blank art.
// Lane 0 runs east along z = 0 up to the junction at the origin, its connector leads over it into
// lane 1; lane 2 runs north along x = 0, its connector leads into lane 3; the two connectors cross.
using OptimizeOnDistance;
using TrafficLightSpace;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>Points of a lane every TrafficStep metres; the junction spans -10..10 on each axis.</summary>
    public const float TrafficStep = 5f;

    static partial void CityTraffic()
    {
        GameObject network = new GameObject("TSMainManager");
        TSMainManager manager = network.AddComponent<TSMainManager>();
        manager.lanes = new TSLaneInfo[]
        {
            TrafficLane(new Vector3(-120, 0, 0), new Vector3(-10, 0, 0)),
            TrafficLane(new Vector3(10, 0, 0), new Vector3(120, 0, 0)),
            TrafficLane(new Vector3(0, 0, -120), new Vector3(0, 0, -10)),
            TrafficLane(new Vector3(0, 0, 10), new Vector3(0, 0, 120)),
        };
        manager.lanes[0].connectors = new[] { TrafficConnector(manager.lanes[0], 1, 2) };
        manager.lanes[2].connectors = new[] { TrafficConnector(manager.lanes[2], 3, 0) };

        new GameObject("TSTrafficLightController").AddComponent<TSTrafficLightController>();
        // East-west goes first: green while north-south stands at red, then the other way round.
        TrafficLight(manager, "TrafficLightEast", 0, new Vector3(-12, 3, -4), TrafficLightType.Green, TrafficLightType.Yellow, TrafficLightType.Red);
        TrafficLight(manager, "TrafficLightNorth", 2, new Vector3(4, 3, -12), TrafficLightType.Red, TrafficLightType.Green, TrafficLightType.Yellow);
        new GameObject("DisableRenderOnDistance").AddComponent<DisableRenderOnDistance>();

        GameObject spawner = new GameObject("TSTrafficSpawner");
        spawner.AddComponent<TSTrafficSpawner>().manager = manager;
    }

    /// <summary>A straight lane from start to end, its points TrafficStep apart.</summary>
    static TSLaneInfo TrafficLane(Vector3 start, Vector3 end)
    {
        TSLaneInfo lane = new TSLaneInfo { maxSpeed = 50f, trafficDensity = 0.5f };
        lane.points = TrafficPoints(start, end);
        foreach (TSPoints point in lane.points)
            lane.totalDistance += point.distanceToNextPoint;
        return lane;
    }

    static TSPoints[] TrafficPoints(Vector3 start, Vector3 end)
    {
        int count = Mathf.RoundToInt(Vector3.Distance(start, end) / TrafficStep) + 1;
        TSPoints[] points = new TSPoints[count];
        for (int i = 0; i < count; i++)
        {
            points[i] = new TSPoints { point = Vector3.Lerp(start, end, i / (count - 1f)) };
            if (i > 0)
                points[i - 1].distanceToNextPoint = Vector3.Distance(points[i - 1].point, points[i].point);
        }
        return points;
    }

    /// <summary>The way over the junction from the end of lane into nextLane, crossing crossingLane's connector.</summary>
    static TSLaneConnector TrafficConnector(TSLaneInfo lane, int nextLane, int crossingLane)
    {
        Vector3 from = lane.points[lane.points.Length - 1].point;
        Vector3 direction = (from - lane.points[0].point).normalized;
        return new TSLaneConnector
        {
            points = TrafficPoints(from, from + direction * 20f),
            nextLane = nextLane,
            crossingLanes = new[] { crossingLane },
            crossingConnectors = new[] { 0 }
        };
    }

    /// <summary>A light that holds the first point of lane's connector: 10 s green, 3 s yellow, 13 s red, from first.</summary>
    static void TrafficLight(TSMainManager manager, string name, int lane, Vector3 position, params TrafficLightType[] phases)
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("TrafficLight"));
        go.AddComponent<RenderOnDistance>();
        TSTrafficLight light = go.AddComponent<TSTrafficLight>();
        light.manager = manager;
        foreach (TrafficLightType type in phases)
            light.lights.Add(new TSLight { lightType = type, lightTime = type == TrafficLightType.Green ? 10f : type == TrafficLightType.Yellow ? 3f : 13f });
        light.pointsNormalLight.Add(new TSPointReference { lane = lane, connector = 0, isConnector = 0, point = 0 });
    }
}
