// The game's scene, built in code as Unity would load it: every object, name, tag and field that the
// scripts read, wired as they expect, with blank placeholders for art and sound.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the built managers and UI roots, and the registry of clickable buttons that Commands reads
/// by id.
/// </summary>
public class Scene
{
    public GameManager game;
    public UIManager ui;
    public PlayerManager player;
    public LevelManager level;
    public CameraManager cameraManager;
    public ShopManager shop;
    public AudioManager audio;
    public TutorialManager tutorial;
    public Transform canvas;
    public Transform achievements;
    public ShopButton shopButtonPrefab;

    /// <summary>Each button's object (clickable while active) and what its click calls.</summary>
    public readonly Dictionary<string, (GameObject button, Action click)> buttons = new Dictionary<string, (GameObject, Action)>();

    /// <summary>
    /// One unit above the start block, which sits at the origin.
    /// </summary>
    static readonly Vector3 PlayerStart = new Vector3(0, 1, 0);
    /// <summary>
    /// One unit above the first tutorial block at (-2, 0, -2).
    /// </summary>
    static readonly Vector3 TutorialStart = new Vector3(-2, 1, -2);
    /// <summary>
    /// Far from the course at the origin. The player's and the camera's void positions both derive
    /// from it.
    /// </summary>
    static readonly Vector3 VoidStart = new Vector3(100, 0, 100);
    /// <summary>
    /// White with zero alpha. Show skips any Text whose alpha is 0.01 or less, so labels given this
    /// colour stay out of the printout until something fades them in.
    /// </summary>
    static readonly Color Clear = new Color(1, 1, 1, 0);

    /// <summary>
    /// Shared instances made once in Make. Block, Obstacle and the level's renderers all reuse
    /// them, so they must exist before MakeLevel runs.
    /// </summary>
    Material greenMaterial, solidMaterial, stompMaterial, gradientMaterial;

    /// <summary>
    /// Make runs entirely between Engine.BeginLoad and Engine.EndLoad, and the finished scene is
    /// returned to Main.
    /// </summary>
    public static Scene Build()
    {
        var scene = new Scene();
        Engine.BeginLoad();
        scene.Make();
        Engine.EndLoad();
        return scene;
    }

    // Helpers -------------------------------------------------------------------------------------

