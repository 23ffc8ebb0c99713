/*
 * Builds the game's two scenes in code and registers each builder with the engine under its scene
 * name. BuildReady makes the loading controller and the skin, road, tail and object-pool managers
 * with their prefab lists. BuildMain makes the game's managers, the stage, the player with its
 * camera, the race AI prefab, the controller holding the three game states, and the UI. Each
 * builder sets the meaningful fields by hand and then calls Fill. Fill only fills fields that are
 * still empty, so values set before it are kept and only the rest become blank placeholders.
 */
using System;
using System.Linq;
using Dreamteck.Splines;
using UnityEngine;
using UnityEngine.EventSystems;
using static Build;

/// <summary>
/// The two scenes as the game's code implies them, built in code with blank placeholder art and
/// registered with the engine under their names: "Ready" loads "Main".
/// </summary>
public static partial class Scenes
{
    /// <summary>
    /// Tag names by colour index, in the order red, green, yellow. Index i matches key i + 1 in the
    /// "ball", "jumpbox" and "mat" names, so index 0 is "ball1" and "Red".
    /// </summary>
    static readonly string[] Colours = { "Red", "Green", "Yellow" };

    public static void Register()
    {
        // Passes the builder methods themselves, not their results, so no scene object is made
        // here.
        EngineHost.RegisterScene("Ready", BuildReady);
        EngineHost.RegisterScene("Main", BuildMain);
    }

    /// <summary>The loading scene and the managers that keep themselves across loads.</summary>
    static void BuildReady()
    {
        // The fade object starts hidden, with its "Loading..." label already in place for when it
        // is shown.
        ReadyController ready = Node("ReadyController", null, typeof(ReadyController)).GetComponent<ReadyController>();
        ready.fade = Ui("fade", ready.transform);
        Label(ready.fade.transform, "Loading...");
        ready.fade.SetActive(false);

        SkinManager skins = Node("SkinManager", null, typeof(SkinManager)).GetComponent<SkinManager>();
        // Makes 30 skins. Range passes each number 1..30 to MakeSkin as s.
        skins.skinList = Enumerable.Range(1, 30).Select(MakeSkin).ToArray();
        skins.sprHidden = new Sprite("hidden");

        RoadManager roads = Node("RoadManager", null, typeof(RoadManager)).GetComponent<RoadManager>();
        roads.roadList = Enumerable.Range(1, 15).Select(i =>
        {
            RoadInfo info = Prefab("Road" + i, typeof(RoadInfo)).GetComponent<RoadInfo>();
            // Road i's own material, which the roads take when it is chosen.
            info.road1 = Mat("road" + i, Color.white);
            Fill(info);
            return info;
        }).ToArray();

        TailManager tails = Node("TailManager", null, typeof(TailManager)).GetComponent<TailManager>();
        tails.tailList = Enumerable.Range(1, 6).Select(i =>
        {
            // Each tail info points at a separate prefab with its own material: "Tail3" holds
            // "tail3".
            TailInfo info = Prefab("Tail" + i, typeof(TailInfo)).GetComponent<TailInfo>();
            info.tail = Shape(Prefab("tail" + i), Color.white);
            Fill(info);
            return info;
        }).ToArray();

        // The pool's effect prefabs get blank art. WordObject and WordLR are built in this order
        // because WordLR's wordPrefab refers to the finished WordObject.
        ObjectManager pool = Node("ObjectManager", null, typeof(ObjectManager)).GetComponent<ObjectManager>();
        pool.FxBallGlow = Shape(Prefab("FxBallGlow", typeof(Animator)), Color.white);
        pool.FxGlowParticle = Shape(Prefab("FxGlowParticle", typeof(ParticleSystem)), Color.white);
        pool.FxSplash = Shape(Prefab("FxSplash", typeof(ParticleSystem)), Color.white);
        pool.FxPoint = Prefab("FxPoint");
        pool.WordObject = Prefab("WordObject", typeof(WordObject));
        pool.WordObject.tag = "WordObject";
        Trigger(pool.WordObject, 1f, 1f, 3f);
        pool.WordObject.GetComponent<WordObject>().text = Label(pool.WordObject.transform, "", "text");
        pool.WordLR = Prefab("WordLR", typeof(WordLR));
        pool.WordLR.tag = "WordLR";
        pool.WordLR.GetComponent<WordLR>().wordPrefab = pool.WordObject.GetComponent<WordObject>();
    }

