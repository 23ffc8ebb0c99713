/*
 * Drives the player's ball along a Dreamteck spline. Horizontal drag moves it sideways within the
 * road width, and DOTween sequences run the jumps, dashes, death, revive and camera effects. The
 * forward speed lives in spline.followSpeed and the visual spin rate in rollSpeed; LevelUp,
 * SpeedUp, SetSpeed, PauseMove/ResumeMove and BreakMove all read and change them, so their effects
 * stack. The current colour is kept in sphere.tag ("Red", "Green" or "Yellow"), and every splash
 * and glow effect reads it to pick a material. InitSkin has to run before ChangeColor, Invincible
 * or the effect methods, because they use the ballskin and sphere_* objects it creates.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using DG.Tweening;
using UnityEngine;

public class Player : MonoBehaviour
{
    public GameObject ball;
    public GameObject sphere;
    public GameObject ballskin;
    Camera mainCamera;

    public GameObject tail;
    GameObject tailSkin;

    /// <summary>
    /// One-based level; Track is the same value minus one, so level 1 is track 0.
    /// </summary>
    public int Level { get { return level; } }
    public int Track { get { return level - 1; } }
    private int level = 1; // 1~5

    float prevTouchPos;
    bool bPressed;

    bool isPlayer;

    public bool IsJumping { get; set; }
    public bool IsLive { get; set; }
    public bool IsInvincible { get; set; }
    public bool UsedContinue { get; set; }

    public int ComboCount { get; set; }
    /// <summary>
    /// Score per ball is one more than the running combo: a combo of 3 gives 4.
    /// </summary>
    public int BallScore { get { return ComboCount + 1; } }

    /// <summary>
    /// Only ever grows here, by Time.deltaTime in each playing FixedUpdate step; nothing in this
    /// class resets it.
    /// </summary>
    public float DashCoolTime { get; set; }

    public float normalSpeed = 10f;
    public float dashSpeed = 10f;
    public float dashDuration = 1f;

    /// <summary>
    /// Per-level forward speeds. SetCurrentSpeed reads this by level - 1. SetNormalSpeed, SetSpeed
    /// and Jump use element 0 as the base speed, and Jump also uses the last element.
    /// </summary>
    public float[] ballSpeed = new float[] { 70f, 80f, 90f, 100f, 110f };
    public float rollSpeed = 2f;
    public float rollSpeedIncrement = 0.5f;

    // 공전사 움직임 여부
    public bool useRollBall = true;

    /// <summary>
    /// Every live dash from SpeedUp, oldest first; each dash's callback removes element 0 when it
    /// expires.
    /// </summary>
    List<Sequence> speedupSeqList = new List<Sequence>();

    SkinType skinType;
    /// <summary>
    /// Speed saved by PauseMove and put back by ResumeMove.
    /// </summary>
    float prevSpeed;
    /// <summary>
    /// Id of the skin last applied; ResumeMove looks it up again to restore useRollBall.
    /// </summary>
    int skinId;

    public int Rank { get; set; }

    #region SphereList
    /// <summary>
    /// Seconds of invincibility left. FixedUpdate counts it down only while the game is playing,
    /// the ball is active and the player is live, and the Invincible coroutine polls it, so the
    /// countdown halts whenever those checks fail.
    /// </summary>
    protected float invincibleDuration;

    public GameObject sphere_white;
    public GameObject shadow;

    public GameObject sphere_red;
    public GameObject sphere_green;
    public GameObject sphere_yellow;
    #endregion

    public Material red;
    public Material blue;
    public Material green;
    public Material yellow;
    public Material white;

    public Material fxGlowMaterialPurple;
    public Material fxGlowParticleMaterialPurple;

    [HideInInspector]
    public Material fxGlowMaterialRed;
    [HideInInspector]
    public Material fxGlowMaterialGreen;
    [HideInInspector]
    public Material fxGlowMaterialYellow;

    [HideInInspector]
    public Material fxGlowParticleMaterialRed;
    [HideInInspector]
    public Material fxGlowParticleMaterialGreen;
    [HideInInspector]
    public Material fxGlowParticleMaterialYellow;

    [HideInInspector]
    public Material fxSplashMaterialRed;
    [HideInInspector]
    public Material fxSplashMaterialGreen;
    [HideInInspector]
    public Material fxSplashMaterialYellow;

    public Material fxSplashMaterialPurple;

    [HideInInspector]
    public Color bgRed;
    [HideInInspector]
    public Color bgGreen;
    [HideInInspector]
    public Color bgYellow;

    [HideInInspector]
    public SplineFollower spline;

    public GameObject fxBallSplash;
    public GameObject fxPlayerGlow;
    public GameObject fxPlayerGlowParticle;
    public GameObject fxPlayerExplodeRing;
    public FxGainStar fxGainPoint;

    public GameObject fxWind;
    public GameObject fxSpark;
    public GameObject fxDash;

    public GameObject fxGameObjects;

    public AudioSource soundBall;
    public AudioSource soundJump;
    public AudioSource soundDash;

    static Player _instance = null;

    /// <summary>
    /// Found lazily the first time it is read, then cached; every later read returns that same
    /// object until it is destroyed.
    /// </summary>
    public static Player Instance
    {
        get
        {
            if( _instance == null )
            {
                _instance = FindObjectOfType(typeof(Player)) as Player;
            }

            return _instance;
        }

    }

    public const float RoadWidth = 1.8f;

    int awesomeCount = 0;
    float awesomeCountDelay = 0f;

    /// <summary>
    /// Parks the ball on the origin spline with followSpeed 0. Nothing moves until another method
    /// gives it a speed.
    /// </summary>
    public void Start()
    {
        dcUtil.Log("Player::Start");

        mainCamera = Camera.main;

        spline = GetComponent<SplineFollower>();

        var player = Instance;

        spline.followSpeed = 0f;
        IsLive = true;
        IsJumping = false;
        IsInvincible = false;
        UsedContinue = false;

        spline.computer = MonoSingleton<StageManager>.Instance.origin;
        // Restart takes a percent along the spline from 0 to 1, so the ball starts 91.3% of the
        // way along the origin spline.
        spline.Restart(0.913);

        InitSkin();
        InitTail();

        Camera.main.backgroundColor = bgRed;
        // ChangeColor changes the camera background only when this flag is set, and only Start
        // sets it.
        isPlayer = true;

        tail.SetActive(false);

        MonoSingleton<ObjectManager>.Instance.HideAll("FxPoint");

        // Runs one frame-independent 0.1 s later, once the pooled effects and the ball's tag are
        // in place.
        StartCoroutine(Preload());
    }

    /// <summary>
    /// Copies the current skin's materials, background colours and effect materials into this
    /// player. Then it rebuilds the visible ball under sphere. A Material skin gets one ball whose
    /// material ChangeColor rewrites. A Model skin gets three balls, one per colour; red is shown
    /// and the other two are hidden until ChangeColor swaps them. If there is no SkinManager, the
    /// method returns and keeps the previous skin.
    /// </summary>
    public void InitSkin()
    {
        if( MonoSingleton<SkinManager>.Instance == null )
            return;

        red = MonoSingleton<SkinManager>.Instance.curSkinInfo.mat1;
        green = MonoSingleton<SkinManager>.Instance.curSkinInfo.mat2;
        yellow = MonoSingleton<SkinManager>.Instance.curSkinInfo.mat3;

        bgRed = MonoSingleton<SkinManager>.Instance.curSkinInfo.bgColor1;
        bgGreen = MonoSingleton<SkinManager>.Instance.curSkinInfo.bgColor2;
        bgYellow = MonoSingleton<SkinManager>.Instance.curSkinInfo.bgColor3;

        fxGlowMaterialRed = MonoSingleton<SkinManager>.Instance.curSkinInfo.fxGlowMaterial1;
        fxGlowMaterialGreen = MonoSingleton<SkinManager>.Instance.curSkinInfo.fxGlowMaterial2;
        fxGlowMaterialYellow = MonoSingleton<SkinManager>.Instance.curSkinInfo.fxGlowMaterial3;

        fxGlowParticleMaterialRed = MonoSingleton<SkinManager>.Instance.curSkinInfo.fxGlowParticleMaterial1;
        fxGlowParticleMaterialGreen = MonoSingleton<SkinManager>.Instance.curSkinInfo.fxGlowParticleMaterial2;
        fxGlowParticleMaterialYellow = MonoSingleton<SkinManager>.Instance.curSkinInfo.fxGlowParticleMaterial3;

        fxSplashMaterialRed = MonoSingleton<SkinManager>.Instance.curSkinInfo.fxSplashMat1;
        fxSplashMaterialGreen = MonoSingleton<SkinManager>.Instance.curSkinInfo.fxSplashMat2;
        fxSplashMaterialYellow = MonoSingleton<SkinManager>.Instance.curSkinInfo.fxSplashMat3;

        useRollBall = MonoSingleton<SkinManager>.Instance.curSkinInfo.useRollSphere;

        skinType = MonoSingleton<SkinManager>.Instance.curSkinInfo.skinType;

        // The earlier skin's shown ball goes, whichever the type.
        if( ballskin != null )
        {
            Destroy(ballskin.gameObject);
        }
        if( skinType == SkinType.Material )
        {
            ballskin = Instantiate(MonoSingleton<SkinManager>.Instance.curSkinInfo.playerBall, sphere.transform);
        }
        else if( skinType == SkinType.Model )
        {
            sphere_red = Instantiate(MonoSingleton<SkinManager>.Instance.curSkinInfo.playerBall, sphere.transform);
            sphere_green = Instantiate(MonoSingleton<SkinManager>.Instance.curSkinInfo.playerBall_Green, sphere.transform);
            sphere_yellow = Instantiate(MonoSingleton<SkinManager>.Instance.curSkinInfo.playerBall_Yellow, sphere.transform);
            ballskin = sphere_red;

            sphere_green.SetActive(false);
            sphere_yellow.SetActive(false);
        }
        skinId = MonoSingleton<SkinManager>.Instance.skinId;
    }

    /// <summary>
    /// Swaps the tail's visual child for the current tail prefab. Without a TailManager it keeps
    /// the old one.
    /// </summary>
    public void InitTail()
    {
        if( MonoSingleton<TailManager>.Instance == null )
            return;

        if( tailSkin != null )
        {
            Destroy(tailSkin);
        }

        tailSkin = Instantiate(MonoSingleton<TailManager>.Instance.curInfo.tail, tail.transform);
    }

    /// <summary>
    /// Same rebuild as InitSkin(), but for an explicit skin id. An unknown id returns early and
    /// leaves the current skin and skinId untouched.
    /// </summary>
    public void InitSkin(int skinId)
    {
        if( MonoSingleton<SkinManager>.Instance == null )
            return;

        SkinInfo info = MonoSingleton<SkinManager>.Instance.GetSkinInfo(skinId);

        if( info == null )
            return;

        red = info.mat1;
        green = info.mat2;
        yellow = info.mat3;

        bgRed = info.bgColor1;
        bgGreen = info.bgColor2;
        bgYellow = info.bgColor3;

        fxGlowMaterialRed = info.fxGlowMaterial1;
        fxGlowMaterialGreen = info.fxGlowMaterial2;
        fxGlowMaterialYellow = info.fxGlowMaterial3;

        fxGlowParticleMaterialRed = info.fxGlowParticleMaterial1;
        fxGlowParticleMaterialGreen = info.fxGlowParticleMaterial2;
        fxGlowParticleMaterialYellow = info.fxGlowParticleMaterial3;

        fxSplashMaterialRed = info.fxSplashMat1;
        fxSplashMaterialGreen = info.fxSplashMat2;
        fxSplashMaterialYellow = info.fxSplashMat3;

        useRollBall = info.useRollSphere;

        skinType = info.skinType;

        if( ballskin != null )
        {
            Destroy(ballskin.gameObject);
        }
        if( skinType == SkinType.Material )
        {
            ballskin = Instantiate(info.playerBall, sphere.transform);
        }
        else if( skinType == SkinType.Model )
        {
            sphere_red = Instantiate(info.playerBall, sphere.transform);
            sphere_green = Instantiate(info.playerBall_Green, sphere.transform);
            sphere_yellow = Instantiate(info.playerBall_Yellow, sphere.transform);
            ballskin = sphere_red;

            sphere_green.SetActive(false);
            sphere_yellow.SetActive(false);
        }

        this.skinId = skinId;
    }

    /// <summary>
    /// Example with the default table: at level 1 the index is 1, so followSpeed becomes 80,
    /// rollSpeed goes from 2 to 2.5, and level becomes 2. At level 5 the index is 5, which equals
    /// the array length, so only level changes.
    /// </summary>
    public void LevelUp()
    {
        // 엔들레스에서 speedup
        if( GameLogic.gameMode == GameMode.ENDLESS )
        {
            // The speed is the one for the level being entered, as SetCurrentSpeed gives it. Past
            // the end of ballSpeed the speed and roll rate stop changing while level keeps
            // counting up.
            int index = level;
            if( index < ballSpeed.Length )
            {
                spline.followSpeed = ballSpeed[index];
                rollSpeed += rollSpeedIncrement;
            }
        }

        level++;
    }

    /// <summary>
    /// Runs once per physics step while the game is playing, the ball is active and the player is
    /// live. It steers the ball, moves the camera, spins the sphere, updates the score display and
    /// runs the success check.
    /// </summary>
    void FixedUpdate()
    {
        if( !MonoSingleton<GameController>.Instance.IsPlaying() )
            return;

        if( !ball.activeSelf )
            return;

        if( !IsLive )
        {
            return;
        }

        if( IsInvincible )
        {
            invincibleDuration -= Time.deltaTime;
        }

        Vector3 moveTo = Vector3.zero;

        // Pointer x as a fraction of the screen width, from 0 at the left edge to 1 at the right.
        float touchPos = Input.mousePosition.x / Screen.width;

        // GetMouseButtonDown is true only for the rendered frame of the press, and FixedUpdate can
        // skip that frame. The !bPressed branch below therefore catches a press whose Down frame
        // was missed, and anchors the drag there instead of jumping.
        if( Input.GetMouseButtonDown(0) )
        {
            prevTouchPos = touchPos;
            bPressed = true;
        }
        else if( Input.GetMouseButton(0) )
        {
            if( !bPressed )
            {
                prevTouchPos = touchPos;
                bPressed = true;
            }
            else
            {
                // Turns the fractional drag back into pixels and scales it by the step time and a
                // gain of 3.5. Example: a 100-pixel drag in one 0.02 s step gives 100 × 0.02 × 3.5
                // = 7 units before clamping.
                float diff = (touchPos - prevTouchPos) * Screen.width * Time.deltaTime;
                diff *= 3.5f;


                prevTouchPos = touchPos;

                float roadWidth = MonoSingleton<GameLogic>.Instance.GetRoadWidth();
                float pos = ball.transform.localPosition.x;
                // Clamps so the ball lands exactly on an edge rather than past it. With roadWidth
                // 1.8, x at 1.0 and a diff of 7, diff becomes 0.8 and the ball ends at 1.8.
                if( pos + diff < -roadWidth )
                {
                    diff = -roadWidth - pos;
                }
                else if( pos + diff > roadWidth )
                {
                    diff = roadWidth - pos;
                }

                ball.transform.Translate(diff, 0, 0, Space.Self);

            }
        }
        else if( Input.GetMouseButtonUp(0) )
        {
            bPressed = false;
        }
        else
        {
            bPressed = false;
        }

        awesomeCountDelay += Time.deltaTime;


        // 카메라의 움직임
        Vector3 pos2 = mainCamera.transform.localPosition;
        // The camera follows the ball's lateral position at half strength: a ball at x 1.8 puts
        // the camera at 0.9. Only x is set here, so the y and z tweens in FxZoomOutIn do not fight
        // with this line.
        pos2.x = ball.transform.localPosition.x / 2f;
        mainCamera.transform.localPosition = pos2;


        // 롤공전도 움직임
        if( useRollBall )
            sphere.transform.Rotate(Vector3.left, -rollSpeed);

        // 씬에 표시
        MonoSingleton<UI>.Instance.ingame.UpdatePoint((int) MonoSingleton<GameInfo>.Instance.Score);

        // dash 쿨타임
        DashCoolTime += Time.deltaTime;

        // 성공여부
        MonoSingleton<GameLogic>.Instance.CheckSuccess();

        // The minimap updates only in endless mode from level 2 on.
        if( GameLogic.gameMode == GameMode.ENDLESS && Track > 0 )
        {
            MonoSingleton<UI>.Instance.ingame.minimap.UpdateMiniMap();
        }
    }

    /// <summary>
    /// Starts the coroutine by name so that StopShowWind can stop it by the same name. The first
    /// wind effect appears after 6 s, then another every 6 s, and each one lasts 2 s.
    /// </summary>
    public void StartShowWind()
    {
        StartCoroutine("ShowWind");
    }

    public void StopShowWind()
    {
        StopCoroutine("ShowWind");
    }

    IEnumerator ShowWind()
    {
        while( true )
        {
            yield return new WaitForSeconds(6f);

            GameObject fx = Instantiate(fxWind);
            fx.transform.position = transform.position;
            fx.transform.rotation = transform.rotation;
            Destroy(fx, 2f);
        }
    }

    public void SetNormalSpeed()
    {
        spline.followSpeed = ballSpeed[0];
    }

    /// <summary>
    /// Picks the speed for the current level and clamps to the last entry: at level 7 the index 6
    /// becomes 4, which gives 110 with the default table.
    /// </summary>
    public void SetCurrentSpeed()
    {
        int index = level - 1;
        if( index >= ballSpeed.Length )
        {
            index = ballSpeed.Length - 1;
        }
        spline.followSpeed = ballSpeed[index];
    }

    /// <summary>
    /// Scales rollSpeed by the ratio of the new speed to the base speed. The factor applies to the
    /// current rollSpeed, so it compounds: with base 70 and rollSpeed 2, SetSpeed(140) gives 4, and
    /// a second SetSpeed(140) gives 8.
    /// </summary>
    public void SetSpeed(int speed)
    {
        float s = (speed / ballSpeed[0]) * rollSpeed;
        rollSpeed = s;

        spline.followSpeed = speed;
    }

    /// <summary>
    /// Adds a temporary dash on top of whatever speed is active. Each call stacks another dashSpeed
    /// and rollSpeedIncrement, and each is removed dashDuration seconds later by its own sequence.
    /// </summary>
    public void SpeedUp()
    {
        dcUtil.Log("SpeedUp");
        spline.followSpeed += dashSpeed;
        rollSpeed += rollSpeedIncrement;

        var seq = DOTween.Sequence();

        seq.AppendInterval(dashDuration);
        seq.AppendCallback(() =>
        {
            spline.followSpeed -= dashSpeed;
            rollSpeed -= rollSpeedIncrement;
            // Removes the oldest entry. It matches the expiring sequence only while every dash
            // uses the same dashDuration, so they finish in the order they were added.
            speedupSeqList.RemoveAt(0);
        });

        speedupSeqList.Add(seq);
    }

    /// <summary>
    /// Kill(false) stops the dashes without running their callbacks. The dashSpeed and
    /// rollSpeedIncrement they added stay in followSpeed and rollSpeed.
    /// </summary>
    public void ClearSpeedUpSeq()
    {
        foreach( var item in speedupSeqList )
        {
            item.Kill(false);
        }

        speedupSeqList.Clear();
    }
    /// <summary>
    /// The running hop from Jump. Jump and StageJump kill it before starting a new one, so hops
    /// never overlap.
    /// </summary>
    Sequence seqJump;
    /// <summary>
    /// Hops the ball up 1.5 units, then gives two small 0.5-unit bounces. IsJumping stays true
    /// until the last bounce ends. The shadow is hidden only while the ball rises.
    /// </summary>
    public void Jump()
    {
        if( seqJump != null )
        {
            seqJump.Kill(false);
            seqJump = null;
        }

        IsJumping = true;

        shadow.SetActive(false);

        float duration_up = 0.15f;
        float duration_down = 0.05f;

        // Faster movement shortens the hop. With the default table at followSpeed 90: (20 / 40) ×
        // 0.6 = 0.3, so the ratio is 0.7 and the rise takes 0.105 s. At 110 the ratio is 0.4.
        float ratio = 1.0f - (((spline.followSpeed - ballSpeed[0]) / (ballSpeed[ballSpeed.Length - 1] - ballSpeed[0])) * 0.6f);
        duration_up *= ratio;
        duration_down *= ratio;

        Vector3 pos = ball.transform.localPosition;
        pos.y = 0;

        seqJump = DOTween.Sequence()
            .Append(ball.transform.DOLocalMoveY(1.5f, duration_up).SetEase(Ease.Unset))
            .AppendCallback(()=> {
                shadow.SetActive(true);
            })
            .Append(ball.transform.DOLocalMoveY(0f, duration_up).SetEase(Ease.Unset))
            .Append(ball.transform.DOLocalMoveY(0.5f, duration_down).SetEase(Ease.Unset))
            .Append(ball.transform.DOLocalMoveY(0f, duration_down).SetEase(Ease.Unset))
            .Append(ball.transform.DOLocalMoveY(0.5f, duration_down).SetEase(Ease.Unset))
            .Append(ball.transform.DOLocalMoveY(0f, duration_down).SetEase(Ease.Unset))
            .AppendCallback(() => {
                IsJumping = false;
            });
    }

    /// <summary>
    /// Moves the whole player in a 1 s arc (height 50) to the first point of the current spline. It
    /// then restarts following from 0, refreshes the minimap, plays a ring effect and a short
    /// double bounce, and finally shows the track UI. The sequence is not stored in seqJump, so a
    /// later Jump cannot cancel it.
    /// </summary>
    public void StageJump()
    {
        if( seqJump != null )
        {
            seqJump.Kill(false);
            seqJump = null;
        }

        IsJumping = true;
        shadow.SetActive(false);

        float duration_up = 0.1f;

        dcUtil.PlaySound(Instance.soundJump);

        DOTween.Sequence()
            .Append(Instance.transform.DOJump(Instance.spline.computer.GetPoint(0, SplineComputer.Space.World).position, 50, 1, 1.0f, false).SetEase(Ease.InOutQuad))
            .AppendCallback(() => {
                // Restart has to follow the arc so that following resumes from the spline start
                // the arc landed on; autoFollow turns movement on again.
                Instance.spline.Restart(0.0);
                Instance.spline.autoFollow = true;

                shadow.SetActive(true);

                Map map = Instance.spline.computer.GetComponent<Map>();

                if( map )
                {
                    map.SetMiniMap();
                }

                var obj = Instantiate(fxPlayerExplodeRing, transform);
                obj.transform.localPosition = new Vector3(ball.transform.localPosition.x, 0.1f, 0f);
                obj.transform.localRotation = Quaternion.Euler(new Vector3(180, 0, 180));
                Destroy(obj, 2f);
            })
            .Append(Instance.ball.transform.DOLocalMoveY(2.0f, duration_up).SetEase(Ease.Unset))
            .Append(Instance.ball.transform.DOLocalMoveY(0f, duration_up).SetEase(Ease.Unset))
            .Append(Instance.ball.transform.DOLocalMoveY(1.5f, duration_up * 0.5f).SetEase(Ease.Unset))
            .Append(Instance.ball.transform.DOLocalMoveY(0f, duration_up * 0.5f).SetEase(Ease.Unset))
            .AppendCallback(() => {
                IsJumping = false;

                MonoSingleton<UI>.Instance.ingame.ShowTrack();
            })
            ;
    }

    /// <summary>
    /// Applies one of "Red", "Yellow" or "Green" to the ball. Any other name changes neither the
    /// skin nor the tag, but it is still passed to the minimap. A change to a different colour also
    /// resets the awesome streak used by ShowAwesome.
    /// </summary>
    public void ChangeColor(string colorName)
    {
        if( !sphere.CompareTag(colorName) )
        {
            awesomeCount = 0;
            awesomeCountDelay = 0f;
        }

        MonoSingleton<UI>.Instance.ingame.minimap.SetColor(colorName);

        if( skinType == SkinType.Material )
        {
            switch( colorName )
            {
                case "Red":
                    // Copies properties into the renderer's own material instance, so the skin
                    // prefab's shared material is not changed.
                    ballskin.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(red);
                    sphere.tag = colorName;

                    if( isPlayer )
                    {
                        Camera.main.backgroundColor = bgRed;
                    }

                    break;
                case "Yellow":
                    ballskin.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(yellow);
                    sphere.tag = colorName;

                    if( isPlayer )
                    {
                        Camera.main.backgroundColor = bgYellow;
                    }

                    break;
                case "Green":
                    ballskin.GetComponent<MeshRenderer>().material.CopyPropertiesFromMaterial(green);
                    sphere.tag = colorName;

                    if( isPlayer )
                    {
                        Camera.main.backgroundColor = bgGreen;
                    }

                    break;
            }
        }
        else if( skinType == SkinType.Model )
        {
            switch( colorName )
            {
                case "Red":
                    sphere_red.SetActive(true);
                    sphere_green.SetActive(false);
                    sphere_yellow.SetActive(false);
                    ballskin = sphere_red;
                    // Re-enables the renderer because the Invincible blink may have left the newly
                    // chosen model hidden.
                    ballskin.GetComponent<MeshRenderer>().enabled = true;
                    sphere.tag = colorName;

                    if( isPlayer )
                    {
                        Camera.main.backgroundColor = bgRed;
                    }

                    break;
                case "Yellow":
                    sphere_red.SetActive(false);
                    sphere_green.SetActive(false);
                    sphere_yellow.SetActive(true);
                    ballskin = sphere_yellow;
                    ballskin.GetComponent<MeshRenderer>().enabled = true;
                    sphere.tag = colorName;

                    if( isPlayer )
                    {
                        Camera.main.backgroundColor = bgYellow;
                    }

                    break;
                case "Green":
                    sphere_red.SetActive(false);
                    sphere_green.SetActive(true);
                    sphere_yellow.SetActive(false);
                    ballskin = sphere_green;
                    ballskin.GetComponent<MeshRenderer>().enabled = true;
                    sphere.tag = colorName;

                    if( isPlayer )
                    {
                        Camera.main.backgroundColor = bgGreen;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Raises the camera's GrayScale amount by duration / 0.1 every 0.1 s until it reaches 1. For
    /// example, duration 0.05 gives steps of 0.5, so it reaches 1 after two steps.
    /// </summary>
    IEnumerator SlowGrayScale(float duration)
    {
        float waitDuration = 0.1f;
        float amount = duration / waitDuration;
        GrayScale component = Camera.main.GetComponent<GrayScale>();
        while( component.ScaleAmount < 1f )
        {
            component.ScaleAmount += amount;
            yield return new WaitForSeconds(waitDuration);
        }
    }

    // 서클 죽음.
    public virtual void Dead(bool bShowPlayerSplash)
    {
        float dulationTime = 0.5f;

        spline.followSpeed = 0f;

        IsLive = false;

        tail.SetActive(false);
        // PauseAll affects only tweens that already exist, so the shake, move and sequence created
        // below still play. Revive's PlayAll resumes the paused ones, such as a pending dash.
        DOTween.PauseAll();

        // Hides the container that ShowGainWord parents its effects to.
        fxGameObjects.SetActive(false);

        // vibrate
        if( MonoSingleton<GameInfo>.Instance.UseVibrate )
            Handheld.Vibrate();
        // camera shake
        Camera.main.transform.DOShakePosition(dulationTime, 2f, 40, 90f, false, true);

        ball.transform.DOLocalMoveZ(-0.5f, dulationTime);

        DOTween.Sequence()
            .AppendInterval(dulationTime)
            .AppendCallback(()=> {
                if( bShowPlayerSplash )
                {
                    ShowPlayerSplash();

                    DOTween.Sequence()
                        .Append(ball.transform.DOScale(2.5f, 0.1f))
                        .AppendCallback(() => {
                            ball.gameObject.SetActive(false);
                        })
                        ;
                }
            })
            .AppendInterval(1.0f)
            .AppendCallback(() => {
                Camera.main.GetComponent<GrayScale>().ScaleAmount = 1f;
                MonoSingleton<GameController>.Instance.gamestateInGame.End();
            })
            ;
    }

    /// <summary>
    /// Undoes Dead: the ball is shown again at local origin with scale 1, the screen color is
    /// restored and paused tweens resume. It then marks the continue as used and grants 3 s of
    /// invincibility with the on-screen timer.
    /// </summary>
    public void Revive()
    {
        IsLive = true;

        tail.SetActive(true);

        Camera.main.GetComponent<GrayScale>().ScaleAmount = 0f;
        ball.gameObject.SetActive(true);
        ball.transform.localScale = Vector3.one;
        ball.transform.localPosition = Vector3.zero;

        fxGameObjects.SetActive(true);

        UsedContinue = true;
        DOTween.PlayAll();

        BecomeInvincible();
    }

    /// <summary>
    /// Each call starts its own coroutine, but they all share invincibleDuration, so a new call
    /// resets the remaining time for every running blink loop.
    /// </summary>
    public void BecomeInvincible(bool bShowTimer = true, float duration = 3f)
    {
        IsInvincible = true;
        StartCoroutine(Invincible(bShowTimer, duration));   
    }

    /// <summary>
    /// Blinks the ball on and off at 0.1 s intervals until FixedUpdate counts invincibleDuration
    /// down to 0. The timer shows the whole seconds rounded up: 2.3 s shows 3 and 0.4 s shows 1.
    /// The check comes right after the visible phase, so the loop always ends with the ball shown.
    /// </summary>
    IEnumerator Invincible(bool bShowTimer, float duration)
    {
        this.invincibleDuration = duration;

        while( true )
        {
            ballskin.GetComponent<MeshRenderer>().enabled = true;

            if( this.invincibleDuration <= 0 )
                break;

            yield return new WaitForSeconds(0.1f);

            if( bShowTimer )
                MonoSingleton<UI>.Instance.ingame.ShowReviveTimer((int)this.invincibleDuration + 1);

            ballskin.GetComponent<MeshRenderer>().enabled = false;

            yield return new WaitForSeconds(0.1f);
        }

        if( bShowTimer )
            MonoSingleton<UI>.Instance.ingame.HideReviveTimer();

        ballskin.GetComponent<MeshRenderer>().enabled = true;
        IsInvincible = false;
    }

    /// <summary>
    /// Takes one glow and one glow particle from the pool. It plays each one at a point 100 units
    /// behind the sphere on world z, tinted by the current colour, and pushes them back after 0.5 s
    /// and 1 s.
    /// </summary>
    IEnumerator Preload()
    {
        yield return new WaitForSeconds(0.1f);

        var fxBallGlow = MonoSingleton<ObjectManager>.Instance.GetObject("FxBallGlow");
        fxBallGlow.gameObject.SetActive(true);
        fxBallGlow.GetComponent<Animator>().Play("");
        DOTween.Sequence()
            .AppendInterval(0.5f)
            .AppendCallback(() => {
                MonoSingleton<ObjectManager>.Instance.PushObject("FxBallGlow", fxBallGlow);
            })
            ;

        fxBallGlow.transform.SetParent(ball.transform);
        fxBallGlow.transform.position = sphere.transform.position + new Vector3(0f, 0f, -100f);
        fxBallGlow.transform.localRotation = Quaternion.Euler(90f, 0f, 180f);


        switch( sphere.tag )
        {
            case "Red":
                fxBallGlow.GetComponent<MeshRenderer>().material = fxGlowMaterialRed;
                break;
            case "Green":
                fxBallGlow.GetComponent<MeshRenderer>().material = fxGlowMaterialGreen;
                break;
            case "Yellow":
                fxBallGlow.GetComponent<MeshRenderer>().material = fxGlowMaterialYellow;
                break;
        }

        var fxGlowParticle = MonoSingleton<ObjectManager>.Instance.GetObject("FxGlowParticle");
        fxGlowParticle.gameObject.SetActive(true);
        fxGlowParticle.GetComponent<ParticleSystem>().Play();
        DOTween.Sequence()
            .AppendInterval(1.0f)
            .AppendCallback(() => {
                MonoSingleton<ObjectManager>.Instance.PushObject("FxGlowParticle", fxGlowParticle);
            })
            ;

        fxGlowParticle.transform.SetParent(ball.transform); 
        fxGlowParticle.transform.position = sphere.transform.position + new Vector3(0f, 0f, -100f);
        fxGlowParticle.transform.localScale = Vector3.one;
        fxGlowParticle.transform.localRotation = Quaternion.Euler(-102.397f, 0f, 0f);
    }

    /// <summary>
    /// Spawns a ring, and a colour-tinted splash one unit above the ball; both are destroyed after
    /// 2 s. It uses instantiation rather than the pool, so it still works when called from Dead.
    /// </summary>
    public void ShowPlayerSplash()
    {
        var obj = Instantiate(fxPlayerExplodeRing, transform);
        obj.transform.localPosition = ball.transform.localPosition;
        Destroy(obj, 2f);

        var obj1 = Instantiate(fxBallSplash, transform);
        obj1.transform.localPosition = ball.transform.localPosition + Vector3.up;

        Destroy(obj1, 2f);

        switch( sphere.tag )
        {
            case "Red":
                obj1.GetComponent<Renderer>().material.CopyPropertiesFromMaterial(fxSplashMaterialRed);
                break;
            case "Green":
                obj1.GetComponent<Renderer>().material.CopyPropertiesFromMaterial(fxSplashMaterialGreen);
                break;
            case "Yellow":
                obj1.GetComponent<Renderer>().material.CopyPropertiesFromMaterial(fxSplashMaterialYellow);
                break;
        }
    }

    /// <summary>
    /// Plays a pooled splash just above and ahead of the given object and returns it to the pool
    /// after 1 s. The tint follows the player's current colour, not the object's.
    /// </summary>
    public void ShowBallSplash(GameObject obj)
    {
        var fx_Splash = MonoSingleton<ObjectManager>.Instance.GetObject("FxSplash");
        fx_Splash.gameObject.SetActive(true);
        fx_Splash.GetComponent<ParticleSystem>().Play();
        DOTween.Sequence()
            .AppendInterval(1.0f)
            .AppendCallback(() => {
                MonoSingleton<ObjectManager>.Instance.PushObject("FxSplash", fx_Splash);
            })
            ;

        fx_Splash.transform.position = obj.transform.position + new Vector3(0f, 1.2f, 0.5f);
        fx_Splash.transform.rotation = obj.transform.rotation;
        fx_Splash.transform.localScale = Vector3.one;

        switch( sphere.tag )
        {
            case "Red":
                fx_Splash.GetComponent<Renderer>().material.CopyPropertiesFromMaterial(fxSplashMaterialRed);
                break;
            case "Green":
                fx_Splash.GetComponent<Renderer>().material.CopyPropertiesFromMaterial(fxSplashMaterialGreen);
                break;
            case "Yellow":
                fx_Splash.GetComponent<Renderer>().material.CopyPropertiesFromMaterial(fxSplashMaterialYellow);
                break;
        }
    }

    /// <summary>
    /// Plays the pooled glow and glow particle at the sphere, tinted by the current colour. It also
    /// pulses the ball's scale to 1.5 and back, and flashes the white overlay sphere, each step
    /// taking 0.1 s.
    /// </summary>
    public void ShowGainBallFx()
    {
        var fxBallGlow = MonoSingleton<ObjectManager>.Instance.GetObject("FxBallGlow");
        fxBallGlow.gameObject.SetActive(true);
        fxBallGlow.GetComponent<Animator>().Play("");

        DOTween.Sequence()
            .AppendInterval(0.5f)
            .AppendCallback(() => {
                MonoSingleton<ObjectManager>.Instance.PushObject("FxBallGlow", fxBallGlow);
            })
            ;

        fxBallGlow.transform.SetParent(ball.transform); 
        fxBallGlow.transform.position = sphere.transform.position;
        fxBallGlow.transform.localRotation = Quaternion.Euler(90f, 0f, 180f);

        switch( sphere.tag )
        {
            case "Red":
                fxBallGlow.GetComponent<MeshRenderer>().material = fxGlowMaterialRed;
                break;
            case "Green":
                fxBallGlow.GetComponent<MeshRenderer>().material = fxGlowMaterialGreen;
                break;
            case "Yellow":
                fxBallGlow.GetComponent<MeshRenderer>().material = fxGlowMaterialYellow;
                break;
        }

        var fxGlowParticle = MonoSingleton<ObjectManager>.Instance.GetObject("FxGlowParticle");
        fxGlowParticle.gameObject.SetActive(true);
        fxGlowParticle.GetComponent<ParticleSystem>().Play();

        DOTween.Sequence()
            .AppendInterval(1.0f)
            .AppendCallback(() => {
                MonoSingleton<ObjectManager>.Instance.PushObject("FxGlowParticle", fxGlowParticle);
            })
            ;

        fxGlowParticle.transform.SetParent(ball.transform); 
        fxGlowParticle.transform.position = sphere.transform.position;
        fxGlowParticle.transform.localScale = Vector3.one;
        fxGlowParticle.transform.localRotation = Quaternion.Euler(-102.397f, 0f, 0f);

        switch( sphere.tag )
        {
            case "Red":
                fxGlowParticle.GetComponent<Renderer>().material = fxGlowParticleMaterialRed;
                break;
            case "Green":
                fxGlowParticle.GetComponent<Renderer>().material = fxGlowParticleMaterialGreen;
                break;
            case "Yellow":
                fxGlowParticle.GetComponent<Renderer>().material = fxGlowParticleMaterialYellow;
                break;
        }

        DOTween.Sequence()
            .Append(ball.transform.DOScale(1.5f, 0.1f))
            .Append(ball.transform.DOScale(1.0f, 0.1f))
            ;

        DOTween.Sequence()
            .Append(sphere_white.GetComponent<MeshRenderer>().material.DOFade(1.0f, 0.1f))
            .Append(sphere_white.GetComponent<MeshRenderer>().material.DOFade(0.0f, 0.1f))
            ;
    }

    /// <summary>
    /// Same pulse and flash as ShowGainBallFx, but with purple instantiated effects that are
    /// destroyed after 0.5 s and 1 s.
    /// </summary>
    public void ShowSpeedUpFx()
    {
        var obj1 = Instantiate(fxPlayerGlow, ball.transform);
        obj1.transform.position = sphere.transform.position;
        obj1.GetComponent<MeshRenderer>().material = fxGlowMaterialPurple;
        Destroy(obj1, 0.5f);

        var obj2 = Instantiate(fxPlayerGlowParticle, ball.transform);
        obj2.transform.position = sphere.transform.position;
        obj2.GetComponent<Renderer>().material = fxGlowParticleMaterialPurple;
        Destroy(obj2, 1f);

        DOTween.Sequence()
            .Append(ball.transform.DOScale(1.5f, 0.1f))
            .Append(ball.transform.DOScale(1.0f, 0.1f))
            ;

        DOTween.Sequence()
            .Append(sphere_white.GetComponent<MeshRenderer>().material.DOFade(1.0f, 0.1f))
            .Append(sphere_white.GetComponent<MeshRenderer>().material.DOFade(0.0f, 0.1f))
            ;

        // The "Speed Up!" text appears only when the SpeedManager's current entry has key 1.
        if( MonoSingleton<SpeedManager>.Instance.curInfo != null && MonoSingleton<SpeedManager>.Instance.curInfo.key == 1 )
        {
            var fx = Instantiate(fxGainPoint);
            fx.ShowPerfect("Speed Up!", sphere.transform.position, null);
            fx.textPoint.fontSize = 40;
        }
    }

    public void ShowGainPoint(int point, GameObject obj)
    {
        var fx = Instantiate(fxGainPoint);
        fx.GetComponent<FxGainStar>().Show(point, sphere.transform.position);
    }

    /// <summary>
    /// Parented to fxGameObjects, so the word effect disappears when Dead hides that container.
    /// </summary>
    public void ShowGainWord(string character, int index, Action callback)
    {
        var fx = Instantiate(fxGainPoint, fxGameObjects.transform);
        fx.GetComponent<FxGainStar>().ShowGainWord(character, sphere.transform.position, index, callback);
    }

    public void SetSpline(SplineComputer computer)
    {
        spline.AddComputer(computer);
    }

    /// <summary>
    /// Counts calls that come within 1 s of the previous one; a longer gap resets the count to 0.
    /// Calls 0.5 s apart after a pause count 0, 1, 2, 3, 4, so the fifth call in a chain shows the
    /// message and starts over. The gap timer grows only in playing FixedUpdate steps.
    /// </summary>
    public void ShowAwesome()
    {
        if( awesomeCountDelay > 1f )
        {
            awesomeCount = 0;
        }
        else
        {
            awesomeCount++;
        }
        awesomeCountDelay = 0;

        if( awesomeCount >= 4 )
        {
            MonoSingleton<UI>.Instance.ingame.ShowAwesome();
            awesomeCount = 0;
            awesomeCountDelay = 0f;
        }
    }

    public void ShowChallengeCompleteFx()
    {
        var fx = Instantiate(fxGainPoint);
        fx.ShowPerfect("GREAT", sphere.transform.position, null);
    }

    public void IncreaseCombo()
    {
        ComboCount++;
        MonoSingleton<UI>.Instance.ingame.ShowPerfect(ComboCount, sphere.transform.position);
    }

    /// <summary>
    /// Returns true only when there was a combo to break, so callers can tell a broken streak from
    /// no streak.
    /// </summary>
    public bool CancelCombo()
    {
        if( ComboCount > 0 )
        {
            ComboCount = 0;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Static, so every Player shares these camera tweens. FxZoomOutIn kills any running ones
    /// before starting fresh, so repeated calls restart the effect instead of stacking it.
    /// </summary>
    static Sequence seqFov;
    static Sequence seqMoveY;
    static Sequence seqMoveZ;

    static TweenCallback gt;

    /// <summary>
    /// Spawns a wind effect and pulls the camera wide and close (FOV 90, y 2.5, z -9) over 0.2 s.
    /// It then eases back to FOV 60, y 3.21 and z -11 over 3 s.
    /// </summary>
    public void FxZoomOutIn()
    {
        if( seqFov != null )
        {
            seqFov.Kill(false);
            seqFov = null;
        }

        if( seqMoveY != null )
        {
            seqMoveY.Kill(false);
            seqMoveY = null;
        }

        if( seqMoveZ != null )
        {
            seqMoveZ.Kill(false);
            seqMoveZ = null;
        }

        GameObject obj = Instantiate(fxWind);
        obj.transform.position = transform.position;
        obj.transform.rotation = transform.rotation;
        Destroy(obj, 2f);

        float duration = 3.0f;

        seqFov = DOTween.Sequence()
            .Append(Camera.main.DOFieldOfView(90f, 0.2f))
            .Append(Camera.main.DOFieldOfView(60f, duration))
            ;

        seqMoveY = DOTween.Sequence()
            .Append(Camera.main.transform.DOLocalMoveY(2.5f, 0.2f))
            .Append(Camera.main.transform.DOLocalMoveY(3.21f, duration))
            ;

        seqMoveZ = DOTween.Sequence()
            .Append(Camera.main.transform.DOLocalMoveZ(-9f, 0.2f))
            .Append(Camera.main.transform.DOLocalMoveZ(-11f, duration))
            ;
    }

    /// <summary>
    /// Progress as Track - 1 plus the fraction of the current spline: at level 3 and 40% along, it
    /// returns 2 - 1 + 0.4 = 1.4.
    /// </summary>
    public virtual float GetCurrentRaceProgress()
    {
        return Track - 1 + (float) spline.result.percent;
    }

    #region Race

    /// <summary>
    /// Stores the rank and also writes it into the score, so the score display updated in
    /// FixedUpdate shows the rank. The race label gets the rank's suffix text from the race config.
    /// </summary>
    public virtual void SetRank( int rank )
    {
        Rank = rank;

        // score -> 등수
        MonoSingleton<GameInfo>.Instance.Score = rank;

        MonoSingleton<UI>.Instance.ingame.raceTh.text = MonoSingleton<RaceManager>.Instance.curInfo.GetThString(rank);
    }

    #endregion

    #region Speedup
    /// <summary>
    /// Stops movement and spinning while keeping the speed for ResumeMove. A second call before
    /// ResumeMove saves 0 over the stored speed.
    /// </summary>
    public void PauseMove()
    {
        prevSpeed = spline.followSpeed;
        spline.followSpeed = 0f;
        useRollBall = false;
    }

    /// <summary>
    /// Restores the saved speed and takes the spin flag from the skin again. rollSpeed itself is
    /// not changed here.
    /// </summary>
    public void ResumeMove()
    {
        spline.followSpeed = prevSpeed;

        var info = MonoSingleton<SkinManager>.Instance.GetSkinInfo(skinId);
        if( info != null )
        {
            useRollBall = info.useRollSphere;
        }
    }

    public void BreakMove(Action callback = null)
    {
        dcUtil.Log("BreakMove");

        StartCoroutine(RoutineBreakMove(callback));
    }

    /// <summary>
    /// Slows the ball in ten equal steps of one tenth of the starting speed, one every 0.1 s, so
    /// about 1 s in all: from 90 it drops by 9 per step. It then forces speed and spin to exactly 0
    /// to absorb float leftovers, and calls the callback. If the speed is already 0, it goes
    /// straight to that reset.
    /// </summary>
    IEnumerator RoutineBreakMove(Action callback)
    {
        float amount = spline.followSpeed / 10f;
        float rollAmount = rollSpeed / 10f;
        while( spline.followSpeed > 0f )
        {
            spline.followSpeed -= amount;
            rollSpeed -= rollAmount;
            yield return new WaitForSeconds(0.1f);
        }

        spline.followSpeed = 0f;
        rollSpeed = 0f;
        useRollBall = false;

        if( callback != null )
        {
            callback();
        }
    }

    #endregion

    public enum ScoreType
    {
        BALL,
        REDBALL,
        JUMP,
        GOALLINE,
        RANK,
        WORD,
    }

    [HideInInspector]
    public ScoreType scoreType = ScoreType.BALL;

}
