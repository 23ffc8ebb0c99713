using UnityEngine;
using Dreamteck.Splines;

/// <summary>
/// A race rival: a ball on its own follower along the race roads, steering itself. It takes no
/// input and touches neither the camera nor the HUD.
/// </summary>
public class AI : Player
{
    public float steerSpeed = 5f;

    float speedRate;

    // Index in RaceManager.raceRoads of the road ridden; -1 on the origin.
    int roadIndex = -1;

    /// <summary>
    /// Called by RaceManager right after Instantiate: same start as the ball, on its own lane,
    /// standing until SetRaceSpeed.
    /// </summary>
    public void Init(int skinId, float laneX, float speedRate)
    {
        this.speedRate = speedRate;

        spline = GetComponent<SplineFollower>();
        spline.computer = MonoSingleton<StageManager>.Instance.origin;
        spline.Restart(0.913);
        spline.followSpeed = 0f;
        spline.onEndReached += OnRoadEnd;

        IsLive = true;
        IsJumping = false;

        InitSkin(skinId);

        Vector3 pos = ball.transform.localPosition;
        pos.x = laneX;
        ball.transform.localPosition = pos;
    }

    /// <summary>
    /// Hides Player.Start: the rival has no camera, tail or HUD to set up; Init does the rest.
    /// </summary>
    public new void Start()
    {
    }

    public void SetRaceSpeed()
    {
        ClearSpeedUpSeq();
        spline.followSpeed = ballSpeed[0] * speedRate;
    }

    public void Stop()
    {
        ClearSpeedUpSeq();
        spline.followSpeed = 0f;
    }

    void OnRoadEnd()
    {
        var roads = MonoSingleton<RaceManager>.Instance.raceRoads;

        if (roadIndex + 1 < roads.Count)
        {
            roadIndex++;
            spline.computer = roads[roadIndex];
            spline.Restart();
        }
        else
        {
            // Past the finish line.
            Stop();
        }
    }

    void FixedUpdate()
    {
        if (!MonoSingleton<GameController>.Instance.IsPlaying())
            return;

        if (!IsLive)
            return;

        Steer();

        if (useRollBall)
            sphere.transform.Rotate(Vector3.left, -rollSpeed);

        DashCoolTime += Time.deltaTime;
    }

    /// <summary>
    /// Drifts toward the nearest guide ahead of its own colour on the road ridden.
    /// </summary>
    void Steer()
    {
        Map map = spline.computer.GetComponent<Map>();
        // The origin has no guides.
        if (map == null)
            return;

        bool found = false;
        float targetX = 0f;
        float targetZ = 0f;

        foreach (GameObject guide in map.aiGuides)
        {
            if (!guide.CompareTag(sphere.tag))
                continue;

            Vector3 local = transform.InverseTransformPoint(guide.transform.position);
            if (local.z <= 0f)
                continue;

            if (!found || local.z < targetZ)
            {
                found = true;
                targetX = local.x;
                targetZ = local.z;
            }
        }

        if (!found)
            return;

        float roadWidth = MonoSingleton<GameLogic>.Instance.GetRoadWidth();
        targetX = Mathf.Clamp(targetX, -roadWidth, roadWidth);

        Vector3 pos = ball.transform.localPosition;
        pos.x = Mathf.MoveTowards(pos.x, targetX, steerSpeed * Time.deltaTime);
        ball.transform.localPosition = pos;
    }

    /// <summary>
    /// A fallen rival just stops; the race goes on without it.
    /// </summary>
    public override void Dead(bool bShowPlayerSplash)
    {
        IsLive = false;
        Stop();
    }

    public override void SetRank(int rank)
    {
        Rank = rank;
    }

    public override float GetCurrentRaceProgress()
    {
        return roadIndex + (float) spline.result.percent;
    }
}
