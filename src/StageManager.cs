using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dreamteck.Splines;

/// <summary>
/// Builds the roads of a run one after another along +Z behind the origin road, from the map
/// prefabs of the current mode, and hands them to the player in the order they were built.
/// </summary>
public class StageManager : MonoSingleton<StageManager>
{
    public SplineComputer origin;

    public Map[] maps;          // endless, classic, speed
    public Map[] raceMaps;      // wide roads
    public Map[] twoTrackMaps;  // narrow roads
    public Map[] wordMaps;      // word stage N uses wordMaps[N - 1]

    public GameObject goalLinePrefab;
    public GameObject guideArrow;
    public int guideArrowCount;

    // Empty stretch between the end of a road and the start of the next, crossed by the stage jump.
    private const float RoadGap = 10f;

    private List<Map> roads = new List<Map>();
    private Queue<SplineComputer> nextMaps = new Queue<SplineComputer>();
    private Vector3 nextPosition;
    private int mapIndex;

    /// <summary>
    /// Releases every generated road and starts placing again right after the origin.
    /// </summary>
    public void Init()
    {
        // GameController.Start counts the plays first; after three there are no more arrows.
        if (PlayerPrefs.GetInt("ShowGuideArrow", 0) > 3)
            guideArrowCount = 0;

        foreach (var map in roads)
        {
            map.ReleaseTemp();
            PushMinimap(map.minimap.gameObject);
            Destroy(map.gameObject);
        }
        roads.Clear();
        nextMaps.Clear();
        mapIndex = 0;

        // The first road starts where the origin ends: the ball rolls on to it without a jump.
        nextPosition = origin.GetPoint(origin.pointCount - 1, SplineComputer.Space.World).position;
    }

    public void Generate(int count, float delay = 0)
    {
        if (delay > 0)
        {
            StartCoroutine(GenerateLater(count, delay));
            return;
        }

        for (int i = 0; i < count; i++)
            MakeRoad();
    }

    IEnumerator GenerateLater(int count, float delay)
    {
        yield return new WaitForSeconds(delay);

        Generate(count);
    }

    private Map[] GetMapList()
    {
        switch (GameLogic.gameMode)
        {
            case GameMode.RACE:
                return raceMaps;
            case GameMode.TWOTRACK:
                return twoTrackMaps;
            case GameMode.WORD:
                return new Map[] { wordMaps[MonoSingleton<WordManager>.Instance.curStageId - 1] };
        }

        return maps;
    }

    private void MakeRoad()
    {
        Map[] list = GetMapList();
        Map map = Instantiate(list[mapIndex % list.Length]);
        mapIndex++;

        // Moves the road so that its first spline point lands on nextPosition.
        SplineComputer computer = map.GetComponent<SplineComputer>();
        map.transform.position += nextPosition - computer.GetPoint(0, SplineComputer.Space.World).position;
        computer.ResampleTransform();

        map.minimap.gameObject.SetActive(false);
        map.Init();

        Vector3 end = computer.GetPoint(computer.pointCount - 1, SplineComputer.Space.World).position;
        map.goalLine = Instantiate(goalLinePrefab, map.transform);
        map.goalLine.transform.position = end;
        SetGoalLineMaterial(map);

        nextPosition = end + new Vector3(0f, 0f, RoadGap);

        roads.Add(map);
        nextMaps.Enqueue(computer);
    }

    private void SetGoalLineMaterial(Map map)
    {
        map.goalLine.GetComponent<GoalLine>().SetMaterial(map.GetComponent<MeshRenderer>().material);
    }

    /// <summary>
    /// The generated roads in the order they were built, each once.
    /// </summary>
    public SplineComputer GetNextMap()
    {
        return nextMaps.Dequeue();
    }

    /// <summary>
    /// The origin road is built for Player.RoadWidth; race and two-track runs widen or narrow it.
    /// </summary>
    public void ChangeOriginSize()
    {
        Vector3 scale = origin.transform.localScale;
        scale.x = MonoSingleton<GameLogic>.Instance.GetRoadWidth() / Player.RoadWidth;
        origin.transform.localScale = scale;
    }

    /// <summary>
    /// After a skin change the roads give back the pooled objects of the old skin.
    /// </summary>
    public void InitMaps()
    {
        foreach (var map in roads)
            map.ReleaseTemp();
    }

    public void ApplyRoadMaterial()
    {
        Map originMap = origin.GetComponent<Map>();
        if (originMap != null)
            originMap.UpdateMaterial();

        foreach (var map in roads)
        {
            map.UpdateMaterial();
            if (map.goalLine != null)
                SetGoalLineMaterial(map);
        }
    }

    /// <summary>
    /// Takes a minimap back from the HUD: hidden, and back under its road while that road lives.
    /// </summary>
    public void PushMinimap(GameObject minimap)
    {
        minimap.SetActive(false);

        foreach (var map in roads)
        {
            if (map.minimap.gameObject == minimap)
            {
                minimap.transform.SetParent(map.transform);
                break;
            }
        }
    }
}
