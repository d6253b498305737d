using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>Where the GameScene's fixed places are, for the printout.</summary>
    public static readonly Vector3 BedPosition = new Vector3(-6f, 0f, 3f);
    public static readonly Vector3 TeleporterPosition = new Vector3(-7f, 0f, -7f);
    public static readonly Vector3 TeleporterTargetPosition = new Vector3(7f, 0f, -7f);
    public static readonly Vector3 PondPosition = new Vector3(-3f, 0f, -4f);

    static T Asset<T>(string name) where T : ScriptableObject
    {
        var asset = ScriptableObject.CreateInstance<T>();
        asset.name = name;
        return asset;
    }

    static AnimationCurve Curve(params float[] timesAndValues)
    {
        var keys = new List<Keyframe>();
        for (int i = 0; i < timesAndValues.Length; i += 2) keys.Add(new Keyframe(timesAndValues[i], timesAndValues[i + 1]));
        return new AnimationCurve(keys.ToArray());
    }

    static Gradient RedToGreen()
    {
        var gradient = new Gradient();
        gradient.SetKeys(new[] { new GradientColorKey(Color.red, 0f), new GradientColorKey(Color.yellow, 0.5f), new GradientColorKey(Color.green, 1f) },
            new[] { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) });
        return gradient;
    }

    static PlayerStatSO Stat(string name, PlayerStatType type, float value, float changePerSecond, Color color, PlayerStatType other, AnimationCurve curve)
    {
        var stat = Asset<PlayerStatSO>(name);
        stat.name = name;
        stat.type = type;
        stat.value = value;
        stat.changePerSecondBase = changePerSecond;
        stat.primaryColor = color;
        stat.fillColor = color;
        stat.fillGradient = RedToGreen();
        stat.modifiers = new[] { new PlayerStatModifier { type = other, multiplierValue = curve } };
        return stat;
    }

    static GameObject Bar(string name, PlayerStatSO stat, GameObject panel)
    {
        var bar = Make(name, default, panel);
        var fill = Add<Image>(Make("Fuellung", default, bar));
        Add<CanvasGroup>(fill.gameObject);
        var progressBar = Add<ProgressBar>(bar);
        Set(progressBar, "playerStat", stat);
        Set(progressBar, "slider", Add<Slider>(bar));
        Set(progressBar, "gradient", new Gradient());
        Set(progressBar, "fill", fill);
        Set(progressBar, "icon", Add<Image>(Make("Symbol", default, bar)));
        Set(progressBar, "debugText", Text("Wert", bar));
        return bar;
    }

    /// <summary>An item model for a pool: trigger sphere, renderer, and parts when it is eaten bite by bite.</summary>
    static PoolableObject ItemModel(string name, int parts)
    {
        var model = Make(name);
        model.tag = InteractableBaseAction.INTERACTABLE_TAG;
        Add<PoolableObject>(model);
        Add<MeshRenderer>(model);
        Sphere(model, 0.5f, 0.5f, true);
        if (parts > 0)
        {
            Add<Consumer>(model);
            for (int i = 1; i <= parts; i++) Make("Bissen " + i, default, model);
        }
        return Engine.MakePrefab(model).GetComponent<PoolableObject>();
    }

    static InteractableSO Item(string name, InteractableType type, PoolableObject model, float interactionTime, int points,
        OutlineSO outline, ParticleSystem effect, string sound, params InteractableStatModifier[] modifiers)
    {
        var item = Asset<InteractableSO>(name);
        item.name = name;
        item.type = type;
        item.model = model;
        item.interactionTime = interactionTime;
        item.points = points;
        item.modifiers = modifiers;
        item.selectionOutline = outline;
        item.spawnEffect = effect;
        item.pickupAudio = Clip(sound);
        return item;
    }

    static InteractableStatModifier Change(PlayerStatType type, float value) => new InteractableStatModifier { type = type, changeValue = value };

    static void Spawner<T>(string name, InteractableSO item, int maxPerType, float minTime, float maxTime) where T : Component
    {
        var spawner = Add<T>(Make(name));
        Set(spawner, "itemDefinitions", new[] { item });
        Set(spawner, "minimimSpawnTime", minTime);
        Set(spawner, "maximumSpawnTime", maxTime);
        Set(spawner, "maxItemsPerType", maxPerType);
        Set(spawner, "maxItemsInScene", 3);
    }

    static AnimatorController DogController()
    {
        var controller = Controller("Bewegung", ("Idle", "Idle"), ("Sit", "Sit"), ("Eating", "Eating"), ("GameOver", "GameOver"));
        controller.states.Find(s => s.name == "Eating").behaviours = new StateMachineBehaviour[] { ScriptableObject.CreateInstance<AnimationEventBehaviour>() };
        controller.states.Add(new AnimatorState { name = "Playing", enterBool = "Playing", loop = true, length = 1f, events = new[] { (0.25f, "AttackLeft"), (0.75f, "AttackRight") } });
        controller.states.Add(new AnimatorState { name = "Sleeping", enterBool = "Sleeping", loop = true, length = 2f, events = new[] { (1f, "Sleep") } });
        controller.states.Add(new AnimatorState { name = "Jump", enterTrigger = "StartJump", exitTrigger = "EndJump", length = 0.75f, behaviours = new StateMachineBehaviour[] { ScriptableObject.CreateInstance<JumpBehaviour>() } });
        controller.states.Add(new AnimatorState { name = "Drop", enterTrigger = "StartDrop", exitTrigger = "EndDrop", length = 0.75f, behaviours = new StateMachineBehaviour[] { ScriptableObject.CreateInstance<JumpBehaviour>() } });
        return controller;
    }

    static JumpSO Jump(string name, JumpType type, float heightMin, float heightMax, float top)
    {
        var jump = Asset<JumpSO>(name);
        jump.name = name;
        jump.jumpType = type;
        jump.heightMin = heightMin;
        jump.heightMax = heightMax;
        jump.jumpDuration = 0.75f;
        jump.jumpCurve = Curve(0f, 0f, 0.5f, top, 1f, 0f);
        return jump;
    }

    static void BuildGameScene()
    {
        Common("garden-music");

        // The walkable ground and the raised platform, joined by a jump link.
        NavMesh.AddArea(-9f, -9f, 9f, 5f, 0f);
        NavMesh.AddArea(2f, 6f, 8f, 9f, 1f);
        var ground = Add<BoxCollider>(Make("Boden"));
        ground.center = new Vector3(0f, -0.5f, 0f);
        ground.size = new Vector3(20f, 1f, 20f);
        var platform = Add<BoxCollider>(Make("Plattform", new Vector3(5f, 0f, 7.5f)));
        platform.center = new Vector3(0f, 0.5f, 0f);
        platform.size = new Vector3(6f, 1f, 3f);
        var link = Add<OffMeshLink>(Make("Sprung"));
        link.startTransform = Make("Sprung-Start", new Vector3(5f, 0f, 4.5f)).transform;
        link.endTransform = Make("Sprung-Ende", new Vector3(5f, 1f, 6.5f)).transform;

        var mainCamera = Make("Main Camera", new Vector3(0f, 20f, 0f));
        mainCamera.tag = "MainCamera";
        mainCamera.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        var view = Add<Camera>(mainCamera);
        view.orthographic = true;
        view.orthographicSize = 10f;

        var topDown = Make("TopDownKamera", new Vector3(0f, 12f, -8f));
        topDown.transform.eulerAngles = new Vector3(60f, 45f, 0f);
        var topDownCamera = Add<CinemachineVirtualCamera>(topDown);
        topDownCamera.m_Lens.OrthographicSize = 3f;
        topDownCamera.Priority = 1;
        Add<CameraController>(topDown);
        var focusCamera = Add<CinemachineVirtualCamera>(Make("FokusKamera", new Vector3(0f, 3f, -3f)));
        focusCamera.Priority = 0;

        var input = Make("Eingabe");
        Add<PlayerInputManager>(input);
        Add<TouchInputManager>(input);
        Add<MenuInputManager>(input);
        Add<PlayerStats>(Make("Werte"));
        Add<NavMeshUtils>(Make("NavMesh"));
        var progress = Add<GameProgressManager>(Make("Spielstand"));
        progress.primaryColor = new Color(1f, 0.8f, 0f);
        progress.dangerColor = Color.red;

        // The activity text starts before the dog, which writes its first message into it.
        var activityWindow = Panel("Aktivitaet", 800f, 100f);
        Set(Add<HUDActivityManager>(activityWindow.gameObject), "_currentActivityField", Text("Aktivitaetstext", activityWindow.gameObject));

        // The dog.
        var energy = Stat("Energie", PlayerStatType.ENERGY, 60f, -2f, Color.yellow, PlayerStatType.HUNGER, Curve(0f, 3f, 0.3f, 1f, 1f, 1f));
        var hunger = Stat("Hunger", PlayerStatType.HUNGER, 80f, -1f, Color.green, PlayerStatType.ENERGY, Curve(0f, 2f, 0.5f, 1f, 1f, 1f));
        var dog = Make("Sylar");
        dog.tag = InteractableBaseAction.PLAYER_TAG;
        var agent = Add<NavMeshAgent>(dog);
        agent.stoppingDistance = 0.1f;
        var animator = Add<Animator>(dog);
        animator.controller = DogController();
        Sphere(dog, 0.5f, 0.5f, false);
        Add<AnimationEventHandler>(dog);
        var marker = Make("Ziel-Markierung");
        marker.SetActive(false);
        var popupAnchor = Make("Punkte-Anker", new Vector3(0f, 2f, 0f), dog);
        var fader = Add<Animator>(Make("Bildblende"));
        fader.controller = Controller("Klar", ("Dunkel", "InnerSceneFade"));
        var player = Add<Player>(dog);
        player.agent = agent;
        player.agentTarget = marker;
        player.topDownCamera = topDownCamera;
        player.focusCamera = focusCamera;
        player.animator = animator;
        player.sceneAnimator = fader;
        // The bars register the stats, so the dog lists none of its own.
        player.stats = new PlayerStatSO[0];
        player.jumpDefinitions = new[] { Jump("Sprung hoch", JumpType.JUMP, 0f, 2f, 0.8f), Jump("Sprung runter", JumpType.DROP, -2f, 0f, 0.3f) };

        // HUD.
        var statsPanel = Panel("Werte-Panel", 300f, 200f);
        var energyBar = Bar("Energiebalken", energy, statsPanel.gameObject);
        var hungerBar = Bar("Hungerbalken", hunger, statsPanel.gameObject);
        var controls = Panel("Steuerung", 200f, 600f);
        var pointsContainer = Make("Punkte");
        var assets = GameObject.FindObjectOfType<GameAssetHelper>();
        assets.HUDEnergy = energyBar;
        assets.HUDHunger = hungerBar;
        assets.HUDPointsContainer = pointsContainer;
        assets.HUDScoreField = Text("Punktzahl", pointsContainer);
        assets.HUDTimeField = Text("Zeit", pointsContainer);
        var popup = Make("Punkte-Popup");
        Add<TextMeshPro>(popup);
        Add<PointsPopup>(popup);
        assets.PointsPopup = Engine.MakePrefab(popup).transform;
        assets.PointsPopupReferencePoint = popupAnchor.transform;
        var hud = Make("HUD");
        Add<Animator>(hud).controller = Controller("Leer", ("Nachricht", "ShowOverlayMessage"));
        var hudManager = Add<HUDManager>(hud);
        Set(hudManager, "onScreenControls", controls);
        Set(hudManager, "activityWindow", activityWindow);
        Set(hudManager, "playerStatsPanel", statsPanel);
        Set(hudManager, "messageOverlay", Text("Nachricht", hud));

        var pauseMenu = Add<PauseMenu>(Make("Pausenmenue"));
        Set(pauseMenu, "hudCanvas", hud);
        pauseMenu.animator = Add<Animator>(pauseMenu.gameObject);
        pauseMenu.animator.controller = Controller("Zu", ("Offen", "GamePaused"));
        MakeButton("Resume", pauseMenu.Resume, pauseMenu.gameObject);
        MakeButton("Forfeit", pauseMenu.Forfeit, pauseMenu.gameObject);
        var cameraController = topDown.GetComponent<CameraController>();
        MakeButton("Pause", pauseMenu.Pause, controls.gameObject, "BlockingUI");
        MakeButton("ZoomIn", cameraController.ZoomIn, controls.gameObject, "BlockingUI");
        MakeButton("ZoomOut", cameraController.ZoomOut, controls.gameObject, "BlockingUI");
        MakeButton("ResetZoom", cameraController.ResetZoom, controls.gameObject, "BlockingUI");

        // Items: the bed in place, the rest from spawners.
        var outline = Asset<OutlineSO>("Auswahl");
        outline.width = 2f;
        outline.color = Color.yellow;
        var sparkle = Make("Funken");
        Particles(sparkle, 1f, false, false);
        var spawnEffect = Engine.MakePrefab(sparkle).GetComponent<ParticleSystem>();

        var bed = Make("Koerbchen", BedPosition);
        Sphere(bed, 0.75f, 0.5f, true);
        var sleepItem = Item("Koerbchen", InteractableType.SLEEP, null, 0f, 0, outline, null, "yawn");
        sleepItem.isRepeatable = true;
        var sleepAction = Add<InteractableSleepAction>(bed);
        Set(sleepAction, "_interactableSO", sleepItem);
        Set(sleepAction, "_outlineSO", outline);
        Set(sleepAction, "_isInteractable", true);

        var food = Item("Knochen", InteractableType.EAT, ItemModel("Knochen-Modell", 4), 2f, 10, outline, spawnEffect, "crunch",
            Change(PlayerStatType.HUNGER, 30f), Change(PlayerStatType.ENERGY, 10f));
        var toy = Item("Ball", InteractableType.PLAY, ItemModel("Ball-Modell", 0), 3f, 15, outline, spawnEffect, "squeak",
            Change(PlayerStatType.ENERGY, -5f));
        var star = Item("Stern", InteractableType.PICKUP, ItemModel("Stern-Modell", 0), 0f, 5, outline, spawnEffect, "pling");
        star.isDespawning = true;
        star.despawnAfterTime = 20f;
        Spawner<FoodItemSpawner>("Futter-Spawner", food, 2, 4f, 8f);
        Spawner<PlayItemSpawner>("Spielzeug-Spawner", toy, 2, 4f, 8f);
        Spawner<PointPickupItemSpawner>("Sterne-Spawner", star, 3, 3f, 6f);

        var pond = Make("Teich", PondPosition);
        pond.transform.localScale = new Vector3(4f, 1f, 4f);
        Add<MeshRenderer>(pond);
        Add<NoNavMeshSpawner>(pond);
        var stone = Make("Stein");
        Add<MeshRenderer>(stone);
        var testSpawn = Add<TestSpawnObjects>(Make("Test-Spawner"));
        testSpawn.objectToSpwan = Engine.MakePrefab(stone);
        testSpawn.numberOfSpawns = 2;

        var teleporter = Make("Teleporter", TeleporterPosition);
        var target = Make("Gartenhaus-Tuer", TeleporterTargetPosition);
        target.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
        Set(Add<Teleporter>(teleporter), "teleporterTarget", target);
        Set(teleporter.GetComponent<Teleporter>(), "teleporterTargetName", "Gartenhaus");
        var portal = teleporter.GetComponent<SphereCollider>();
        portal.isTrigger = true;
        portal.center = new Vector3(0f, -0.3f, 0f);
    }
}
