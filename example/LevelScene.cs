/*
 * Builds a whole playable level in code for the example program. An inactive root object gets the
 * singleton managers, the UI panels, a five-point path map and the map objects, each on its own
 * child GameObject. The constructor fills every public field while the root is still inactive.
 * Build can therefore let a caller adjust those fields before it activates the root and the
 * components wake. Child and Add make every object, and MapObject sets the serialized fields a map
 * object needs through Inspector.Set. The public fields let Program click objects and read panels
 * without searching the hierarchy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TimeManagerEngine;
using UnityEngine;

/// <summary>
/// One small level scene, made in code as the editor's scene file would hold it: the managers and
/// panels, a house with two workers, a wood obstacle, a mill that makes food, a statue, linked path
/// points, two tasks, the timer and a boost button.
/// </summary>
public class LevelScene
{
    /// <summary>
    /// Parent of every object the scene makes; it stays inactive until Build activates it.
    /// </summary>
    public GameObject root;
    public House house;
    public Worker[] workers;
    public Obstacle wood;
    public ProductionBuilding mill;
    public Statue statue;
    public tk2dSprite millUpgradeIcon;
    public UIBoostItem boostButton;
    public TasksPanel tasksPanel;
    public TimerPanel timerPanel;
    public GameAchievementPanel trophyPanel;
    /// <summary>
    /// Holder for templates: effects, queue markers and the food object. It is kept inactive, so
    /// its children never wake.
    /// </summary>
    public GameObject prefabs;
    /// <summary>
    /// Path points p0 to p4, indexed as they are named.
    /// </summary>
    public PathPoint[] points;

    /// <summary>
    /// One sprite collection shared by the task icons, the map objects and the workers' resource
    /// icons.
    /// </summary>
    private readonly tk2dSpriteCollectionData atlas;

    /// <summary>
    /// Builds the scene inactive, so that the fields are set before Awake, as when Unity loads a
    /// scene; configure may change them before the scene starts.
    /// </summary>
    public static LevelScene Build(Action<LevelScene> configure = null)
    {
        LevelScene scene = new LevelScene();
        // configure runs while the root is still inactive, so Awake sees its changes.
        configure?.Invoke(scene);
        // Activating the root is the step that wakes every component below it, as loading a scene
        // would.
        scene.root.SetActive(true);
        return scene;
    }

    private LevelScene()
    {
        // The root is inactive from the start, so none of the components added below wakes before
        // all fields are set.
        root = new GameObject("Level");
        root.SetActive(false);
        prefabs = Child("Prefabs", root, Vector3.zero);
        // Made inactive on its own, so its children stay asleep even after Build activates the
        // root.
        prefabs.SetActive(false);
        atlas = Add<tk2dSpriteCollectionData>("Atlas", root);

        // Trophies on, so the end of the level and each reward also go through AchievementManager.
        Add<ProjectSettings>("ProjectSettings", root).isTrophiesEnabled = true;
        Player player = Add<Player>("Player", root);
        // Ten each of food, wood and stone. This is below the 15 wood that Program's label gives
        // for the house upgrade.
        player.ResourcesHave = new ResourcesAmount { food = 10, wood = 10, stone = 10 };
        Add<PlayerProfile>("PlayerProfile", root).data.ids.Add(new PlayerProfileEntry { complexity = 1 });
        Add<AppTimer>("AppTimer", root);
        AudioManager audio = Add<AudioManager>("AudioManager", root);
        // Every AudioClipId whose name does not start with "music" gets a half-second sound clip;
        // the music ids get 60-second clips below.
        Inspector.Set(audio, "soundAudioClipEntities", Enum.GetValues(typeof(AudioClipId)).Cast<AudioClipId>()
            .Where(id => !id.ToString().StartsWith("music")).Select(id => Clip(id, 0.5f)).ToList());
        Inspector.Set(audio, "musicAudioClipEntities", Enum.GetValues(typeof(AudioClipId)).Cast<AudioClipId>()
            .Where(id => id.ToString().StartsWith("music")).Select(id => Clip(id, 60f)).ToList());
        Inspector.Set(audio, "gameMusicIds", new List<AudioClipId> { AudioClipId.music_01, AudioClipId.music_02 });
        Add<AnimationsLibsManager>("AnimationsLibsManager", root);
        Add<ObjectsDataManager>("ObjectsDataManager", root);
        ObjectsManager objects = Add<ObjectsManager>("ObjectsManager", root);
        EffectManager effects = Add<EffectManager>("EffectManager", root);
        // One template per EffectType, in enum order. Only kEffect_ItemFly gets the flying-item
        // component; the others get a plain EffectBase.
        effects.prefabs = Enum.GetValues(typeof(EffectType)).Cast<EffectType>()
            .Select(t => t == EffectType.kEffect_ItemFly ? Add<EffectItemFly>(t.ToString(), prefabs) : Add<EffectBase>(t.ToString(), prefabs)).ToArray();
        // Only the work-speed boost is listed, so BoostsManager.DoAwake marks every other boost
        // unavailable.
        Add<BoostsManager>("BoostsManager", root).availableBoosts.Add(BoostsManager.BoostType.WorkSpeed);
        Add<EnemyManager>("EnemyManager", root);
        TaskManager tasks = Add<TaskManager>("TaskManager", root);
        // The two tasks pair with the amounts below by index: remove 1 wood obstacle, then gather
        // 5 food.
        tasks.taskType = new[] { TaskType.remove_wood, TaskType.gather_food };
        tasks.taskAmount = new[] { 1, 5 };
        tasks.endCodtitionAmount03 = 5;
        tasks.endCodtitionAmount02 = 30;
        tasks.endCodtitionAmount01 = 60;
        ActionsQueueManager queue = Add<ActionsQueueManager>("ActionsQueueManager", root);
        // Marker templates the action queue copies for its orders.
        queue.prefab_checkmark = Child("checkmark", prefabs, Vector3.zero);
        queue.prefab_circle = Child("circle", prefabs, Vector3.zero);
        Add<GameLogicManager>("GameLogicManager", root);

        timerPanel = Add<TimerPanel>("TimerPanel", root);
        timerPanel.levelNumber = Add<tk2dTextMesh>("level", timerPanel.gameObject);
        timerPanel.timeProgress = Add<tk2dUIProgressBar>("bar", timerPanel.gameObject);
        timerPanel.timeProgressFiller = Child("filler", timerPanel.gameObject, Vector3.zero);
        timerPanel.hideEffect = Add<ParticleSystem>("hideEffect", timerPanel.gameObject);
        // Three stars 40 units apart, at x = 0, 40 and 80, each given its own Animation next.
        timerPanel.stars = new[] { 0, 1, 2 }.Select(i => Child("star" + i, timerPanel.gameObject, new Vector3(40 * i, 0, 0))).ToArray();
        timerPanel.starsAnims = timerPanel.stars.Select(s => s.AddComponent<Animation>()).ToArray();
        AchievementDescription description = Add<AchievementDescription>("AchievementDescription", root);
        description.titleLabel = Add<tk2dTextMesh>("title", description.gameObject);
        description.bodyLabel = Add<tk2dTextMesh>("body", description.gameObject);
        description.panel = Child("panel", description.gameObject, Vector3.zero);
        // The description and trophy panels start hidden until something shows them.
        description.panel.SetActive(false);
        trophyPanel = Add<GameAchievementPanel>("GameAchievementPanel", root);
        trophyPanel.panel = Child("panel", trophyPanel.gameObject, Vector3.zero);
        trophyPanel.titleLabel = Add<tk2dTextMesh>("title", trophyPanel.panel);
        trophyPanel.panel.SetActive(false);
        Add<AchievementManager>("AchievementManager", root).panel = trophyPanel;

        tasksPanel = Add<TasksPanel>("TasksPanel", root);
        tasksPanel.taskIconsAtlas = atlas;
        // Two task rows, each a child taskN holding its text. The icon and end effect are later
        // found through the text's parent, so all three share that row.
        tasksPanel.tasks = new[] { 0, 1 }.Select(i => Add<tk2dTextMesh>("text", Child("task" + i, tasksPanel.gameObject, Vector3.zero))).ToArray();
        tasksPanel.tasksIcons = tasksPanel.tasks.Select(t => (tk2dBaseSprite)Add<tk2dSprite>("icon", t.transform.parent.gameObject)).ToArray();
        tasksPanel.tasksEndEffect = tasksPanel.tasks.Select(t => Add<ParticleSystem>("effect", t.transform.parent.gameObject)).ToArray();
        // The end effects are set to loop.
        tasksPanel.tasksEndEffect.ToList().ForEach(e => e.loop = true);

        boostButton = Add<UIBoostItem>("BoostButton", root);
        boostButton.boostType = BoostsManager.BoostType.WorkSpeed;
        boostButton.sprite_foreground = Add<tk2dFilledSprite>("foreground", boostButton.gameObject);
        boostButton.sprite_background = Add<tk2dSprite>("background", boostButton.gameObject);
        boostButton.sprite_active = Add<tk2dSprite>("active", boostButton.gameObject);
        boostButton.sprite_coolDownLine = Add<tk2dSprite>("coolDownLine", boostButton.gameObject);
        // The cooldown line starts hidden.
        boostButton.sprite_coolDownLine.gameObject.SetActive(false);
        boostButton.workTimeProgressBar = Add<tk2dUIProgressBar>("workTime", boostButton.gameObject);
        // A click on the button is sent as an OnClick message to the button's own object.
        // Program's SimulateClick takes this same path.
        tk2dUIItem boostItem = boostButton.gameObject.AddComponent<tk2dUIItem>();
        boostItem.sendMessageTarget = boostButton.gameObject;
        boostItem.SendMessageOnClickMethodName = "OnClick";

        // The map: the house at p0, the wood obstacle at p2, the mill at p3 and the statue at p4.
        GameObject map = Child("Map", root, Vector3.zero);
        // Positions are p0 (0,0), p1 (100,0), p2 (200,0), p3 (100,100) and p4 (0,100).
        points = new[] { new Vector3(0, 0, 0), new Vector3(100, 0, 0), new Vector3(200, 0, 0), new Vector3(100, 100, 0), new Vector3(0, 100, 0) }
            .Select((p, i) => Add<PathPoint>("p" + i, map, p)).ToArray();
        // Each link is added both ways, so a path can be walked in either direction. The links
        // form the loop p0-p1-p3-p4-p0, with p2 hanging off p1.
        foreach (int[] link in new[] { new[] { 0, 1 }, new[] { 1, 2 }, new[] { 1, 3 }, new[] { 3, 4 }, new[] { 0, 4 } })
        {
            points[link[0]].links.Add(points[link[1]]);
            points[link[1]].links.Add(points[link[0]]);
        }

        house = MapObject<House>("House", ObjectType.Obj_House01, points[0], map);
        // Two workers, made as children of the house.
        workers = new[] { 0, 1 }.Select(i => MakeWorker(house, i)).ToArray();
        wood = MapObject<Obstacle>("Wood", ObjectType.Obst_Wood01, points[2], map);
        mill = MapObject<ProductionBuilding>("Mill", ObjectType.Obj_Mill01, points[3], map);
        // The mill's product is food.
        mill.product_type = ResourceType.Res_Food;
        mill.m_HumoristIcon = Child("humoristIcon", mill.gameObject, Vector3.zero);
        // The mill's spawn point is 30 units below it.
        Inspector.Set(mill, "spawnPoint", new Vector3(0, -30, 0));
        millUpgradeIcon = Add<tk2dSprite>("upgradeIcon", mill.gameObject);
        // The upgrade marker sprite goes to an UpgradeableBuilding on the mill; Program prints
        // this sprite's name.
        Inspector.Set(mill.gameObject.AddComponent<UpgradeableBuilding>(), "upgradeableIcon", millUpgradeIcon);
        statue = MapObject<Statue>("Statue", ObjectType.Obj_Statue, points[4], map);
        statue.signal = Child("signal", statue.gameObject, Vector3.zero);
        // The statue's signal starts hidden.
        statue.signal.SetActive(false);
        // The Food template has no path point, so it sits at the origin of the inactive holder. It
        // is registered as one of ObjectsManager's prefabs.
        objects.prefabs.Add(MapObject<Obstacle>("Food", ObjectType.Res_Food, null, prefabs));
    }

    /// <summary>
    /// Adds a component of type T at the point's position, or at zero with no point. It then sets
    /// the fields every map object uses: its type, its path point, a sprite, the shared atlas, a
    /// click item and one work point 20 units below.
    /// </summary>
    public T MapObject<T>(string name, ObjectType type, PathPoint point, GameObject parent) where T : BaseMapObject
    {
        T obj = Add<T>(name, parent, point == null ? Vector3.zero : point.PointPosition);
        Inspector.Set(obj, "objectType", type);
        obj.ObjectPathPoint = point;
        Inspector.Set(obj, "spriteObject", Add<tk2dSprite>("sprite", obj.gameObject));
        Inspector.Set(obj, "objectsAtlas", atlas);
        Inspector.Set(obj, "uiItem", obj.gameObject.AddComponent<tk2dUIItem>());
        obj.workPoints.Add(new WorkPoint { visualPoint = Child("workPoint", obj.gameObject, new Vector3(0, -20, 0)).transform });
        return obj;
    }

    /// <summary>
    /// A worker with its tools and its model, whose animation states send the animation events.
    /// </summary>
    public Worker MakeWorker(House home, int i)
    {
        // Workers sit 20 units apart at z = -10: worker 0 at (0,0,-10) and worker 1 at (20,0,-10).
        // This matches BaseMoveableObject.WorkersLayer.
        Worker worker = Add<Worker>("Worker" + i, home.gameObject, new Vector3(20 * i, 0, -10));
        // Listing the worker in the house's units is how the house finds its workers.
        home.units.Add(worker);
        worker.pick = Child("pick", worker.gameObject, Vector3.zero);
        worker.hammer = Child("hammer", worker.gameObject, Vector3.zero);
        worker.axe = Child("axe", worker.gameObject, Vector3.zero);
        worker.bag = Child("bag", worker.gameObject, Vector3.zero);
        worker.kirka = Child("kirka", worker.gameObject, Vector3.zero);
        // The kirka starts hidden; the other tools stay visible.
        worker.kirka.SetActive(false);
        worker.pickEffectTransform = worker.pick.transform;
        worker.hummerEffectTransform = worker.hammer.transform;
        worker.axeEffectTransform = worker.axe.transform;
        worker.ico_res = Add<tk2dSprite>("ico_res", worker.gameObject);
        worker.ico_res.Collection = atlas;
        GameObject model = Child("model", worker.gameObject, Vector3.zero);
        // The model carries the Animator, so the receiver on the model is pointed at the worker.
        model.AddComponent<WorkerAnimationEvents>().target = worker;
        worker.animator = model.AddComponent<Animator>();
        // Every state loops. Hammer fires two events, Hammer_2, Pick and take fire one each, and
        // walk and idle fire none.
        worker.animator.states.AddRange(new[] { State("walk"), State("idle"),
            State("Hammer", "Spawn_PickEffect", "Spawn_AxeEffect"), State("Hammer_2", "Spawn_HummerEffect"),
            State("Pick", "Spawn_TakeEffect"), State("take", "Spawn_TakeEffect") });
        return worker;
    }

    /// <summary>
    /// Builds a looping state whose events all fire at time 0.5.
    /// </summary>
    private static AnimatorState State(string name, params string[] events)
    {
        return new AnimatorState { name = name, loop = true, events = events.Select(e => new AnimationEvent { time = 0.5f, functionName = e }).ToList() };
    }

    /// <summary>
    /// A clip named after its id, with the given length.
    /// </summary>
    private static AudioClipEntity Clip(AudioClipId id, float length)
    {
        return new AudioClipEntity { Id = id, TargetAudioClip = new AudioClip(id.ToString(), length) };
    }

    /// <summary>
    /// The new object sits under parent, so it is active only while its parents are. This is why
    /// the scene's objects stay asleep until Build runs.
    /// </summary>
    public static GameObject Child(string name, GameObject parent, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Child with one added component of type T; the component is what is returned.
    /// </summary>
    public static T Add<T>(string name, GameObject parent, Vector3 localPosition = default(Vector3)) where T : Component
    {
        return Child(name, parent, localPosition).AddComponent<T>();
    }
}