    /// <summary>Skin s: three colour materials of its own shade, balls, platforms and the player's ball.</summary>
    static SkinInfo MakeSkin(int s)
    {
        SkinInfo info = Prefab("Skin" + s, typeof(SkinInfo)).GetComponent<SkinInfo>();
        // Shades step down linearly across the skins: s = 1 gives 1.0 and s = 30 gives 1 - 29/60,
        // about 0.52.
        float shade = 1f - (s - 1) / 60f;
        Color[] colours = { new Color(shade, 0.1f, 0.1f), new Color(0.1f, shade, 0.1f), new Color(shade, shade, 0.1f) };
        // Materials are named by colour and skin, such as "Red7", and their index matches Colours.
        Material[] mats = colours.Select((c, i) => Mat(Colours[i] + s, c)).ToArray();
        GameObject[] balls = mats.Select((m, i) => BallPrefab("ball" + (i + 1), Colours[i], m)).ToArray();
        // Each player-ball model gets a new material of the same colour from Shape; it does not
        // share the skin's material.
        GameObject[] ballModels = mats.Select(m => Shape(Prefab("playerBall"), m.color)).ToArray();

        info.mat1 = mats[0];
        info.mat2 = mats[1];
        info.mat3 = mats[2];
        info.ball1 = balls[0];
        info.ball2 = balls[1];
        info.ball3 = balls[2];
        info.combo1 = BallPrefab("combo1", "Red", mats[0]);
        info.combo2 = BallPrefab("combo2", "Green", mats[1]);
        info.combo3 = BallPrefab("combo3", "Yellow", mats[2]);
        info.jumpbox1 = PlatformPrefab("jumpbox1", "Red", mats[0]);
        info.jumpbox2 = PlatformPrefab("jumpbox2", "Green", mats[1]);
        info.jumpbox3 = PlatformPrefab("jumpbox3", "Yellow", mats[2]);
        // The single-ball and combo left-right prefabs are both built from the plain colour balls
        // of this skin.
        info.ballLR = BallLRPrefab("ballLR", balls);
        info.comboLR = BallLRPrefab("comboLR", balls);
        // Every fifth skin (5, 10, 15, 20, 25, 30) is a model skin; the other 24 are material
        // skins.
        info.skinType = s % 5 == 0 ? SkinType.Model : SkinType.Material;
        info.playerBall = ballModels[0];
        info.playerBall_Green = ballModels[1];
        info.playerBall_Yellow = ballModels[2];
        // Unity multiplies all four channels, alpha included. Skin 1's red, for example, becomes
        // (0.5, 0.05, 0.05, 0.5).
        info.bgColor1 = colours[0] * 0.5f;
        info.bgColor2 = colours[1] * 0.5f;
        info.bgColor3 = colours[2] * 0.5f;
        // Skins 25 through 30, six of them, are marked hidden.
        info.isHiddenSkin = s >= 25;
        Fill(info);
        return info;
    }

    /// <summary>A colour ball with its wider miss zone: passing it by close enough without taking it is a miss.</summary>
    static GameObject BallPrefab(string name, string tag, Material mat)
    {
        GameObject ball = Pickup<Ball>(name, tag, mat, 0.8f, 3f);
        // The miss zone is 2.6 wide against the ball's 0.8, so it reaches 0.9 past each side of
        // the ball.
        Trigger(Node("MissChecker", ball.transform, typeof(MissChecker)), 2.6f, 1f, 3f);
        return ball;
    }

    static GameObject PlatformPrefab(string name, string tag, Material mat)
    {
        return Pickup<Platform>(name, tag, mat, 1f, 2f);
    }

    /// <summary>A coloured object of the road that the ball runs into.</summary>
    static GameObject Pickup<T>(string name, string tag, Material mat, float width, float length) where T : Component
    {
        GameObject go = Prefab(name, typeof(T));
        go.tag = tag;
        go.AddComponent<MeshRenderer>().sharedMaterial = mat;
        Trigger(go, width, 1f, length);
        return go;
    }

