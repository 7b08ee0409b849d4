// The engine's part of the game: scene 0 (loading) and scene 1 (the game) with their prefabs, built in code as
// Unity keeps them as data. Art is a blank placeholder; values are chosen so that a match plays out.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// Every prefab is made as a live object and then passed through Engine.Prefab, which takes it out
/// of the scene; the objects left over (camera, lights, canvas, world) are the scene itself.
/// Prefabs reach components through the With setters, so a component holds the same prefab object
/// that later gets cloned.
/// </summary>
public static class Scenes
{
    // Rockets collide with blocks but not with each other (the code ignores 0 with 0) nor, once blown up (15), with anything.
    public const int SurfaceLayer = 13, RocketLayer = 0, TouchLayer = 10, BulletLayer = 12, UiLayer = 5, IgnoreRaycastLayer = 2;

    public static void Register()
    {
        // Each builder runs inside Engine.BuildScene whenever its scene loads, so scene 1 is
        // rebuilt from nothing on every load, and no component wakes until all of BuildGame has
        // run.
        Engine.RegisterScene(0, () => Make("Loading").With<Loading>());
        Engine.RegisterScene(1, BuildGame);
    }

    /// <summary>Makes an object with its tag, layer and parent; components and their values follow with With.</summary>
    public static GameObject Make(string name, GameObject parent = null, string tag = null, int layer = 0, Vector3 position = default(Vector3), bool ui = false)
    {
        GameObject go = new GameObject(name);
        if (tag != null) go.tag = tag;
        // layer defaults to 0, which is also RocketLayer.
        go.layer = layer;
        // The RectTransform is added before parenting, so a UI child sits under its canvas with a
        // rect transform from the start.
        if (ui) go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent.transform, false);
        // position is local: with a parent it is an offset from the parent, as for the sensors at
        // x ±2 and z 3 on a rocket.
        go.transform.localPosition = position;
        return go;
    }

    public static GameObject With<T>(this GameObject go, Action<T> set = null) where T : Component
    {
        // An existing component of that type is reused, so a second With<Rigidbody> or
        // With<Forces> on the same object, as for the AI rocket, changes the first one's values
        // instead of adding another; set runs at once, before the component wakes.
        T c = go.GetComponent<T>() ?? go.AddComponent<T>();
        if (set != null) set(c);
        return go;
    }

    public static T Get<T>(this GameObject go) { return go.GetComponent<T>(); }

    /// <summary>
    /// Engine.Prefab also marks every child as a prefab.
    /// </summary>
    static GameObject Prefab(GameObject go) { return Engine.Prefab(go); }

    static Material Mat(float r, float g, float b) { return new Material(Shader.Find("Standard")) { color = new Color(r, g, b) }; }

    // A UI element: an object with a RectTransform under a canvas, optionally with a text.
    static GameObject Ui(string name, GameObject parent, string text = null, string tag = null)
    {
        GameObject go = Make(name, parent, tag, UiLayer, ui: true);
        if (text != null) go.With<Text>(t => t.text = text);
        return go;
    }

    static GameObject Button(string name, GameObject parent, Action onClick)
    {
        // With a null onClick the button is made without a listener; several such buttons are
        // wired at the end, once the Menu exists.
        GameObject go = Ui(name, parent).With<Image>().With<Button>();
        if (onClick != null) go.Get<Button>().onClick.AddListener(() => onClick());
        return go;
    }

    static Animator Anim(string name, GameObject parent)
    {
        // Returns the Animator rather than the object, since callers keep only the animator.
        return Ui(name, parent).With<Animator>().Get<Animator>();
    }

    // A block of the planet and its surfaces: frozen until damage breaks it loose.
    static GameObject Block(string name, string tag, float health)
    {
        // A block tagged "Surface" gets bSurface true; the BaseBlock, built with tag "Base", gets
        // false but is otherwise the same.
        GameObject block = Make(name, tag: tag, layer: SurfaceLayer)
            .With<Rigidbody>(r => { r.mass = 5; r.constraints = RigidbodyConstraints.FreezeAll; })
            .With<BoxCollider>(c => c.size = new Vector3(2, 2, 2))
            .With<CollisionDetect>(c => { c.fHealth = health; c.fDecrease = 1; c.bSurface = tag == "Surface"; })
            .With<Forces>(f => f.fForce = 50000)
            .With<MaterialSync>()
            .With<NetworkIdentity>();
        // The mesh lives on a child, so the block's own object has no renderer.
        Make("Mesh", block).With<MeshRenderer>();
        return Prefab(block);
    }

    // A rocket: a body pulled toward the planet, a sprite in its team's colour, a fuel gauge, particles and, for
    // the AI's, two sensors either side. kind 0 Missile, 1 Bomber, 2 Lander.
    static GameObject Rocket(string name, int kind, bool ai, GameObject explosion, GameObject[] cargo)
    {
        GameObject r = Make(name, tag: "Missile", layer: RocketLayer);
        Make("Sprite", r).With<SpriteRenderer>();
        Make("Fuel", r, "Fuel").With<SpriteRenderer>();
        ParticleSystem thrust = Make("Thrust", r).With<ParticleSystem>().Get<ParticleSystem>();
        ParticleSystem exhaust = Make("Exhaust", r).With<ParticleSystem>().Get<ParticleSystem>();
        // Z is frozen, so rockets move and turn in the XY plane.
        r.With<Rigidbody>(b => { b.mass = 10; b.drag = 0.1f; b.angularDrag = 2; b.constraints = RigidbodyConstraints.FreezePositionZ; })
            .With<BoxCollider>(c => c.size = kind == 2 ? new Vector3(2, 2, 3) : new Vector3(1, 1, 3));
        // Only landers carry BaseCreator, with the whole drop array and index 1 as the chosen
        // cargo.
        if (kind == 2) r.With<BaseCreator>(c => { c.fShrinkSpeed = 2; c.iChosenCargo = 1; c.gCargo = cargo; });
        r.With<MissileDetection>(m =>
        {
            // Per kind: a missile gets radius 8 and damage 60, and a bomber or lander radius 4 and
            // damage 20; a lander's minimum explosion velocity is 40, the others' 10.
            m.gExplosion = explosion; m.fExplosionRadius = kind == 0 ? 8 : 4; m.fExplosionForce = 500;
            m.fDamage = kind == 0 ? 60 : 20; m.fHealth = 50; m.fMinExplosionVelocity = kind == 2 ? 40 : 10;
        })
            .With<ForceController>(f => { f.fThrust = 20000; f.fTorque = 200; f.ThrustParticles = thrust; f.Exaust = exhaust; })
            .With<Forces>()
            .With<NetworkIdentity>();
        // Kind-specific parts: bombers get BomberTrigger, landers Stabilizer and
        // CollisionDetectLander, and missiles a small collider child 2 units ahead along Z with
        // RocketChildCollider.
        if (kind == 1) r.With<BomberTrigger>();
        if (kind == 2) r.With<Stabilizer>().With<CollisionDetectLander>();
        if (kind == 0) Make("Nose", r, position: new Vector3(0, 0, 2)).With<BoxCollider>(c => c.size = new Vector3(0.5f, 0.5f, 0.5f)).With<RocketChildCollider>();
        if (ai)
        {
            // Its net was trained on a lighter pull and a body that turns freely.
            r.With<RControl>(c => { c.fThrust = 20000; c.fTorque = 1000; c.ThrustParticles = thrust; })
                .With<Forces>(f => f.fForce = 300000).With<Rigidbody>(b => b.angularDrag = 0.05f);
            // The two sensors are trigger spheres of radius 1.5, both 3 ahead on Z: the left one
            // at x -2 with ID 0, the right one at x 2 with ID 1.
            Make("LeftSensor", r, position: new Vector3(-2, 0, 3)).With<SphereCollider>(c => { c.radius = 1.5f; c.isTrigger = true; }).With<Trigger>(t => t.ID = 0);
            Make("RightSensor", r, position: new Vector3(2, 0, 3)).With<SphereCollider>(c => { c.radius = 1.5f; c.isTrigger = true; }).With<Trigger>(t => t.ID = 1);
        }
        return Prefab(r);
    }

    // A bomber's cargo: a body pulled toward the planet that blows up where it lands, with what makes it special.
    static GameObject Cargo(string name, float radius, float damage, GameObject explosion, Action<GameObject> special = null)
    {
        // Cargo shares the rockets' tag and layer, so bullets hit it too.
        GameObject c = Make(name, tag: "Missile", layer: RocketLayer);
        Make("Sprite", c).With<SpriteRenderer>();
        c.With<Rigidbody>(b => { b.mass = 10; b.drag = 0.1f; b.constraints = RigidbodyConstraints.FreezePositionZ; })
            .With<BoxCollider>(b => b.size = new Vector3(1, 1, 1))
            .With<MissileDetection>(m => { m.gExplosion = explosion; m.fExplosionRadius = radius; m.fExplosionForce = 500; m.fDamage = damage; m.fHealth = 50; })
            .With<Forces>()
            .With<NetworkIdentity>();
        // special runs after the common components, so it can change them; the Laser uses this to
        // freeze its body completely.
        if (special != null) special(c);
        return Prefab(c);
    }

    // A turret's pooled bullet: it hits rockets only.
    static GameObject Bullet<T>(string name) where T : Component
    {
        // T is the behaviour the bullet carries; each bullet prefab has a Rigidbody of mass 1, a
        // sphere of radius 0.3 and a mesh child, on the bullet layer.
        GameObject b = Make(name, layer: BulletLayer).With<Rigidbody>(r => r.mass = 1).With<SphereCollider>(c => c.radius = 0.3f).With<T>().With<NetworkIdentity>();
        Make("Mesh", b).With<MeshRenderer>();
        return Prefab(b);
    }

    // What a lander drops: a turret, a money maker or a force field, on the block it lands on.
    static GameObject Drop(string name, bool solid, Action<GameObject> what)
    {
        // A solid drop (the turrets) is a surface like a block: tag Surface, layer 13, a frozen
        // body, a 2 by 2 by 2 box and 200 health. A non-solid drop has no tag, layer 0 and only
        // what the what action adds.
        GameObject d = Make(name, tag: solid ? "Surface" : null, layer: solid ? SurfaceLayer : 0).With<NetworkIdentity>();
        Make("Mesh", d).With<MeshRenderer>();
        if (solid)
            d.With<Rigidbody>(r => { r.mass = 5; r.constraints = RigidbodyConstraints.FreezeAll; })
                .With<BoxCollider>(c => c.size = new Vector3(2, 2, 2))
                .With<CollisionDetect>(c => { c.fHealth = 200; c.fDecrease = 1; })
                .With<Forces>(f => f.fForce = 50000);
        // what runs last, so the ForceField can still move its object to another layer.
        what(d);
        return Prefab(d);
    }

    static void BuildGame()
    {
        // The project's layer matrix: bullets hit rockets and nothing else.
        foreach (int layer in new[] { TouchLayer, BulletLayer, SurfaceLayer, 14 }) Physics.IgnoreLayerCollision(BulletLayer, layer);

        // ---- prefabs ----
        GameObject block = Block("Block", "Surface", 100);
        GameObject baseBlock = Block("BaseBlock", "Base", 100);

        // The player prefab is used only by the NetManager below.
        GameObject player = Prefab(Make("Player", tag: "Player").With<NetworkIdentity>().With<Player>());

        // One explosion prefab serves every rocket, every cargo and the laser; its TimeToDie
        // counts down from 1.
        GameObject explosion = Prefab(Make("Explosion").With<ParticleSystem>().With<TimeToDie>(t => { t.fCountDown = 1; t.fShrinkSpeed = 5; }).With<NetworkIdentity>());
        GameObject bomb = Cargo("Bomb", 5, 60, explosion);
        // Five entries in the order Bomb, NuclearBomb, Blackhole, Cluster, Laser, the same count
        // as carrierAttachmentSprites below.
        List<GameObject> carrierLoad = new List<GameObject>
        {
            bomb,
            Cargo("NuclearBomb", 12, 150, explosion),
            Prefab(Make("Blackhole").With<SpriteRenderer>().With<NetworkIdentity>().With<Animator>(a => a.AddState("Destroy", "bDestroy", true, scale: new Vector3(0.1f, 0.1f, 0.1f)))
                .With<Blackhole>(h => { h.fCountdown = 3; h.fExplosionRadius = 12; h.fExplosionForce = 20000; })),
            Cargo("Cluster", 4, 40, explosion, b => b.With<ClusterBomb>(k => k.Bomb = bomb)),
            Cargo("Laser", 4, 20, explosion, b =>
            {
                Make("Ray", b).With<ParticleSystem>();
                // typeCast is a layer mask with bits 13 and 0 set: 8192 + 1 = 8193, so the ray can
                // meet surfaces and rockets.
                b.With<Satellite>(l => { l.iMaxRange = 60; l.fDamage = 30; l.gExplosion = explosion; l.typeCast = (1 << SurfaceLayer) | (1 << RocketLayer); });
                // Cargo froze only Z; this replaces that with FreezeAll.
                b.Get<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            }),
        };
        GameObject bullet = Bullet<Bullet>("Bullet"), trackingBullet = Bullet<BulletTrack>("TrackingBullet");
        // Five slots, matching landerAttachmentSprites below; slot 1 is null, so there is no drop
        // prefab at that index.
        GameObject[] cargo =
        {
            Drop("Turret", true, d => d.With<Turret>(t => { t.gMunition = bullet; t.gTrackingMunition = trackingBullet; })),
            null,
            Drop("MoneyMaker", false, d => d.With<ParticleSystem>().With<MoneyMaker>()),
            Drop("TrackerTurret", true, d => d.With<Turret>(t => { t.gMunition = bullet; t.gTrackingMunition = trackingBullet; t.bTrack = true; })),
            // On Unity's "Ignore Raycast" layer: its trigger meets rockets, and taps pass through it.
            Drop("ForceField", false, d => d.With<SphereCollider>(c => { c.radius = 8; c.isTrigger = true; }).With<ForceField>()
                .With<Animator>(a => a.AddState("ForcefieldClose", "bOpen", false)).layer = IgnoreRaycastLayer),
        };
        GameObject[] rockets = new GameObject[6];
        // i runs from 0 to 5, giving Missile, Bomber and Lander, then MissileAI, BomberAI and
        // LanderAI; kind is i % 3, and ai is set for i >= 3. InstanceInfo below takes the rockets
        // in this order.
        for (int i = 0; i < 6; i++) rockets[i] = Rocket(new[] { "Missile", "Bomber", "Lander" }[i % 3] + (i < 3 ? "" : "AI"), i % 3, i >= 3, explosion, cargo);
        GameObject sparks = Prefab(Make("ReadySparks").With<ParticleSystem>().With<TimeToDie>(t => { t.fCountDown = 1; t.fShrinkSpeed = 5; }));

        GameObject baseObj = Make("Base").With<BaseSync>().With<NetworkIdentity>();
        Make("Glow", baseObj).With<SpriteRenderer>();
        // BaseTouch is a 6 by 4 by 4 trigger raised 1 unit, on the touch layer, which bullets
        // ignore.
        Make("BaseTouch", baseObj, "BaseTouch", TouchLayer, new Vector3(0, 1, 0)).With<BoxCollider>(c => { c.size = new Vector3(6, 4, 4); c.isTrigger = true; });
        // baseObj still refers to the same object after Prefab, so TeamManager gets the prefab.
        Prefab(baseObj);
        GameObject healthBar = Prefab(Make("HealthBar", ui: true).With<Image>(i => i.color = new Color(0, 1, 0)).With<HealthBarSync>().With<NetworkIdentity>());
        // The scale is set on the prefab after Prefab, and clones copy local scale, so each health
        // bar comes out 3 by 0.3.
        healthBar.transform.localScale = new Vector3(3, 0.3f, 1);
        GameObject selectView = Prefab(Make("SelectView").With<SpriteRenderer>().With<Animator>().With<SelectSync>().With<NetworkIdentity>());

        GameObject teamManager = Prefab(Make("TeamManager")
            .With<NetworkIdentity>()
            .With<TeamManager>(t => { t.gHealthBar = healthBar; t.gSelectView = selectView; t.gBase = baseObj; t.gBaseBlock = baseBlock; })
            .With<SideMenuManager>());

        // The moon starts 70 up and 3 toward the camera, frozen only on Z, with 1000 health.
        GameObject moon = Make("Moon", tag: "Moon", layer: SurfaceLayer, position: new Vector3(0, 70, -3))
            .With<Rigidbody>(r => { r.mass = 1; r.constraints = RigidbodyConstraints.FreezePositionZ; })
            .With<SphereCollider>(c => c.radius = 2)
            .With<MoonForce>(m => { m.fForce = 7000; m.fInitialSpeed = 10; })
            .With<CollisionDetect>(c => c.fHealth = 1000)
            .With<NetworkIdentity>();
        Prefab(moon);
        GameObject worldInfo = Prefab(Make("WorldInfo").With<WorldInfo>().With<NetworkIdentity>());
        GameObject water = Make("Water").With<NetworkIdentity>();
        Make("WaterSurface", water).transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Prefab(water);

        GameObject tree = Prefab(Make("Tree").With<MeshRenderer>());
        GameObject rock = Prefab(Make("Rock").With<MeshRenderer>());
        Material top = Mat(0.3f, 0.8f, 0.3f), topDark = Mat(0.2f, 0.6f, 0.2f), bottom = Mat(0.6f, 0.4f, 0.2f), bottomDark = Mat(0.5f, 0.3f, 0.1f);
        GameObject[] surfaces = new GameObject[4];
        for (int i = 0; i < 4; i++)
            surfaces[i] = Prefab(Make("Surface" + "ABCD"[i]).With<NetworkIdentity>().With<SurfaceGenerate>(s =>
            {
                s.fDepth = 2; s.MaxLength = 20; s.MaxHeight = 4; s.Frequency = 1;
                s.gBlock = block; s.gObject1 = tree; s.gObject2 = rock;
                s.fXoffset = 0; s.fYoffset = 1;
                // Tone1 is the same colour as the bottom material, and Tone2 the same as the top
                // one.
                s.Tone1 = new Color(0.6f, 0.4f, 0.2f); s.Tone2 = new Color(0.3f, 0.8f, 0.3f);
                s.Top = top; s.TopDark = topDark; s.Bottom = bottom; s.BottomDark = bottomDark;
            }));

        GameObject lobbyLabel = Button("LobbyLabel", null, null);
        Ui("LobbyName", lobbyLabel, "");
        // The lock icon is fully transparent (alpha 0).
        Ui("Lock", lobbyLabel, tag: "Key").With<Image>(i => i.color = new Color(1, 1, 1, 0));
        lobbyLabel.With<LobbyLabel>();
        Prefab(lobbyLabel);

        GameObject rocketItem = Button("RocketItem", null, null).With<BaseRocket>();
        // The item's Label and Cost texts are children, handed to the BaseRocket so it can fill
        // them in.
        rocketItem.Get<BaseRocket>().label = Ui("Label", rocketItem, "").Get<Text>();
        rocketItem.Get<BaseRocket>().cost = Ui("Cost", rocketItem, "").Get<Text>();
        Prefab(rocketItem);
        GameObject customItem = Button("CustomItem", null, null).With<CustRocket>();
        customItem.Get<CustRocket>().label = Ui("Label", customItem, "").Get<Text>();
        customItem.Get<CustRocket>().cost = Ui("Cost", customItem, "").Get<Text>();
        Prefab(customItem);
        // Not a Button: only an Image and MoneyNotificationTimeToDie with a 2 s countdown.
        GameObject moneyNotif = Ui("MoneyNotification", null).With<Image>().With<MoneyNotificationTimeToDie>(m => m.fCountdown = 2);
        Ui("Amount", moneyNotif, "");
        Prefab(moneyNotif);
        GameObject notification = Prefab(Ui("Notification", null, ""));
        // It is made a prefab two lines down, before CameraManager and InstanceInfo receive it
        // below.
        GameObject pullAssist = Make("PullAssist");
        Make("Line", pullAssist).With<SpriteRenderer>();
        Prefab(pullAssist);
        GameObject fuel = Prefab(Make("FuelIndicator", tag: "Fuel").With<SpriteRenderer>());

        // ---- the scene ----
        GameObject cameraParent = Make("CameraParent", tag: "CameraParent").With<CameraParentManager>();
        // The camera is tagged MainCamera, which Camera.main looks for, and sits 100 back on Z
        // under CameraParent.
        GameObject camera = Make("Main Camera", cameraParent, "MainCamera", position: new Vector3(0, 0, -100)).With<Camera>();
        Make("Light1").With<Light>(l => l.intensity = 1f);
        Make("Light2").With<Light>(l => l.intensity = 0.8f);
        Make("Light3").With<Light>(l => l.intensity = 0.6f);
        Make("NetManager", tag: "NetManager").With<NetManager>(n => n.playerPrefab = player);
        Make("World").With<NetworkIdentity>().With<Generate>(g =>
        {
            g.iLayerSize = 5; g.ExtrusionFactor = 0; g.Block = block; g.rigidLayer = 1; g.circularRigidLayer = 1;
            g.PrefabWater = water; g.gSurfaceA = surfaces[0]; g.gSurfaceB = surfaces[1]; g.gSurfaceC = surfaces[2]; g.gSurfaceD = surfaces[3];
            g.gMoon = moon; g.gWorldInfo = worldInfo; g.PrefabTeamMananger = teamManager; g.mDarkCenter = Mat(0.2f, 0.2f, 0.2f);
        });
        Make("ShowCaseRocket", tag: "ShowCaseRocket").With<ShowcaseRotate>();

        GameObject canvas = Ui("MainCanvas", null, tag: "MainCanvas");
        Ui("WorldCanvas", null, tag: "WorldCanvas");
        GameObject fade = Ui("FadeOverlay", canvas).With<Image>();
        Text[] xp = { Ui("XPTeam", canvas, "").Get<Text>(), Ui("XPLevel", canvas, "").Get<Text>(), Ui("XPWins", canvas, "").Get<Text>() };
        Ui("Money", canvas, "", "Money");
        Ui("MoneyPanel", canvas, tag: "MoneyPanel");
        Ui("RocketContent", canvas, tag: "RocketContent");
        GameObject customContent = Ui("RocketCustomContent", canvas, tag: "RocketCustomContent");
        // The ownership bar is 400 by 20, with its Alpha and Beta parts as tagged children.
        GameObject bar = Ui("OwnershipBar", canvas, tag: "OwnershipBar").With<RectTransform>(r => r.sizeDelta = new Vector2(400, 20));
        Ui("OwnershipBarAlpha", bar, tag: "OwnershipBarAlpha");
        Ui("OwnershipBarBeta", bar, tag: "OwnershipBarBeta");
        GameObject endText = Ui("EndText", canvas, "");
        GameObject teamText = Ui("TeamText", canvas, "");
        GameObject upgradeNotif = Ui("UpgradeNotification", canvas, "").With<Animator>();
        GameObject help = Ui("HelpNotification", canvas);
        Ui("HelpText", help, "");
        GameObject blockCount = Ui("BlockCount", canvas, "0");
        GameObject lobbyList = Ui("LobbyList", canvas);
        // The waiting player count starts as "1/2".
        GameObject waitStatus = Ui("WaitStatus", canvas, ""), waitCount = Ui("WaitPlayerCount", canvas, "1/2"), serverName = Ui("ServerName", canvas, "");
        GameObject video = Make("Video").With<VideoPlayer>();
        GameObject lobbyNameText = Ui("LobbyNameText", canvas, "");
        GameObject lobbyName = Ui("LobbyName", canvas).With<InputField>();
        // The password field starts out not interactable.
        GameObject password = Ui("Password", canvas).With<InputField>(f => f.interactable = false);
        GameObject passwordToggle = Ui("PasswordToggle", canvas).With<Toggle>();
        // The join password field is light grey (0.906 in each channel).
        GameObject joinPassword = Ui("JoinPassword", canvas).With<InputField>().With<Image>(i => i.color = new Color(0.906f, 0.906f, 0.906f));
        GameObject graphics = Ui("Graphics", canvas).With<Dropdown>();
        // Dynamic lights start switched on.
        GameObject lights = Ui("DynamicLights", canvas).With<Toggle>(t => t.isOn = true);
        // These four buttons get no listener here; they are wired at the end, once the Menu and
        // CameraManager exist.
        GameObject customButton = Button("Customize", canvas, null), launchButton = Button("Launch", canvas, null);
        GameObject addButton = Button("AddBlock", canvas, null), removeButton = Button("RemoveBlock", canvas, null);

        Animator menuAnim = Anim("MenuAnimator", canvas), arrowAnim = Anim("SideMenuArrow", canvas), moneyAnim = Anim("MoneyDisplay", canvas),
            ownershipAnim = Anim("OwnershipDisplay", canvas), sideAnim = Anim("SideMenu", canvas), crossAnim = Anim("Cross", canvas),
            helpAnim = Anim("HelpPopup", canvas), builderAnim = Anim("BaseBuilding", canvas), nebulaAnim = Anim("Nebula", canvas),
            controlBarAnim = Anim("ControlBar", canvas), controllerAnim = Anim("ControllerButtons", canvas);
        menuAnim.AddState("EndTextVisible", "bEnd", true, "bRestart", true, null, new GameEnd());

        // Menu, CameraManager, InstanceInfo, TheInstatiator and Clock all live on the camera
        // object; the Menu and CameraManager references are kept for the button wiring below.
        Menu menu = camera.With<Menu>(m =>
        {
            m.aAnimate = menuAnim; m.aAnimate2 = arrowAnim; m.aAnimate3 = moneyAnim; m.aAnimate4 = ownershipAnim;
            m.gGraphicsDropdown = graphics; m.gFadeOverlay = fade; m.tGameEndText = endText.Get<Text>(); m.XPpanel = xp;
            // GameObject.Find runs during the build and finds the three lights made above, since
            // they are scene objects, not prefabs.
            m.gLights = new[] { GameObject.Find("Light1"), GameObject.Find("Light2"), GameObject.Find("Light3") };
            m.tDynamicLightToggle = lights.Get<Toggle>(); m.lobbyInput = lobbyNameText.Get<Text>(); m.passInputField = password.Get<InputField>();
            m.toggle = passwordToggle.Get<Toggle>(); m.textServerName = serverName.Get<Text>(); m.textPassword = joinPassword.Get<InputField>();
            m.lobbyList = lobbyList; m.lobbyLabel = lobbyLabel; m.waitPlayerCount = waitCount.Get<Text>(); m.waitStatus = waitStatus.Get<Text>();
        }).Get<Menu>();
        CameraManager cm = camera.With<CameraManager>(c =>
        {
            c.fTargetZ1 = -60; c.fTargetZ3 = -50; c.fTargetY = 10; c.fTime1 = 0.5f; c.fTime2 = 0.5f; c.fTime3 = 1f;
            c.aAnimateNebula = nebulaAnim; c.aAnimateControlBar = controlBarAnim; c.aControllerButtons = controllerAnim; c.gPullAssist = pullAssist;
        }).Get<CameraManager>();
        camera.With<InstanceInfo>(i =>
        {
            i.gTeamText = teamText; i.aAnimate = sideAnim; i.aAnimate2 = arrowAnim; i.aAnimateCross = crossAnim;
            i.aUpgradeNotif = upgradeNotif.Get<Animator>(); i.gUpgradeNotif = upgradeNotif;
            i.gRocketItem = rocketItem; i.gCustomItem = customItem; i.gCustomContentScroll = customContent;
            i.gCustomButton = customButton; i.gLaunchButton = launchButton; i.MoneyNotifPanel = moneyNotif;
            i.ContactRocket = rockets[0]; i.CarrierRocket = rockets[1]; i.LanderRocket = rockets[2];
            i.AIContactRocket = rockets[3]; i.AICarrierRocket = rockets[4]; i.AILanderRocket = rockets[5];
            i.CarrierLoad = carrierLoad;
            // The sprite and clip arrays hold only null entries: 3, 5 and 5 sprites and 3 clips.
            i.sprites = new Sprite[3]; i.carrierAttachmentSprites = new Sprite[5]; i.landerAttachmentSprites = new Sprite[5];
            i.gNotificationTemplate = notification; i.FuelIndicator = fuel; i.PullAssist = pullAssist;
            i.gHelpNotification = help; i.aAnimateHelp = helpAnim; i.aAnimateBaseBuilding = builderAnim;
            i.gAddButton = addButton; i.gRemoveButton = removeButton; i.tBlockCount = blockCount.Get<Text>();
            i.clips = new VideoClip[3]; i.player = video.Get<VideoPlayer>();
        });
        camera.With<TheInstatiator>(t => t.ReadySparks = sparks).With<Clock>();

        // The buttons and fields, wired to the menu's handlers as the scene's inspector wires them.
        Button("SinglePlayer", canvas, menu.RemoveMenuSinglePlayer);
        Button("Settings", canvas, menu.OpenCloseSettings);
        Button("HowTo", canvas, menu.OpenCloseHowTo);
        Button("Multiplayer", canvas, menu.OpenCloseMultiplayer);
        Button("CreateLobby", canvas, menu.OpenCloseCreateLobby);
        Button("Create", canvas, menu.CreateLobby);
        Button("JoinLobby", canvas, menu.OpenCloseJoinLobby);
        Button("FindGame", canvas, menu.OpenCloseFindGame);
        Button("CancelWaiting", canvas, menu.CancelWaiting);
        Button("EnterPassword", canvas, menu.OnEnterPassword);
        Button("ClosePassword", canvas, menu.ClosePasswordEntry);
        // EndText gets a Button of its own, so "click EndText" calls EndClicked.
        endText.With<Button>(b => b.onClick.AddListener(menu.EndClicked));
        Button("Rocket", canvas, menu.RocketSelectSideMenu);
        Button("SideMenuToggle", canvas, menu.OpenCloseSideMenu);
        customButton.Get<Button>().onClick.AddListener(menu.RocketCustomizeSideMenu);
        launchButton.Get<Button>().onClick.AddListener(menu.RocketLaunch);
        Button("CrossButton", canvas, menu.CrossClick);
        Button("HelpButton", canvas, menu.RemoveHelpNotification);
        Button("BaseBuilder", canvas, menu.ActivateBaseBuilder);
        Button("CloseBaseBuilder", canvas, menu.DeactivateBaseBuilder);
        addButton.Get<Button>().onClick.AddListener(menu.AddBlock);
        removeButton.Get<Button>().onClick.AddListener(menu.RemoveBlock);
        Button("Destruct", canvas, cm.Destruct);
        Button("Deploy", canvas, cm.Deploy);
        // Two objects are named LobbyName: this field and the child of the LobbyLabel prefab,
        // whose clones keep that child name. A type command looks only at objects with an
        // InputField, so it reaches this one. Typing copies the value into LobbyNameText, the
        // Menu's lobbyInput, before ChangeLobbyName runs.
        lobbyName.Get<InputField>().onValueChanged.AddListener(v => { lobbyNameText.Get<Text>().text = v; menu.ChangeLobbyName(); });
        // These listeners drop the new value and call the Menu handler with no argument.
        password.Get<InputField>().onValueChanged.AddListener(v => menu.ChangePassword());
        passwordToggle.Get<Toggle>().onValueChanged.AddListener(v => menu.EnablePassword());
        graphics.Get<Dropdown>().onValueChanged.AddListener(v => menu.GraphicsChange());
        lights.Get<Toggle>().onValueChanged.AddListener(v => menu.DynamicLights());
    }
}
