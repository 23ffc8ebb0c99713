using System.Linq;
using Dreamteck.Splines;
using UnityEngine;
using static Build;

/// <summary>
/// The stage: the origin road and the map prefabs, straight roads along +Z whose children are named
/// by pool key ("ball1", "jumpbox2", ...) so that Map.Init puts pooled objects in their place.
/// </summary>
public static partial class Scenes
{
    const float RoadLength = 300f;

    static void BuildStage()
    {
        StageManager stage = Node("StageManager", null, typeof(StageManager)).GetComponent<StageManager>();
        stage.origin = Spline(Shape(Node("Origin", null), Color.white), new Vector3(0f, 0f, -100f), Vector3.zero);

        GameObject goal = Prefab("GoalLine", typeof(GoalLine));
        goal.GetComponent<GoalLine>().levelLine = Shape(Node("levelLine", goal.transform), Color.white);
        stage.goalLinePrefab = goal;
        stage.guideArrow = Prefab("GuideArrow", typeof(GuideArrow));
        stage.guideArrowCount = 3;

        stage.maps = new[] { MakeMap("Road", 1.2f, true, null) };
        stage.raceMaps = new[] { MakeMap("RaceRoad", 2.4f, false, null) };
        stage.twoTrackMaps = new[] { MakeMap("TwoTrackRoad", 0.7f, true, null) };
        stage.wordMaps = new[] { "RED", "BALL", "COLOR" }.Select(word => MakeMap("WordRoad", 1.2f, true, word)).ToArray();
    }

    /// <summary>
    /// A road with lanes lane apart: a red platform across it (far enough from the start for the landing
    /// hop to end before it), red balls down the middle, a dash (on a race road after the green balls,
    /// in the left lane only), a green platform, green balls with a red one in the left lane, a yellow
    /// platform, yellow balls with a green one in the right lane, and a level jump before the end (race
    /// roads end in laps instead). A word road also carries its word's letters down the middle, each
    /// halfway between two red balls or past them.
    /// </summary>
    static Map MakeMap(string name, float lane, bool levelJump, string word)
    {
        GameObject road = Shape(Prefab(name, typeof(Map)), Color.white);
        Spline(road, Vector3.zero, new Vector3(0f, 0f, RoadLength));
        Map map = road.GetComponent<Map>();
        map.minimap = Spline(Node("minimap", road.transform), new Vector3(0f, -100f, 0f), new Vector3(0f, 100f, 0f));

        float width = lane * 4f;
        for (int colour = 0; colour < 3; colour++)
        {
            float z = 40f + colour * 90f;
            Marker(road.transform, "jumpbox" + (colour + 1), Colours[colour], 0f, z, width);
            Transform row = Marker(road.transform, "Row", Colours[colour], 0f, z + 15f, 1f).transform;
            for (int i = 0; i < 4; i++)
                Marker(row, "ball" + (colour + 1), Colours[colour], 0f, i * 15f, 1f);
            if (colour > 0)
                Marker(row, "ball" + colour, Colours[colour - 1], colour == 1 ? -lane : lane, 30f, 1f);
        }
        for (int i = 0; word != null && i < word.Length; i++)
            Marker(road.transform, "WordObject", "Untagged", 0f, 62.5f + i * 15f, 1f).AddComponent<WordObject>().character = word.Substring(i, 1);

        // A race road's dash covers the left lane only: the rivals keep to the guides down the middle,
        // so the ball gains on them by steering onto it.
        // Before a level jump the dash comes after the red balls, far enough ahead for its boost to be
        // over at the jump: a boost still running then would be taken off the next road's speed.
        Trigger(Node("Dash", road.transform, typeof(Dash)), levelJump ? width : lane, 1f, 2f).transform.localPosition = new Vector3(levelJump ? 0f : -lane, 0.5f, levelJump ? 115f : 205f);
        if (levelJump)
            Trigger(Node("LevelJump", road.transform, typeof(LevelJump)), width * 2f, 3f, 2f).transform.localPosition = new Vector3(0f, 0.5f, RoadLength - 8f);
        return map;
    }

    static GameObject Marker(Transform parent, string key, string tag, float x, float z, float width)
    {
        GameObject marker = Node(key, parent);
        marker.tag = tag;
        marker.transform.localPosition = new Vector3(x, 0.5f, z);
        marker.transform.localScale = new Vector3(width, 1f, 1f);
        return marker;
    }
}