    static GameObject BallLRPrefab(string name, GameObject[] balls)
    {
        GameObject go = Prefab(name, typeof(BallLR));
        BallLR lr = go.GetComponent<BallLR>();
        lr.ballRed = balls[0];
        lr.ballGreen = balls[1];
        lr.ballYellow = balls[2];
        return go;
    }

    /// <summary>The game scene.</summary>
    static void BuildMain()
    {
        // These managers are created before BuildUI, which reads GameLogic.Instance and
        // RaceManager.Instance when it wires buttons.
        Node("GameInfo", null, typeof(GameInfo));
        Node("GameLogic", null, typeof(GameLogic));
        Node("ClassicManager", null, typeof(ClassicManager));
        Node("SpeedManager", null, typeof(SpeedManager));
        Node("WordManager", null, typeof(WordManager));
        Node("TwoTrackManager", null, typeof(TwoTrackManager));
        RaceManager race = Node("RaceManager", null, typeof(RaceManager)).GetComponent<RaceManager>();
        BuildStage();

        // A single gain-star prefab is shared by the player, the AI prefab and the in-game
        // "perfect" effect.
        FxGainStar gainStar = Prefab("FxGainStar", typeof(RectTransform), typeof(FxGainStar)).GetComponent<FxGainStar>();
        gainStar.textPoint = Label(gainStar.transform, "", "textPoint");
        GameObject player = MakePlayer<Player>(Node("Player", null), gainStar).gameObject;
        // The camera is a child of the player, 3.21 up and 11 back, so it moves with the player.
        GameObject camera = Node("Main Camera", player.transform, typeof(Camera), typeof(GrayScale));
        camera.tag = "MainCamera";
        camera.transform.localPosition = new Vector3(0f, 3.21f, -11f);
        // The AI is built the same way as the player, but on a prefab outside the scene for the
        // race manager to copy.
        race.aiPrefab = MakePlayer<AI>(Prefab("AI"), gainStar);

        // All three game states sit on one object; BuildUI fetches each of them as a click target.
        GameObject controller = Node("GameController", null, typeof(GameController), typeof(GameStateReady), typeof(GameStateInGame), typeof(GameStateEnd));
        BuildUI(gainStar, controller);
        Node("EventSystem", null, typeof(EventSystem));
        Node("IAPPurchase", null, typeof(IAPPurchase));
    }

    /// <summary>
    /// The player's ball on its follower: the ball, the sphere "PlayerSphere" that touches things (with a
    /// body, as the engine needs for trigger overlaps), its white flash, shadow, tail, effects and sounds.
    /// </summary>
    static T MakePlayer<T>(GameObject root, FxGainStar gainStar) where T : Player
    {
        // The follower is added before the player component, so it is already on the object when T
        // is added.
        root.AddComponent<SplineFollower>();
        T player = root.AddComponent<T>();
        player.ball = Node("ball", root.transform);
        player.sphere = Node("PlayerSphere", player.ball.transform, typeof(Rigidbody));
        // The touching sphere starts tagged "Red", the first colour.
        player.sphere.tag = "Red";
        player.sphere.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        Trigger(player.sphere, 0.8f, 1f, 2f);
        // The white flash gets a fully transparent material.
        player.sphere_white = Shape(Node("sphere_white", player.sphere.transform), Color.clear);
        player.shadow = Node("shadow", player.ball.transform);
        player.tail = Node("tail", player.ball.transform);
        player.fxGameObjects = Node("fxGameObjects", root.transform);
        player.fxGainPoint = gainStar;
        player.fxBallSplash = Shape(Prefab("fxBallSplash"), Color.white);
        player.fxPlayerGlow = Shape(Prefab("fxPlayerGlow"), Color.white);
        player.fxPlayerGlowParticle = Shape(Prefab("fxPlayerGlowParticle"), Color.white);
        // Runs after the hand-set fields, so only the player's remaining empty fields get
        // placeholders.
        Fill(player);
        return player;
    }
}