    static GameObject Obj(string name, Transform parent, Vector3 localPosition, params Type[] types)
    {
        // SetParent with worldPositionStays false keeps localPosition relative to the parent. With
        // no parent, localPosition is the world position.
        var go = new GameObject(name, types);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    static GameObject UI(string name, Transform parent, params Type[] types)
    {
        // RectTransform goes first in the list, so every UI object can be cast to RectTransform
        // later.
        var all = new List<Type> { typeof(RectTransform) };
        all.AddRange(types);
        return Obj(name, parent, Vector3.zero, all.ToArray());
    }

    static Text Label(string name, Transform parent, string text, bool visible = true)
    {
        // Every label uses font size 48. An invisible label keeps its text but uses the Clear
        // colour.
        Text t = UI(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        t.fontSize = 48;
        if (!visible) t.color = Clear;
        return t;
    }

    static Texture2D Tex(string name) => new Texture2D(1, 1) { name = name };
    static Sprite Spr(string name) => Sprite.Create(Tex(name), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
    /// <summary>
    /// The shader is looked up by the same name as the material, and the material's texture carries
    /// that name too.
    /// </summary>
    static Material Mat(string name) { var m = new Material(Shader.Find(name)); m.mainTexture = Tex(name); return m; }
    /// <summary>
    /// 22050 samples at 44100 Hz in one channel gives each clip half a second of audio.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 22050, 1, 44100, false);
    static ParticleSystem Particles(string name, Transform parent) => Obj(name, parent, Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();

    static BoxCollider Box(GameObject go, Vector3 size, bool trigger)
    {
        var box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static Renderer Rend(GameObject go, Material material)
    {
        var r = go.AddComponent<Renderer>();
        r.sharedMaterial = material;
        return r;
    }

    /// <summary>
    /// The click action is called directly rather than through a UI Button component. A second
    /// Button with the same id replaces the first entry. When text is given, its label becomes the
    /// object's first child.
    /// </summary>
    GameObject Button(string id, string name, Transform parent, Action click, string text = null)
    {
        GameObject go = UI(name, parent, typeof(Image));
        if (text != null) Label(name + "Text", go.transform, text);
        buttons[id] = (go, click);
        return go;
    }

    // The scene -----------------------------------------------------------------------------------

    void Make()
    {
        // Make's order matters: materials come first for blocks and stompers, and the camera comes
        // before the player, which sets cameraManager.player. The level also comes before the
        // player, which takes level. UI follows the player it wires, and managers come last
        // because they need everything.
        greenMaterial = Mat("Green");
        solidMaterial = Mat("Solid");
        stompMaterial = Mat("Stomp");
        gradientMaterial = Mat("Gradient");

        MakeAudio();
        MakeCamera();
        MakeLevel();
        MakePlayer();
        MakeUI();
        MakeManagers();
    }

    void MakeAudio()
    {
        GameObject go = Obj("AudioManager", null, Vector3.zero);
        audio = go.AddComponent<AudioManager>();
        audio.sources = new AudioSource[4];
        // All four sources sit on the AudioManager's own object.
        for (int i = 0; i < audio.sources.Length; i++) audio.sources[i] = go.AddComponent<AudioSource>();
        audio.buttonTapClip = Clip("ButtonTap");
        audio.skinLockedClip = Clip("SkinLocked");
        audio.skinUnlockedClip = Clip("SkinUnlocked");
        audio.jumpClip = Clip("Jump");
        audio.crystalCollectClip = Clip("CrystalCollect");
        audio.stompClip = Clip("Stomp");
        audio.ballJumpClip = Clip("BallJump");
        audio.crushedClip = Clip("Crushed");
        audio.fallingClip = Clip("Falling");
        audio.powerUpClip = Clip("PowerUp");
        audio.spikeRiseClip = Clip("SpikeRise");
        audio.teleportClip = Clip("Teleport");
    }

    void MakeCamera()
    {
        GameObject go = Obj("Main Camera", null, Vector3.zero, typeof(Camera));
        go.tag = "MainCamera";
        // Tilted down along the course's diagonal, ten units back from the player's start.
        go.transform.rotation = Quaternion.Euler(45, 45, 0);
        // Euler(45, 45, 0) turns forward into (0.5, -0.707, 0.5). Ten of those is (5, -7.07, 5),
        // so the camera sits at (0, 1, 0) minus that, which is (-5, 8.07, -5).
        Vector3 back = go.transform.rotation * Vector3.forward * 10f;
        go.transform.position = PlayerStart - back;
        var cam = go.GetComponent<Camera>();
        cam.orthographicSize = 3f;

        cameraManager = go.AddComponent<CameraManager>();
        // The same back offset from (100, 1, 100) puts the void camera at (95, 8.07, 95). That is
        // the same view of the void start as of the course start.
        cameraManager.voidStartingPos = Obj("CameraVoidPosition", null, VoidStart + Vector3.up - back).transform;
        // One unit further back on x and z than the course view, at (-6, 8.07, -6).
        cameraManager.tutorialStartingPos = go.transform.position + new Vector3(-1, 0, -1);
        cameraManager.voidParticle = Particles("VoidParticles", go.transform);
        // Along the diagonal the camera's ground point starts 7.07 behind the player.
        cameraManager.scrollingSpeed = 0.5f;
        cameraManager.chasingSpeed = 2f;
        cameraManager.fatalDistanceToPlayer = 3f;
        cameraManager.maxDistanceToPlayer = 9f;
        cameraManager.chasingStopDistance = 7.5f;
        cameraManager.maxShapeDistance = 14f;
        cameraManager.shakeLength = 0.5f;
        cameraManager.shakeAmmount = 0.2f;
    }

    GameObject Block(string name, Transform parent, Vector3 localPosition, bool solid)
    {
        GameObject go = Obj(name, parent, localPosition);
        // Only solid blocks get the "Solid" tag. Green blocks stay untagged.
        if (solid) go.tag = "Solid";
        // Scaled to a quarter, so the box below measures 0.8 by 1 by 0.8 in the world.
        go.transform.localScale = new Vector3(0.25f, 0.25f, 0.25f);
        // 0.8 wide: a gap between neighbours lets each detector leave one block before it meets the next.
        Box(go, new Vector3(3.2f, 4, 3.2f), false);
        Rend(go, solid ? solidMaterial : greenMaterial);
        return go;
    }

    void MakeLevel()
    {
        GameObject go = Obj("Level", null, Vector3.zero);
        level = go.AddComponent<LevelManager>();
        Transform t = go.transform;

        // The starting point and the start block share the origin, one unit below PlayerStart.
        level.startingPosition = Obj("StartingPosition", t, Vector3.zero).transform;
        Block("Solid_Block Start", t, Vector3.zero, true);
        level.voidStartingPosition = Obj("VoidStartingPosition", t, VoidStart).transform;
        level.titleStrip = Obj("TitleStrip", t, Vector3.zero, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>();
        level.platformWaitTime = 0.3f;
        level.platformShrinkingTime = 0.4f;

        // The tutorial: an inactive path from its start to the course's start block.
        GameObject tut = Obj("Tutorial", t, Vector3.zero);
        level.tutorial = tut;
        // The path alternates +Z and +X, from the tutorial start to the course's start block at
        // the origin.
        Vector3[] path = { new Vector3(-2, 0, -2), new Vector3(-2, 0, -1), new Vector3(-1, 0, -1), new Vector3(-1, 0, 0), new Vector3(0, 0, 0) };
        for (int i = 0; i < path.Length; i++)
        {
            // The last point already has the start block, so blocks are made only for the first
            // four points.
            if (i < path.Length - 1) Block("Green_Block Tutorial", tut.transform, path[i], false);
            // The first block is where the player begins (TutorialStart), so it gets no trigger.
            // The remaining four points get one each, named 2 to 5.
            if (i == 0) continue;
            GameObject trig = Obj("TutorialTriggerer " + (i + 1), tut.transform, path[i] + Vector3.up);
            trig.tag = "TutorialTriggerer";
            // Each trigger floats one unit above its block, at the player's height.
            Box(trig, new Vector3(0.3f, 0.3f, 0.3f), true);
        }
        // The whole tutorial stays inactive until something enables it.
        tut.SetActive(false);

        level.easyLevels = Obj("Easy", t, Vector3.zero).transform;
        level.mediumLevels = Obj("Medium", t, Vector3.zero).transform;
        level.hardLevels = Obj("Hard", t, Vector3.zero).transform;
        level.impossibleLevels = Obj("Impossible", t, Vector3.zero).transform;
        level.voidLevels = Obj("Void", t, Vector3.zero).transform;
        level.spawnMediumAfter = 3;
        level.spawnHardAfter = 5;
        level.spawnImpossibleAfter = 7;
        level.swapTextureAfter = 2;
        level.swapTime = 0.5f;
        level.powerupSpawningChance = 30;

        // The power-up pool: a Powerup and a teleport Podest, placed on templates by LevelManager.
        GameObject pu = Obj("Powerup", t, Vector3.zero);
        pu.tag = "PowerUp";
        Box(pu, new Vector3(0.5f, 0.5f, 0.5f), true);
        Rend(pu, Mat("Powerup"));
        var powerup = pu.AddComponent<Powerup>();
        powerup.particle = Particles("PowerupParticles", pu.transform);
        // The shadow is one unit below the power-up, at block height.
        powerup.shadow = Obj("PowerupShadow", pu.transform, Vector3.down);
        var hover = pu.AddComponent<HoverSine>();
        hover.movementAmmount = new Vector3(0, 0.1f, 0);
        hover.frekvency = 3f;
        pu.SetActive(false);
        GameObject podest = MakePodest("Podest", t, Vector3.zero);
        podest.SetActive(false);
        // The pool order is power-up first, then podest. Both start inactive.
        level.powerups = new List<Transform> { pu.transform, podest.transform };

        // Three easy templates have one pyramid each. Two medium, two hard and six impossible
        // templates carry two or three obstacles, and two void templates follow, fifteen in all.
        for (int i = 1; i <= 3; i++) Template(level.easyLevels, "Easy " + i, "pyramid");
        for (int i = 1; i <= 2; i++) Template(level.mediumLevels, "Medium " + i, "jumping", "spike");
        for (int i = 1; i <= 2; i++) Template(level.hardLevels, "Hard " + i, "stomper", "rolling");
        for (int i = 1; i <= 6; i++) Template(level.impossibleLevels, "Impossible " + i, "jumping", "stomper", "rolling");
        for (int i = 1; i <= 2; i++) VoidTemplate(level.voidLevels, "Void " + i);

        // These holder renderers use the same material instances as the blocks and stompers, so a
        // texture set on one of them reaches every object built with it.
        level.blockRenderer = Rend(Obj("BlockMaterial", t, Vector3.zero), greenMaterial);
        level.solidBlockRenderer = Rend(Obj("SolidBlockMaterial", t, Vector3.zero), solidMaterial);
        level.gradintRenderer = Rend(Obj("Gradient", t, Vector3.zero), gradientMaterial);
        level.blockstompRenderer = Rend(Obj("BlockStompMaterial", t, Vector3.zero), stompMaterial);
        // Each of the four texture lists has three entries, matching the three particle colours
        // below.
        level.blockTextures = new List<Texture> { Tex("Block A"), Tex("Block B"), Tex("Block C") };
        level.solidBlockTextures = new List<Texture> { Tex("Solid A"), Tex("Solid B"), Tex("Solid C") };
        level.gradientTextures = new List<Texture> { Tex("Gradient A"), Tex("Gradient B"), Tex("Gradient C") };
        level.blockstompTextures = new List<Texture> { Tex("Stomp A"), Tex("Stomp B"), Tex("Stomp C") };
        level.voidBlockTexture = Tex("Void Block");
        level.voidSolidTexture = Tex("Void Solid");
        level.voidGradientTexture = Tex("Void Gradient");
        GameObject lp = Obj("LevelParticles", t, Vector3.zero, typeof(ParticleSystem));
        Rend(lp, Mat("LevelParticles"));
        level.levelParticleSystem = lp.GetComponent<ParticleSystem>();
        level.particleColours = new List<Color32> { new Color32(120, 255, 120, 255), new Color32(120, 120, 255, 255), new Color32(255, 120, 120, 255) };
    }

    GameObject MakePodest(string name, Transform parent, Vector3 localPosition)
    {
        GameObject go = Obj(name, parent, localPosition);
        // Tagged "Teleport", with a trigger the width of a block and one unit tall.
        go.tag = "Teleport";
        Box(go, new Vector3(0.8f, 1f, 0.8f), true);
        Rend(go, Mat("Podest"));
        var podest = go.AddComponent<Podest>();
        podest.emissionParticle = Particles("PodestEmission", go.transform);
        // The halo floats one unit up and swings 20 degrees about y at frequency 2.
        podest.emissionHalo = Obj("PodestHalo", go.transform, Vector3.up);
        var rotate = podest.emissionHalo.AddComponent<RotateSine>();
        rotate.rotateAmmount = new Vector3(0, 20, 0);
        rotate.frekvency = 2f;
        return go;
    }

    /// <summary>A course piece: six hops alternating +Z and +X from the template's origin (the last
    /// template's exit), a crystal on the 2nd and 4th blocks, a power-up place on the 4th, and each
    /// obstacle on a side branch off the 1st, 3rd and 5th blocks (one wrong hop away).</summary>
    static LevelTemplate NewTemplate(Transform parent, string name)
    {
        // Blocks go directly under the template, while crystals and obstacles go under its
        // "Objects" container. The power-up list starts empty.
        var template = Obj(name, parent, Vector3.zero).AddComponent<LevelTemplate>();
        template.levelObjectsContainer = Obj("Objects", template.transform, Vector3.zero).transform;
        template.powerupPositions = new List<Transform>();
        return template;
    }

    LevelTemplate Template(Transform parent, string name, params string[] obstacles)
    {
        LevelTemplate template = NewTemplate(parent, name);
        GameObject go = template.gameObject;
        Transform objects = template.levelObjectsContainer;
        Vector3 p = Vector3.zero;
        for (int step = 1; step <= 6; step++)
        {
            // Odd steps move +Z and even steps +X: p runs (0,0,1), (1,0,1), (1,0,2), (2,0,2),
            // (2,0,3), (3,0,3).
            p += step % 2 == 1 ? Vector3.forward : Vector3.right;
            // The power-up's block is solid, so that it still stands when the player comes back from the void.
            GameObject block = step == 4 ? Block("Solid_Block", go.transform, p, true) : Block("Green_Block", go.transform, p, false);
            // The exit is the sixth block at (3, 0, 3).
            if (step == 6) template.exitPosition = block.transform;
            // The crystals sit one unit above (1, 0, 1) and (2, 0, 2).
            if (step == 2 || step == 4) Crystal(objects, p + Vector3.up);
            if (step == 4) template.powerupPositions.Add(block.transform);
            // step / 2 maps steps 1, 3 and 5 to obstacle indexes 0, 1 and 2, so a one-obstacle
            // template only uses step 1. For example, at step 3 with p (1, 0, 2), side blocks go
            // at (1, 0, 3) and (1, 0, 4), and the obstacle goes at (1, 1, 3).
            if (step % 2 == 1 && step / 2 < obstacles.Length)
            {
                Vector3 side = p + Vector3.forward;
                Block("Green_Block Side", go.transform, side, false);
                Block("Green_Block Side", go.transform, side + Vector3.forward, false);
                Obstacle(obstacles[step / 2], objects, side);
            }
        }
        // Templates stay inactive until something takes them out.
        go.SetActive(false);
        return template;
    }

    /// <summary>A void level: no exit; crystals on a short path, and a podest back at its end.</summary>
    void VoidTemplate(Transform parent, string name)
    {
        LevelTemplate template = NewTemplate(parent, name);
        GameObject go = template.gameObject;
        Transform objects = template.levelObjectsContainer;
        Vector3 p = Vector3.zero;
        // The void path starts on a solid block at its origin.
        Block("Solid_Block Void", go.transform, p, true);
        for (int step = 1; step <= 4; step++)
        {
            // This gives blocks at (0,0,1), (1,0,1), (1,0,2) and (2,0,2). The last one holds no
            // crystal.
            p += step % 2 == 1 ? Vector3.forward : Vector3.right;
            Block("Green_Block Void", go.transform, p, false);
            if (step < 4) Crystal(objects, p + Vector3.up);
        }
        // The return podest stands half a unit up on the last block, at (2, 0.5, 2). No
        // exitPosition is set.
        MakePodest("Podest Back", go.transform, p + Vector3.up * 0.5f);
        go.SetActive(false);
    }

    void Crystal(Transform parent, Vector3 localPosition)
    {
        GameObject go = Obj("Crystal", parent, localPosition);
        go.tag = "Crystal";
        // A 0.4 trigger box, half a block wide.
        Box(go, new Vector3(0.4f, 0.4f, 0.4f), true);
        Rend(go, Mat("Crystal"));
        var crystal = go.AddComponent<Crystal>();
        crystal.particle = Particles("CrystalParticles", go.transform);
        crystal.scoreGainParticle = Particles("ScoreGainParticles", go.transform);
        // The crystal's shadow is a projector one unit below, at block height, with size 0.3.
        crystal.shadow = Obj("CrystalShadow", go.transform, Vector3.down, typeof(Projector)).GetComponent<Projector>();
        crystal.shadow.orthographicSize = 0.3f;
        crystal.maxMovement = 0.1f;
        crystal.movementSpeed = 3f;
    }

    /// <summary>An obstacle on the side branch that starts at blockPosition.</summary>
    void Obstacle(string kind, Transform parent, Vector3 blockPosition)
    {
        // Obstacles stand one unit above the first side block, tagged "Obstacle", with a 0.6
        // trigger box.
        GameObject go = Obj(kind, parent, blockPosition + Vector3.up);
        go.tag = "Obstacle";
        Box(go, new Vector3(0.6f, 0.6f, 0.6f), true);
        // Only the stomper shares stompMaterial, the material that blockstompRenderer also holds.
        // Every other kind gets a fresh material named after the kind.
        Rend(go, kind == "stomper" ? stompMaterial : Mat(kind));
        switch (kind)
        {
            case "pyramid":
                go.AddComponent<Pyramid>().destroyParticle = Particles("PyramidDestroy", go.transform);
                break;
            case "jumping":
                var jumping = go.AddComponent<JumpingObstacle>();
                // A single Up direction, moved back and forth, with a 0.8 s wait between hops.
                jumping.hopDirections = new[] { JumpingObstacle.Direction.Up };
                jumping.pingPongMovement = true;
                jumping.waitBetweenHops = 0.8f;
                jumping.jumpDistance = 1f;
                jumping.jumpHeight = 0.5f;
                jumping.jumpTime = 0.4f;
                jumping.shadow = Obj("JumpingShadow", go.transform, Vector3.down);
                jumping.fallSprite = Obj("JumpingFall", go.transform, Vector3.zero).transform;
                jumping.fallSprite.gameObject.SetActive(false);
                jumping.destroyParticle = Particles("JumpingDestroy", go.transform);
                jumping.destroyParticleSpike = Particles("JumpingDestroySpike", go.transform);
                break;
            case "spike":
                // The spike starts 0.2 above its block and travels 0.8 up to 1.0. Each way takes
                // 0.2 s plus a 1 s wait, so a full cycle is 2.4 s.
                go.transform.localPosition = blockPosition + new Vector3(0, 0.2f, 0);
                var move = go.AddComponent<MovePingPong>();
                move.travelDistance = new Vector3(0, 0.8f, 0);
                move.forwardTravelTime = 0.2f;
                move.backwardTravelTime = 0.2f;
                move.forwardWaitTime = 1f;
                move.backwardWaitTime = 1f;
                var spike = go.AddComponent<SpikeObstacle>();
                spike.movement = move;
                break;
            case "stomper":
                var stomper = go.AddComponent<MovingObstacle>();
                stomper.shadow = Obj("StomperShadow", go.transform, Vector3.down, typeof(Projector)).GetComponent<Projector>();
                // The stomper travels 2 units, out at 0.4 and back at 0.2, after a 0.5 s delay at
                // start. Its shadow projector scales between 0.2 and 0.5.
                stomper.maxShadowScale = 0.5f;
                stomper.minShadowScale = 0.2f;
                stomper.travelDistance = 2f;
                stomper.delayOnStart = 0.5f;
                stomper.forwardSpeed = 0.4f;
                stomper.backwardSpeed = 0.2f;
                stomper.forwardWaitTime = 0.8f;
                stomper.backwardWaitTime = 1f;
                stomper.particle = Particles("StompParticles", go.transform);
                stomper.destroyParticle = Particles("StomperDestroy", go.transform);
                break;
            case "rolling":
                // MovePingPong and RotatePingPong are added with no fields set, next to the
                // RollingObstacle.
                go.AddComponent<MovePingPong>();
                go.AddComponent<RotatePingPong>();
                var rolling = go.AddComponent<RollingObstacle>();
                // The rolling obstacle travels along Z one unit of length 1 in 0.5 s, turning at
                // 180, then waits 0.5 s.
                rolling.direction = RollingObstacle.Direction.Z;
                rolling.unitsToTravel = 1f;
                rolling.unitLength = 1f;
                rolling.unitTravelTime = 0.5f;
                rolling.rotationRate = 180f;
                rolling.waitTime = 0.5f;
                break;
        }
    }

    void MakePlayer()
    {
        GameObject go = Obj("Player", null, PlayerStart, typeof(MeshFilter));
        // A 0.5 trigger box, the same size as the power-up's.
        Box(go, new Vector3(0.5f, 0.5f, 0.5f), true);
        var renderer = go.AddComponent<Renderer>();
        renderer.materials = new[] { Mat("Player") };
        player = go.AddComponent<PlayerManager>();
        player.meshRenderer = renderer;
        player.meshFilter = go.GetComponent<MeshFilter>();
        player.jumpDistance = 1f;
        player.jumpHeight = 0.5f;
        player.jumpTime = 0.3f;
        player.powerUpDuration = 10f;
        player.powerUpFlashTime = 0.3f;
        // Two power-up textures, flashed at 0.3 s over a 10 s power-up.
        player.powerUpTextures = new Texture[] { Tex("PowerUp A"), Tex("PowerUp B") };
        // One unit above VoidStart, matching how PlayerStart sits above the start block.
        player.voidStartingPosition = Obj("PlayerVoidPosition", null, VoidStart + Vector3.up).transform;
        player.shadow = Obj("PlayerShadow", go.transform, Vector3.down);
        player.particle = Particles("PlayerDeath", go.transform);
        player.fallParticle = Particles("PlayerFall", go.transform);
        player.fallSprite = Obj("FallSprite", go.transform, Vector3.zero).transform;
        player.fallSprite.gameObject.SetActive(false);
        player.tutorialStartingPosition = TutorialStart;
        player.levelManager = level;

        string[] paths = { "Forward", "Backward", "Left", "Right" };
        // Each offset is one unit down and one unit over, so the detectors sit at block height on
        // the four neighbouring squares. Forward, for example, is at (0, 0, 1).
        Vector3[] offsets = { new Vector3(0, -1, 1), new Vector3(0, -1, -1), new Vector3(-1, -1, 0), new Vector3(1, -1, 0) };
        for (int i = 0; i < paths.Length; i++)
        {
            // The detectors have no parent. Each keeps its offset and path id for
            // PlayerLevelDetector, which receives the player.
            GameObject d = Obj("Detector " + paths[i], null, PlayerStart + offsets[i]);
            // A 0.1 box inside a 0.8 block leaves a gap between neighbours.
            Box(d, new Vector3(0.1f, 0.1f, 0.1f), true);
            var detector = d.AddComponent<PlayerLevelDetector>();
            detector.playerManager = player;
            detector.offset = offsets[i];
            detector.pathID = paths[i];
        }
        // The camera manager is wired to the player here, so MakeCamera must already have run.
        cameraManager.player = go.transform;
    }

    void MakeUI()
    {
        // Show walks the hierarchy from this root, so everything under it that is active and
        // visible gets printed.
        canvas = UI("Canvas", null).transform;

        GameObject menu = UI("MainMenu", canvas);
        GameObject logo = UI("Logo", menu.transform, typeof(Image));
        var scale = logo.AddComponent<ScaleSin>();
        scale.startingScale = Vector3.one;
        scale.endScale = new Vector3(1.05f, 1.05f, 1);
        scale.frekvency = 2f;
        GameObject icon = UI("CrystalIcon", menu.transform, typeof(Image));
        var place = icon.AddComponent<PositionUIElement>();
        place.maxValue = 500f;
        place.multiplier = 100f;
        Text menuBest = Label("MenuBest", menu.transform, "");
        Text menuCrystals = Label("MenuCrystals", menu.transform, "");
        Text playHint = Label("PlayHint", menu.transform, "Tap to play");
        var fade = playHint.gameObject.AddComponent<UIColorFadeInOut>();
        fade.targetGraphics = playHint;
        fade.fadeTime = 0.5f;
        fade.holdTime = 0.3f;
        fade.startingColor = Color.white;
        fade.endColor = new Color(1, 1, 1, 0.4f);
        // The row sits 400 below the menu's anchor, and the play, shop and options buttons go
        // inside it.
        RectTransform row = (RectTransform)UI("Buttons", menu.transform).transform;
        row.anchoredPosition = new Vector2(0, -400);
        // The lambdas read game and ui when clicked, not when built, so the fields set later in
        // MakeUI and MakeManagers are used.
        GameObject play = Button("play", "PlayButton", row, () => game.StartGame());
        GameObject shopButton = Button("shop", "ShopButton", row, () => ui.ToggleShopMenu(true));
        Animator animator = shopButton.AddComponent<Animator>();
        var pulsate = shopButton.AddComponent<PulsateUI>();
        pulsate.rate = 4f;
        pulsate.popRate = 0.3f;
        pulsate.startingScale = new Vector2(1, 1);
        pulsate.endScale = new Vector2(1.1f, 1.1f);
        pulsate.popScale = new Vector2(1.5f, 1.5f);
        pulsate.startingColor = Color.white;
        pulsate.endColor = new Color(1, 0.9f, 0.4f, 1);
        pulsate.poppedColor = Clear;
        // The pop colour is Clear, and the cycle time is 3 s.
        pulsate.time = 3f;
        Button("options", "OptionsButton", row, () => ui.ToggleOptionsMenu(true));

        // The options buttons are registered while their menu is inactive, so clicks on them are
        // refused until the menu is shown.
        GameObject options = UI("OptionsMenu", canvas, typeof(CanvasGroup));
        var alpha = options.AddComponent<CanvasGroupMoveAlpha>();
        alpha.startingValue = 0f;
        alpha.endValue = 1f;
        // The CanvasGroup alpha goes from 0 to 1 in 0.25 s.
        alpha.time = 0.25f;
        Text optionsTitle = Label("OptionsTitle", options.transform, "Options");
        GameObject audioButton = Button("audio", "AudioButton", options.transform, () => ui.ToggleAudioState());
        Button("noads", "NoAdsButton", options.transform, () => ui.BuyNoAds());
        Button("restore", "RestoreButton", options.transform, () => ui.RestoreNoAds());
        Button("achievements", "AchievementsButton", options.transform, () => ui.ShowAchievements());
        Button("leaderboards", "LeaderboardsButton", options.transform, () => ui.ShowLeaderboards());
        Button("rate", "RateButton", options.transform, () => ui.RateGame());
        Button("mediation", "MediationButton", options.transform, () => ui.ShowMediationTest());
        Button("options-back", "OptionsBackButton", options.transform, () => ui.ToggleOptionsMenu(false));
        options.SetActive(false);

        GameObject over = UI("GameOverMenu", canvas);
        GameObject panel = UI("GameOverPanel", over.transform, typeof(Image));
        var slide = panel.AddComponent<MoveUIOnEnable>();
        slide.waitTime = 0f;
        slide.movementTime = 0.3f;
        slide.startingPos = new Vector2(0, -300);
        slide.endPos = Vector2.zero;
        // The panel's texts start transparent. FadeIn gets the panel image and all five of them.
        Text overTitle = Label("GameOverTitle", panel.transform, "Game over", false);
        Text overScore = Label("GameOverScore", panel.transform, "", false);
        Text overBestLabel = Label("GameOverBestLabel", panel.transform, "Best", false);
        Text overBest = Label("GameOverBest", panel.transform, "", false);
        Text overCrystals = Label("GameOverCrystals", panel.transform, "", false);
        var fadeIn = over.AddComponent<FadeIn>();
        fadeIn.images = new[] { panel.GetComponent<Image>() };
        fadeIn.texts = new[] { overTitle, overScore, overBestLabel, overBest, overCrystals };
        fadeIn.waitOnActive = 0.1f;
        fadeIn.fadingTime = 0.2f;
        GameObject standardInfo = Label("StandardInfo", over.transform, "Hop on, and beat your best").gameObject;
        // The reward label is visible by its colour but stays off screen while the game-over menu
        // is inactive.
        GameObject reward = Label("RewardNotification", over.transform, "+30").gameObject;
        var rewardFade = reward.AddComponent<FadeUIOnEnable>();
        rewardFade.fadeInTime = 0.2f;
        rewardFade.holdTime = 1f;
        rewardFade.fadeOutTime = 0.3f;
        rewardFade.startingColor = Clear;
        rewardFade.normalColor = Color.white;
        rewardFade.endColor = Clear;
        rewardFade.fadeOut = true;
        // It fades in over 0.2 s, holds for 1 s, fades out over 0.3 s, then disables itself.
        rewardFade.disableAtEnd = true;
        // The UIManager call runs first, then Rewarded hides this button and shows the reward.
        GameObject video = Button("video", "VideoButton", over.transform, () => { ui.ShowVideoAd(); Rewarded("video"); }, "Watch a video for 30");
        GameObject gift = Button("gift", "GiftButton", over.transform, () => { ui.FreeGift(); Rewarded("gift"); }, "Free gift!");
        var giftPulse = gift.AddComponent<Pulsate>();
        giftPulse.images = new[] { gift.GetComponent<Image>() };
        // GetChild(0) is the label that Button added, because it is the first child made under the
        // button.
        giftPulse.texts = new[] { gift.transform.GetChild(0).GetComponent<Text>() };
        giftPulse.normalScale = Vector3.one;
        giftPulse.ExplodeSize = new Vector3(2, 2, 1);
        giftPulse.pulsationSpeed = 4f;
        giftPulse.pulsationSize = 20f;
        giftPulse.waitBeforeActivate = 0.2f;
        GameObject restart = Button("restart", "RestartButton", over.transform, () => game.Reset());
        // Restart starts hidden. RestartDelay turns it on 0.3 s after it runs.
        restart.SetActive(false);
        Button("share", "ShareButton", over.transform, () => game.ShareGameOver());
        var delay = UI("RestartDelay", over.transform).AddComponent<ChangeOtherStateAfter>();
        delay.objectToChange = restart;
        delay.setActive = true;
        delay.disableThisAfter = false;
        delay.delay = 0.3f;
        over.SetActive(false);

        GameObject shopMenu = UI("ShopMenu", canvas);
        Text shopTitle = Label("ShopTitle", shopMenu.transform, "Skins");
        Text currency = Label("ShopCrystals", shopMenu.transform, "");
        Text cost = Label("ShopCost", shopMenu.transform, "");
        GameObject list = UI("ShopList", shopMenu.transform);
        ((RectTransform)list.transform).sizeDelta = new Vector2(1080, 600);
        shop = list.AddComponent<ShopManager>();
        shop.container = (RectTransform)UI("Content", list.transform).transform;
        shop.shopItemParent = (RectTransform)UI("Items", shopMenu.transform).transform;
        shop.unlockParticle = Particles("UnlockParticles", shopMenu.transform);
        shop.currencyAmmountText = currency;
        shop.unlockCost = cost;
        shop.scale = new Vector2(1, 1);
        shop.spaceBetween = new Vector2(300, 0);
        shop.maxScale = 1.3f;
        shop.scaleZone = 300f;
        shop.skinPrices = 50;
        // UseSelected runs before UpdateSkin, so the skin update follows the new choice.
        shop.shopSelectButton = Button("select", "SelectButton", shopMenu.transform, () => { shop.UseSelected(); player.UpdateSkin(); }, "Select");
        shop.shopBuyButton = Button("buy", "BuyButton", shopMenu.transform, () => shop.BuySelected(), "Buy");
        Button("shop-back", "ShopBackButton", shopMenu.transform, () => ui.ToggleShopMenu(false));
        player.shopMeshes = new Mesh[3];
        player.shopMaterials = new Material[3];
        for (int i = 0; i < 3; i++)
        {
            var item = UI("Skin " + i, shop.shopItemParent).AddComponent<ShopItem>();
            // skinId equals the index, and each skin's mesh and material are the same objects in
            // player's arrays and on the item. Show then prints the mesh name as "Skin i".
            item.skinId = i;
            item.shopSprite = Spr("Skin " + i);
            item.lockedSprite = Spr("Skin " + i + " locked");
            item.playerMesh = player.shopMeshes[i] = new Mesh { name = "Skin " + i };
            item.playerMaterial = player.shopMaterials[i] = Mat("Skin " + i);
        }
        // The content prefab comes from MakeShopContent, held under an inactive holder outside the
        // canvas.
        shop.contentPrefab = MakeShopContent();
        shopMenu.SetActive(false);

        GameObject mainUI = UI("MainUI", canvas);
        Text score = Label("Score", mainUI.transform, "0");
        GameObject slider = UI("PowerUpSlider", mainUI.transform, typeof(Slider));
        slider.GetComponent<Slider>().fillRect = (RectTransform)UI("Fill", slider.transform, typeof(Image)).transform;
        var countdown = slider.AddComponent<SliderUICountdown>();
        // A 9 s countdown plus its 1 s fade-in comes to the player's 10 s powerUpDuration.
        countdown.duration = 9f;
        countdown.fadeInTime = 1f;
        countdown.fadeOutColor = new Color32(255, 255, 255, 0);
        countdown.normalColor = new Color32(255, 255, 255, 255);
        slider.SetActive(false);
        player.powerUpSlider = slider;
        mainUI.SetActive(false);

        GameObject pause = UI("PauseMenu", canvas);
        Text pauseTitle = Label("PauseTitle", pause.transform, "Paused");
        Text pauseScore = Label("PauseScore", pause.transform, "");
        Text pauseBest = Label("PauseBest", pause.transform, "");
        Text pauseCrystals = Label("PauseCrystals", pause.transform, "");
        Button("continue", "ContinueButton", pause.transform, () => ui.ContinueGame());
        pause.SetActive(false);

        GameObject tutorialUI = UI("TutorialUI", canvas);
        // The overlay sits directly under the canvas, not under TutorialUI. It starts fully
        // transparent and disabled, and UIManager and TutorialManager share it.
        Image overlay = UI("Overlay", canvas, typeof(Image)).GetComponent<Image>();
        overlay.color = new Color(0, 0, 0, 0);
        overlay.enabled = false;

        GameObject uiGo = Obj("UIManager", null, Vector3.zero);
        ui = uiGo.AddComponent<UIManager>();
        ui.playerManager = player;
        ui.shopManager = shop;
        ui.mainMenu = menu;
        ui.overlay = overlay;
        ui.menuBestScore = menuBest;
        ui.menuDiamonds = menuCrystals;
        // The buttons row is wired to UIManager, together with the shop button's animator and
        // pulsate.
        ui.buttons = row;
        ui.shopButtonAnimator = animator;
        ui.shopButtonPulsate = pulsate;
        ui.optionsMenu = options;
        ui.audioButton = audioButton.GetComponent<Image>();
        ui.audioSprites = new[] { Spr("Audio off"), Spr("Audio on") };
        ui.gameOverMenu = over;
        ui.gameOverScore = overScore;
        ui.gameOverBestScore = overBest;
        ui.gameOverDiamonds = overCrystals;
        ui.standardInfo = standardInfo;
        ui.videoAdButton = video;
        ui.freeGiftButton = gift;
        ui.rewardNotification = reward;
        // ui.player and ui.level get the game objects, not the components.
        ui.player = player.gameObject;
        ui.level = level.gameObject;
        ui.shopMenu = shopMenu;
        ui.mainUI = mainUI;
        ui.scoreText = score;
        ui.pauseMenu = pause;
        ui.pauseScore = pauseScore;
        ui.pauseBestScore = pauseBest;
        ui.pauseDiamonds = pauseCrystals;
        player.uiManager = ui;
        player.shopManager = shop;

        GameObject tutGo = Obj("TutorialManager", null, Vector3.zero);
        tutorial = tutGo.AddComponent<TutorialManager>();
        tutorial.uiManager = ui;
        tutorial.playerManager = player;
        tutorial.tutorialUI = tutorialUI;
        tutorial.overlay = overlay;
        tutorial.verticalLine = UI("VerticalLine", tutorialUI.transform, typeof(Image)).GetComponent<Image>();
        tutorial.horizontalLine = UI("HorizontalLine", tutorialUI.transform, typeof(Image)).GetComponent<Image>();
        tutorial.tutorialImage1 = UI("TutorialImage1", tutorialUI.transform, typeof(Image)).GetComponent<Image>();
        tutorial.tutorialImage2 = UI("TutorialImage2", tutorialUI.transform, typeof(Image)).GetComponent<Image>();
        // All four tutorial images start at zero alpha.
        foreach (Image i in new[] { tutorial.verticalLine, tutorial.horizontalLine, tutorial.tutorialImage1, tutorial.tutorialImage2 }) i.color = Clear;
        // The four tutorial texts start transparent, so Show lists none of them until they are
        // faded in.
        tutorial.TutorialText1 = Label("TutorialText1", tutorialUI.transform, "Tap left to hop forward", false);
        tutorial.TutorialText2 = Label("TutorialText2", tutorialUI.transform, "Tap right to hop right", false);
        tutorial.TutorialText3 = Label("TutorialText3", tutorialUI.transform, "Choose the way that goes on", false);
        tutorial.TutorialText4 = Label("TutorialText4", tutorialUI.transform, "Keep ahead of the scrolling view", false);
        tutorialUI.SetActive(false);
        player.tutorialManager = tutorial;

        // Texts whose wording follows the language; the font size changes with it.
        Transform localised = Obj("LocalisedItems", null, Vector3.zero).transform;
        // Eight labels get a localisation id. Labels made with the Clear colour keep that colour.
        var items = new (Text text, string id)[]
        {
            (playHint, "Menu.Play"), (optionsTitle, "Menu.Options"), (overTitle, "GameOver.Title"), (overBestLabel, "GameOver.Best"),
            (gift.transform.GetChild(0).GetComponent<Text>(), "GameOver.Gift"), (video.transform.GetChild(0).GetComponent<Text>(), "GameOver.Video"),
            (pauseTitle, "Pause.Title"), (shopTitle, "Shop.Title"),
        };
        foreach (var (text, id) in items)
        {
            var item = Obj("Localised " + id, localised, Vector3.zero).AddComponent<LocalisedItem>();
            item.targetText = text;
            item.localisationID = id;
            item.extraCharacter = "";
            // Font size is 40 for one language and 42 for another, as the two fields name them. No
            // extra character is added.
            item.hunSize = 40;
            item.gerSize = 42;
        }
        GameObject loc = Obj("LocalisationManager", null, Vector3.zero);
        // The manager finds its items through the parent they share.
        loc.AddComponent<LocalisationManager>().localisedItemParent = localised;
    }

    /// <summary>The shop list's entry, kept under an inactive holder as a prefab would be.</summary>
    GameObject MakeShopContent()
    {
        GameObject holder = Obj("Prefabs", null, Vector3.zero);
        // Its Image doubles as the button's background. Locked and Unlocked are children swapped
        // by ShopButton.
        GameObject content = UI("ShopContent", holder.transform, typeof(Image));
        GameObject locked = UI("Locked", content.transform, typeof(Image));
        GameObject unlocked = UI("Unlocked", content.transform);
        Image skin = UI("Image", unlocked.transform, typeof(Image)).GetComponent<Image>();
        content.AddComponent<ShopPrefab>().skinImage = skin;
        shopButtonPrefab = content.AddComponent<ShopButton>();
        shopButtonPrefab.lockedContent = locked;
        shopButtonPrefab.unlockedContent = unlocked;
        shopButtonPrefab.backgroundImage = content.GetComponent<Image>();
        // Disabling the holder makes the content inactive in the hierarchy while its own active
        // flag stays on.
        holder.SetActive(false);
        return content;
    }

    /// <summary>The gift and video buttons are used once: they hide, and the reward shows.</summary>
    void Rewarded(string id)
    {
        // Once hidden, a second click on the same id reports the button as off screen.
        buttons[id].button.SetActive(false);
        ui.rewardNotification.SetActive(true);
    }

    void MakeManagers()
    {
        GameObject go = Obj("GameManager", null, Vector3.zero);
        // Input and store managers share the GameManager's object. The input manager is wired to
        // the player and the tutorial.
        var input = go.AddComponent<InputManager>();
        input.playerManager = player;
        input.tutorialManager = tutorial;
        var store = go.AddComponent<StoreManager>();
        achievements = Obj("Achievements", null, Vector3.zero).transform;
        var goals = new (Achievement.Type type, string id, int goal)[]
        {
            (Achievement.Type.score, "score_10", 10), (Achievement.Type.session, "sessions_5", 5), (Achievement.Type.shop, "first_skin", 1),
            (Achievement.Type.powerup, "power_up", 1), (Achievement.Type.voidLevel, "void_visit", 1),
        };
        // Five achievements, each with a type, an id and a goal count, sit under one
        // "Achievements" parent.
        foreach (var (type, id, goal) in goals)
        {
            var a = Obj("Achievement " + id, achievements, Vector3.zero).AddComponent<Achievement>();
            a.type = type;
            a.achievementID = id;
            a.achievementGoal = goal;
        }
        game = go.AddComponent<GameManager>();
        game.storeManager = store;
        game.levelManager = level;
        game.inputManager = input;
        game.playerManager = player;
        game.cameraManager = cameraManager;
        game.uiManager = ui;
        game.shopManager = shop;
        game.tutorialManager = tutorial;
        game.achievements = achievements;
        // The back-references to game are set only after GameManager exists.
        ui.gameManager = game;
        ui.storeManager = store;
        tutorial.gameManager = game;
        player.gameManager = game;
        cameraManager.gameManager = game;
    }
}
