/*
 * Builds both scenes in code and registers each builder with the host under its scene name. Both
 * builders share Cameras and Canvas, which make the cameras, the UIController and the GameManager
 * with one panel per game state. BuildGame then adds the ground, prefab templates under an
 * inactive root, the managers, the Player with its abilities, and a few props, setting every
 * public field by hand. Creation order matters: UIController.Instance is read right after Canvas
 * has added it, and components are added after the children they work with. Small helpers at the
 * end make named objects, panels, labels, bars, buttons, abilities, animals, food and missions.
 */
using System.Collections.Generic;
using EngineHost;
using GameCore;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The "Menu" (index 0) and "Game" (index 1) scenes in code: blank placeholders with the game's
/// components and small values, made in the order their Awakes need.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Host.AddScene("Menu", BuildMenu);
        Host.AddScene("Game", BuildGame);
    }

    static void BuildMenu()
    {
        var cams = Cameras();
        // true makes Canvas stop after the shop, so the menu has only the Game and Shop states.
        var gm = Canvas(cams, true);
        gm.gameObject.AddComponent<MenuManager>();
    }

    static void BuildGame()
    {
        // Looked up once here for the hunt ability's enemy mask below.
        int animalLayer = LayerMask.NameToLayer("Animal");
        var ground = Obj("Ground", null, V(0, -0.5f, 0));
        ground.layer = LayerMask.NameToLayer("Ground");
        // A 1-unit box centred at y -0.5 puts the ground's top at y 0.
        ground.AddComponent<BoxCollider>().size = V(200, 1, 200);

        var location = Obj("Location", null, V(0, 0, 30));
        for (int i = 0; i < 4; i++)
            Add<MeshRenderer>("Tree" + i, location.transform, V(i * 5 - 8, 0, 0));
        // Added after the trees, so these components find them as children.
        location.AddComponent<LocationElementController>();
        location.AddComponent<AwakeBatch>();

        // Templates: an inactive root keeps them from running; GamePrefabs clones them.
        var prefabs = Obj("Prefabs").transform;
        // Deactivated before anything is added below it, so no template's Awake runs here.
        prefabs.gameObject.SetActive(false);
        var mark = Obj("MapMark", prefabs);
        mark.AddComponent<MeshRenderer>().sharedMaterial = Mat("MarkMaterial", Color.white);
        // FoodItem's numbers are size, health restored and satiety restored: an apple is size 0.5
        // and gives 5 health and 20 satiety.
        var apple = FoodItem("Apple", prefabs, 0.5f, 5, 20);
        var meat = FoodItem("Meat", prefabs, 1, 20, 40);
        var bag = FoodItem("FoodBag", prefabs, 1, 10, 30);
        bag.isBag = true;
        bag.gameObject.AddComponent<Rigidbody>();
        bag.gameObject.AddComponent<PositionControl>();
        // Predators are Neutral animals with AgressiveAbility: hunted and eaten like the rabbit.
        var rabbit = Beast<Bot>("Rabbit", prefabs, Animal.Side.Neutral, 1, typeof(PathFindAbility));
        var wolf = Beast<Bot>("Wolf", prefabs, Animal.Side.Neutral, 1.5f, typeof(AgressiveAbility));
        var bear = Beast<Bot>("Bear", prefabs, Animal.Side.Neutral, 3, typeof(AgressiveAbility), typeof(BossAbility));
        // The bear, the only one with BossAbility, gets 200 maximum health.
        bear.GetComponent<Health>().maxValue = 200;
        var ally = Beast<Animal>("Ally", prefabs, Animal.Side.Player, 1.5f, typeof(AllyAbility), typeof(PathFindAbility), typeof(Satiety), typeof(FemaleAbility));
        ally.GetComponent<Satiety>().drainSpeed = 0.1f;
        var child = Beast<Animal>("Child", prefabs, Animal.Side.Player, 0.7f, typeof(ChildAbility), typeof(AllyAbility), typeof(PathFindAbility), typeof(Satiety));
        child.GetComponent<PathFindAbility>().stopDistance = 1;
        // Young are smaller; GrowUp gives them the adult scale.
        child.transform.localScale = V(0.5f, 0.5f, 0.5f);
        // Young are fed while they grow: GrabAbility looks for them among "ally"-tagged animals.
        child.tag = "ally";
        // Unfed young starve (in 16.7 s) before their growing time (20 s) runs out; a feed saves them.
        child.GetComponent<Satiety>().drainSpeed = 6;
        // Birth and grow-up effects are templates too, handed to GamePrefabs below.
        var birth = Particles("MakeChildParticles", prefabs);
        var growUp = Particles("GrowUpParticles", prefabs);

        Obj("Food");

        var cams = Cameras();
        var gm = Canvas(cams, false);
        // panels[0] is the Game state's panel, first in Canvas's list, and gameObjects[0] its
        // object, under which the game UI goes.
        var gamePanel = gm.panels[0].gameObjects[0].transform;

        var cloud = Add<CloudHelper>("CloudHelper");
        cloud.loadFoodParameters = true;
        // Only apple and meat are listed; the food bag, petals and berries are left out.
        cloud.foodPrefabs = new List<Food> { apple, meat };
        var rewards = Add<GameRewardsController>("GameRewardsController");
        rewards.loadFromCloud = true;
        rewards.rewards = new List<GameRewardsController.Reward>
        {
            new GameRewardsController.Reward("HUNT", 25), new GameRewardsController.Reward("CHILD", 50)
        };

        var missions = Add<MissionManager>("MissionManager");
        // Only the two task types of Mission0 are listed here.
        missions.availableTasks = new[] { TaskType.Eat, TaskType.KillPeacefulAnimal };
        missions.missionName = Label("MissionName", gamePanel);
        // panels[1] is the Pause state's panel.
        missions.pauseMissionName = Label("PauseMissionName", gm.panels[1].gameObjects[0].transform);
        Mission(missions, "Mission0", 50, Job(TaskType.Eat, "Eat 1 times"), Job(TaskType.KillPeacefulAnimal, "Kill 1 peaceful animals"));
        Mission(missions, "Mission1", 100, Job(TaskType.FindFemale, "Find a female"), Job(TaskType.KillPredator, "Kill 1 predators"), Job(TaskType.KillBoss, "Kill 1 bosses"));
        // Only the last mission has launchNext set.
        Mission(missions, "Mission2", 150, Job(TaskType.MoveFemaleToHome, "Bring a female home"), Job(TaskType.MakeAChild, "Make a child"),
            Job(TaskType.GetChildToAGroup, "Get a child to the group"), Job(TaskType.GrowAChild, "Grow a child")).launchNext = true;

        // The Player: its abilities, reach, camera rig and the ability buttons of the game panel.
        var player = Beast<Player>("Player", null, Animal.Side.Player, 2, typeof(Satiety), typeof(Endurance));
        var p = player.gameObject;
        // Half a unit up, so the body's 0.5 radius rests on the ground top at y 0.
        p.transform.position = V(0, 0.5f, 0);
        p.GetComponent<Satiety>().drainSpeed = 0.5f;
        var trigger = Obj("TriggerCollider", p.transform);
        trigger.layer = LayerMask.NameToLayer("TriggerCollider");
        var reach = trigger.AddComponent<SphereCollider>();
        reach.isTrigger = true;
        // This 2-unit trigger sphere is the reach that every ability given triggerCollider below
        // shares.
        reach.radius = 2;
        var triggerCollider = trigger.AddComponent<PlayerTriggerCollider>();
        var mouth = Obj("Mouth", p.transform, V(0, 0.3f, 0.6f)).transform;
        var particles = Obj("Particles", p.transform).transform;
        var enemyBar = Bar("EnemyHealthBar", gamePanel, false);
        var buttons = Obj("MainButtons", gamePanel).transform;
        // UIController.Instance exists here because Canvas added the UIController before the
        // Player was made.
        UIController.Instance.mainButtons = buttons.gameObject;

        var move = p.GetComponent<MoveAbility>();
        move.moveSpeed = 3;
        // Only the Ground layer, which the hill below also uses, counts for moving.
        move.layerMask = 1 << ground.layer;
        move.rotateToGround = true;
        move.moveSound = new AudioClip { name = "Steps" };
        var camX = Obj("CamRigX", p.transform).transform;
        // CamRigY sits 1 up under CamRigX, under the Player; RotateCamAbility and ControlsPanel
        // are both given these two transforms.
        var camY = Obj("CamRigY", camX, V(0, 1, 0)).transform;
        var rotate = p.AddComponent<RotateCamAbility>();
        rotate.camRigX = camX;
        rotate.camRigY = camY;
        // Active adds the ability, its button under MainButtons and a Cooldown child; the number
        // is the cooldown in seconds. Every per-level array here has three entries.
        Active<JumpAbility>(p, buttons, "JumpButton", 2).perLevelMultiplier = new[] { 1f, 1.2f, 1.4f };
        Active<HowlAbility>(p, buttons, "HowlButton", 5).HowlParticle = Particles("HowlParticle", particles);
        p.AddComponent<RegenerationAbility>().perLevelRegenerationSpeed = new[] { 0.5f, 1f, 1.5f };
        var hunt = Active<HuntAbility>(p, buttons, "HuntButton", 3);
        hunt.huntRadius = 3;
        // Hunting looks only on the Animal layer, where Beast puts every animal.
        hunt.enemyMask = 1 << animalLayer;
        hunt.perLevelMultiplier = new[] { 1f, 1.5f, 2f };
        hunt.enemyHealthBar = enemyBar;
        hunt.trigger = triggerCollider;
        var poison = Active<PoisonAttackAbility>(p, buttons, "PoisonButton", 5);
        poison.triggerCollider = triggerCollider;
        poison.PoisonParticle = Particles("PoisonParticle", particles);
        var charge = Active<ChargeAttackAbility>(p, buttons, "ChargeButton", 5);
        charge.triggerCollider = triggerCollider;
        charge.baseAttackValue = 20;
        var attack = Active<AttackAbility>(p, buttons, "AttackButton", 1);
        attack.enemyHealthBar = enemyBar;
        attack.triggerCollider = triggerCollider;
        var eat = Active<EatAbility>(p, buttons, "EatButton", 0.5f);
        var grab = Active<GrabAbility>(p, buttons, "GrabButton", 1);
        grab.triggerCollider = triggerCollider;
        grab.mouth = mouth;
        // The button's own Image, which Btn adds, starts with the grab sprite.
        grab.buttonImage = grab.button.GetComponent<Image>();
        grab.grabSprite = grab.buttonImage.sprite = new Sprite { name = "Grab" };
        grab.releaseSprite = new Sprite { name = "Release" };
        grab.feedSprite = new Sprite { name = "Feed" };
        p.AddComponent<PredatorAbility>().triggerCollider = triggerCollider;
        Active<GetAllysAbility>(p, buttons, "AllyButton", 1).triggerCollider = triggerCollider;
        var makeChild = Active<MakeChildAbility>(p, buttons, "ChildButton", 1);
        makeChild.triggerCollider = triggerCollider;
        makeChild.effectCamera = Obj("EffectCamera", p.transform, V(0, 3, -4));
        makeChild.effectCamera.AddComponent<Camera>();
        // The effect camera sits 3 up and 4 behind the Player and starts inactive.
        makeChild.effectCamera.SetActive(false);
        makeChild.childsTimerBar = Bar("ChildTimerBar", gamePanel, false);
        makeChild.childGrowidgTime = 20;
        makeChild.feedTimeBonus = 5;
        makeChild.particle = Particles("HomeParticle", particles);
        var age = p.AddComponent<AgeAbility>();
        // Three ages, scale 1, 1.5 and 2.
        age.ages = new[] { new AgeAbility.Age { scale = 1 }, new AgeAbility.Age { scale = 1.5f }, new AgeAbility.Age { scale = 2 } };
        // Eating is offered by the reach itself (the other checkers add themselves when they start).
        triggerCollider.itemCheckers.Add(eat);

        // Both particle controllers sit on the Player's Particles object.
        var effects = particles.gameObject.AddComponent<PlayerParticlesController>();
        effects.AnimalAge = age;
        effects.AgeParticle = Particles("AgeParticle", particles);
        effects.SuperAttackAbility = charge;
        effects.SuperAttackParticle = Particles("SuperAttackParticle", particles);
        // The poison attack plays the same super-attack particle through a controller of its own.
        var poisonEffects = particles.gameObject.AddComponent<PlayerParticlesController>();
        poisonEffects.SuperAttackAbility = poison;
        // Both controllers get the same ParticleSystem object, not a copy.
        poisonEffects.SuperAttackParticle = effects.SuperAttackParticle;

        // The camera rig leaves its place under the Player at Awake and follows it from there.
        var rig = Obj("CameraRig", camY);
        rig.AddComponent<CameraRig>();
        // The age scaler shares the Player's AgeAbility.
        rig.AddComponent<CameraRigAgeScaler>().ageAbility = age;
        cams[0].transform.parent = rig.transform;
        // The main camera goes under the rig, 2 up and 5 behind it.
        cams[0].transform.localPosition = V(0, 2, -5);

        // The drag command finds this panel through ControlsPanel.Instance and swipes on it only
        // while it is shown.
        var controls = Add<ControlsPanel>("ControlsPanel", gamePanel);
        controls.moveTarget = camY;
        controls.moveTargetX = camX;

        // Map camera: shown with the map panel, kept inside the limits.
        var mapCam = Obj("MapCamera", null, V(0, 100, 0));
        mapCam.transform.eulerAngles = V(90, 0, 0);
        var mapCamera = mapCam.AddComponent<Camera>();
        mapCamera.orthographic = true;
        // Looking straight down from 100 up; an orthographic size of 40 is half the view's height,
        // so it covers 80 units of ground vertically.
        mapCamera.orthographicSize = 40;
        var limit = mapCam.AddComponent<MapCamPositionLimit>();
        limit.limitA = Obj("LimitA", null, V(-100, 0, -100)).transform;
        // The limits sit at the corners of the 200-unit ground box, ±100 on x and z.
        limit.limitB = Obj("LimitB", null, V(100, 0, 100)).transform;
        limit.player = player.transform;
        mapCam.SetActive(false);
        // panels[5] is the Map state; its list keeps the panel first and adds the camera after it.
        gm.panels[5].gameObjects = new[] { gm.panels[5].gameObjects[0], mapCam };

        // Food a step ahead of the Player, the others a little further.
        var gp = Add<GamePrefabs>("GamePrefabs");
        var foodPoints = Obj("FoodPoints", gp.transform).transform;
        Obj("FoodPoint0", foodPoints, V(0, 0.5f, 1.5f));
        Obj("FoodPoint1", foodPoints, V(4, 0.5f, 5));
        Obj("FoodPoint2", foodPoints, V(-4, 0.5f, 5));
        var meatPoints = Obj("MeatPoints", gp.transform).transform;
        for (int i = 0; i < 4; i++)
            Obj("MeatPoint" + i, meatPoints, V(i * 3 - 4.5f, 0.5f, -14));
        gp.items = new List<GamePrefabs.GameItem>
        {
            new GamePrefabs.GameItem { name = "SpawnedFood", tag = "food", items = new[] { apple.gameObject, meat.gameObject }, pointsContainer = foodPoints },
            // Three meats on four points behind the Player; an eaten one comes back at the free point.
            new GamePrefabs.GameItem { name = "KeptMeat", tag = "food", items = new[] { meat.gameObject }, pointsContainer = meatPoints, spawnAll = false, spawnCount = 3, keepCount = true }
        };
        // The three bot templates, rabbit, wolf and bear, in that order.
        gp.bots = new[] { rabbit, wolf, bear };
        gp.allys = new[] { ally.gameObject };
        gp.makeChildParticles = birth.gameObject;
        gp.childBot = child.gameObject;
        gp.childGrowUpParticles = growUp.gameObject;
        gp.mapMark = mark;
        gp.FoodBag = bag.gameObject;

        // Bots on a ring 8 to 20 units away; an ally waits near (6, 6).
        var bots = Add<BotManager>("BotManager");
        bots.minBotSpawnDistance = 5;
        bots.maxBotSpawnDistance = 40;
        // From the Player's start the eight waypoints lie between 8 and about 20.6 units away,
        // inside the 5 to 40 spawn distances; at most three bots are active at once.
        bots.maxActiveBots = 3;
        // Fewer tries a frame than waypoints.
        bots.respawnSpeed = 5;
        bots.allysCount = 1;
        bots.wayPointsContainer = Obj("WayPoints").transform;
        var ring = new[] { V(0, 0, 8), V(8, 0, 0), V(0, 0, -10), V(-8, 0, 0), V(12, 0, 12), V(-12, 0, 12), V(14, 0, -14), V(-20, 0, -5) };
        for (int i = 0; i < ring.Length; i++)
            Obj("WayPoint" + i, bots.wayPointsContainer, ring[i] + V(0, 0.5f, 0));
        bots.allysPointsContainer = Obj("AllyPoints").transform;
        Obj("AllyPoint0", bots.allysPointsContainer, V(6, 0.5f, 6));

        // A home, a door and a flower aside, out of the Player's reach at the start.
        var home = Obj("Home", null, V(-5, 0.5f, -6));
        home.tag = "Home";
        var homeArea = home.AddComponent<SphereCollider>();
        homeArea.isTrigger = true;
        // The home's centre is about 7.8 units from the Player's start, more than the 2-unit reach
        // plus this 1.5 radius.
        homeArea.radius = 1.5f;
        Add<Billboard>("Sign", home.transform, V(0, 2, 0));
        var door = Obj("Door", null, V(6, 1, -3));
        door.AddComponent<Door>();
        var doorway = door.AddComponent<BoxCollider>();
        doorway.isTrigger = true;
        // A thin trigger, 0.2 by 2 by 1.5, across the doorway.
        doorway.size = V(0.2f, 2, 1.5f);
        var flower = Obj("Flower", null, V(3, 0, -3));
        // The flower paints its mark's material blue, so its mark has a material of its own.
        var flowerMark = Obj("FlowerMark", prefabs);
        flowerMark.AddComponent<MeshRenderer>().sharedMaterial = Mat("FlowerMarkMaterial", Color.white);
        flower.AddComponent<Flower>().mapMark = flowerMark;
        var look = flower.AddComponent<CustomizeFlowerAbility>();
        look.parentTransform = flower.transform;
        // Two looks, red and yellow, each with its own range, satiety and health values.
        look.materials = new[]
        {
            new MaterialProbability { range = 0.001f, material = Mat("Red", Color.red), satiety = 10, health = 5 },
            new MaterialProbability { range = 0.5f, material = Mat("Yellow", new Color(1, 1, 0)), satiety = 20, health = 10 }
        };
        // The petals are a food item under the flower, at its position.
        FoodItem("Petals", flower.transform, 0.3f, 5, 10);
        // Berries that start over when eaten up, apart from the spawned food.
        var berries = FoodItem("Berries", null, 0.5f, 5, 20);
        berries.infinite = true;
        // infinite is set only on these berries.
        berries.transform.position = V(-7, 0.5f, 2);
        // A low solid hill aside (0.4 high), for the Player's tilt to the ground.
        var hill = Obj("Hill", null, V(25, -3.6f, 0));
        hill.layer = ground.layer;
        // A radius-4 sphere centred 3.6 below the ground reaches 0.4 above it.
        hill.AddComponent<SphereCollider>().radius = 4;

        // A prop played by the legacy Animation: its "Wave" action clicks the flurry events.
        var flurry = Add<GameSceneFlurryEvents>("FlurryEvents");
        Add<GameCenterInit>("GameCenter");
        var prop = Obj("AnimatedProp", null, V(-3, 0, 6));
        var model = Obj("Model", prop.transform);
        var animation = model.AddComponent<Animation>();
        animation.AddClip(new AnimationClip { name = "idle", length = 2 }, "idle");
        // Clips of 2 s for idle and 1 s for wave.
        animation.AddClip(new AnimationClip { name = "wave", length = 1 }, "wave");
        var click = model.AddComponent<ClickBehaviour>();
        click.clickObject = flurry.gameObject;
        // A click sends MoreGamesButtonClick to the events object.
        click.clickFunction = "MoreGamesButtonClick";
        // Both actions interrupt; only Wave must end and carries an event, named PerformClick.
        prop.AddComponent<AnimationsHelper>().actions = new[]
        {
            Action("Idle", "idle", false),
            Action("Wave", "wave", true, new CharacterAction.AnimationEvent { functionName = "PerformClick" })
        };

        var ads = Obj("Ads");
        var banner = Obj("AdBanner", ads.transform);
        banner.SetActive(false);
        // The banner starts inactive and is the activator's only ad.
        ads.AddComponent<AdsActivator>().ads = new[] { banner };
    }

    /// <summary>
    /// The main camera (index 0) and the camera of the panels that do not use it (index 1).
    /// </summary>
    static Camera[] Cameras()
    {
        var main = Obj("MainCamera", null, V(0, 3, -5));
        // Tagged MainCamera so Camera.main returns it.
        main.tag = "MainCamera";
        var other = Obj("OtherCamera");
        other.SetActive(false);
        return new[] { main.AddComponent<Camera>(), other.AddComponent<Camera>() };
    }

    /// <summary>
    /// The UIController and the GameManager's canvas: a panel for each game state, the shop under
    /// the GameManager (it looks there), the loading and no-money panels.
    /// </summary>
    static GameManager Canvas(Camera[] cams, bool menu)
    {
        // The UIController is made first; BuildGame reads UIController.Instance right after Canvas
        // returns.
        var uiController = Add<UIController>("UIController");
        var canvas = Obj("GameManager");
        var ui = canvas.transform;
        var gm = canvas.AddComponent<GameManager>();
        gm.cameraMain = cams[0];
        gm.otherCamera = cams[1];
        gm.backgroundCamImage = Add<RawImage>("BackgroundImage", ui);
        // The background image starts hidden.
        gm.backgroundCamImage.gameObject.SetActive(false);
        // The UI sound that SoundPlay plays by its object's name.
        gm.soundEffects = Add<AudioSource>("SoundEffects", ui);
        gm.soundEffects.clip = new AudioClip { name = "Click" };

        uiController.moneyText = Label("MoneyText", ui);
        gm.infoText = Label("InfoText", ui);
        // InfoText starts fully transparent, which Show treats as not shown.
        gm.infoText.color = new Color(1, 1, 1, 0);
        uiController.fadeImage = Add<Image>("Fade", ui);
        // The fade image starts transparent black.
        uiController.fadeImage.color = new Color(0, 0, 0, 0);
        uiController.progressBar = Bar("ProgressBar", ui, false);
        uiController.progressIcon = Add<Image>("ProgressIcon", uiController.progressBar.transform);

        gm.loadingPanel = Panel("LoadingPanel", ui);
        Label("LoadingText", gm.loadingPanel.transform, "Loading").gameObject.AddComponent<LoadingText>();
        gm.noMoneyPanel = Panel("NoMoneyPanel", ui);
        // The close button hides the no-money panel directly, without the GameManager.
        Btn("NoMoneyCloseButton", gm.noMoneyPanel.transform, () => gm.noMoneyPanel.SetActive(false));

        var game = Panel(menu ? "MenuPanel" : "GamePanel", ui);
        var shop = Panel("ShopPanel", ui);
        Btn("ShopButton", game.transform, () => gm.ButtonShop(true));
        Btn("ShopCloseButton", shop.transform, () => gm.ButtonShop(false));
        var shopItem = Add<ShopItem>("ShopItem", shop.transform);
        shopItem.icon = Add<Image>("Icon", shopItem.transform);
        shopItem.sprite = new Sprite { name = "Wolf" };
        shopItem.priceText = Label("Price", shopItem.transform);
        shopItem.price = 100;
        shop.AddComponent<ShopController>().items = new[] { shopItem };
        if (menu)
        {
            // The menu returns here, with Game and Shop as its only states.
            gm.panels = new[] { State(GameManager.GameState.Game, game, true), State(GameManager.GameState.Shop, shop, false) };
            return gm;
        }

        Btn("PauseButton", game.transform, () => gm.ButtonPause(true));
        Btn("MapButton", game.transform, () => gm.ButtonMap(true));
        var pause = Panel("PausePanel", ui);
        Btn("ResumeButton", pause.transform, () => gm.ButtonPause(false));
        Btn("RestartButton", pause.transform, gm.ButtonRestart);
        Btn("MenuButton", pause.transform, gm.ButtonMainMenu);
        var win = Panel("WinPanel", ui);
        // Three stars, each with a lit and an unlit object on the win panel.
        gm.starsEnabled = new GameObject[3];
        gm.starsDisabled = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            gm.starsEnabled[i] = Obj("Star" + i, win.transform);
            gm.starsDisabled[i] = Obj("NoStar" + i, win.transform);
        }
        gm.textScores = Label("ScoresText", win.transform);
        gm.levelReward = Label("LevelReward", win.transform);
        Btn("NextButton", win.transform, gm.ButtonNextLevel);
        Btn("WinMenuButton", win.transform, gm.ButtonMainMenu);
        var lose = Panel("LosePanel", ui);
        var deadAnimal = Add<ShopItem>("DeadAnimalImage", lose.transform);
        deadAnimal.icon = deadAnimal.gameObject.AddComponent<Image>();
        deadAnimal.sprite = shopItem.sprite;
        lose.AddComponent<OpenLosePanel>().DeadAnimalImage = deadAnimal;
        // Btn gets no listener; the only one is the RewardedVideoButton's Show, added once that
        // component exists.
        var resume = Btn("ContinueButton", lose.transform, null);
        resume.gameObject.AddComponent<CheckContinueButton>();
        var ad = resume.gameObject.AddComponent<RewardedVideoButton>();
        resume.onClick.AddListener(ad.Show);
        Btn("LoseRestartButton", lose.transform, gm.ButtonRestart);
        Btn("LoseMenuButton", lose.transform, gm.ButtonMainMenu);
        var map = Panel("MapPanel", ui);
        Btn("MapCloseButton", map.transform, () => gm.ButtonMap(false));
        var tutorial = Panel("TutorialPanel", ui);
        // The tutorial starts in process.
        tutorial.AddComponent<Tutorial>().State = TutorialState.InProcess;
        Label("TutorialText", tutorial.transform, "Move with the joystick, press the buttons to act");
        Btn("TutorialOkButton", tutorial.transform, gm.ExitTutorial);

        var cheats = Add<CheatsFullVersion>("Cheats", ui);
        cheats.CheatsContainer = Panel("CheatsContainer", cheats.transform);

        // This order sets the indices BuildGame uses: 0 Game, 1 Pause, 5 Map.
        gm.panels = new[]
        {
            State(GameManager.GameState.Game, game, true), State(GameManager.GameState.Pause, pause, true),
            State(GameManager.GameState.Shop, shop, false), State(GameManager.GameState.Win, win, true),
            State(GameManager.GameState.Lose, lose, true), State(GameManager.GameState.Map, map, false),
            State(GameManager.GameState.Tutorial, tutorial, true)
        };
        return gm;
    }

    static GameManager.Panel State(GameManager.GameState state, GameObject panel, bool useMainCam)
    {
        // Every panel gets a 1280 by 720 initial size and is named after its state.
        return new GameManager.Panel
        {
            name = state.ToString(), state = state, gameObjects = new[] { panel }, initialSize = new Vector2(1280, 720), useMainCam = useMainCam
        };
    }

    static Vector3 V(float x, float y, float z)
    {
        return new Vector3(x, y, z);
    }

    static GameObject Obj(string name, Transform parent = null, Vector3 position = default)
    {
        var go = new GameObject(name);
        // The parent is set before the position, so the position is local to the parent, or world
        // when there is none.
        go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }

    static T Add<T>(string name, Transform parent = null, Vector3 position = default) where T : Component
    {
        return Obj(name, parent, position).AddComponent<T>();
    }

    static GameObject Panel(string name, Transform parent)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        // Panels start hidden.
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    static StatBar Bar(string name, Transform parent, bool shown)
    {
        var bar = Add<StatBar>(name, parent);
        // Bars start full.
        bar.fillAmount = 1;
        bar.gameObject.SetActive(shown);
        return bar;
    }

    static Button Btn(string name, Transform parent, UnityAction click)
    {
        var go = Obj(name, parent);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        // A null click leaves the button without listeners, for callers that add their own.
        if (click != null) button.onClick.AddListener(click);
        return button;
    }

    static Material Mat(string name, Color color)
    {
        // A new material per call, so changing one object's material leaves the others alone.
        return new Material { name = name, color = color };
    }

    static ParticleSystem Particles(string name, Transform parent)
    {
        return Add<ParticleSystem>(name, parent);
    }

    static T Active<T>(GameObject owner, Transform buttons, string name, float cooldown) where T : ActiveAbility
    {
        var ability = owner.AddComponent<T>();
        ability.button = Btn(name, buttons, null);
        // Each ability button gets a child named Cooldown with an Image and a btnCd; Show reads
        // its fill, and commands can reach it as NAME/Cooldown.
        var cd = Obj("Cooldown", ability.button.transform);
        cd.AddComponent<Image>();
        ability.buttonCoolDown = cd.AddComponent<btnCd>();
        ability.cooldown = cooldown;
        return ability;
    }

    /// <summary>
    /// An animal on layer Animal: a body, a model holding its Animator, Health, MoveAbility, extras.
    /// </summary>
    static T Beast<T>(string name, Transform parent, Animal.Side side, float size, params System.Type[] extras) where T : Animal
    {
        var go = Obj(name, parent);
        // Every animal goes on the Animal layer, the one the hunt mask looks at.
        go.layer = LayerMask.NameToLayer("Animal");
        go.AddComponent<Rigidbody>();
        go.AddComponent<SphereCollider>().radius = 0.5f;
        go.AddComponent<AudioSource>();
        // The Animator sits on a child named Model, not on the animal's own object.
        Add<Animator>("Model", go.transform);
        var animal = go.AddComponent<T>();
        animal.side = side;
        animal.size = size;
        // Health and MoveAbility come after the animal component, and the extras after them in the
        // order passed.
        go.AddComponent<Health>();
        go.AddComponent<MoveAbility>();
        foreach (var extra in extras)
            go.AddComponent(extra);
        return animal;
    }

    static Food FoodItem(string name, Transform parent, float size, float health, float satiety)
    {
        var go = Obj(name, parent);
        // Tagged "food", the same tag GamePrefabs gives its food items.
        go.tag = "food";
        go.AddComponent<SphereCollider>().radius = 0.3f;
        // A green material named after the item.
        go.AddComponent<MeshRenderer>().sharedMaterial = Mat(name, Color.green);
        var food = go.AddComponent<Food>();
        food.size = size;
        food.healthRestore = health;
        food.satietyRestore = satiety;
        return food;
    }

    static Mission Mission(MissionManager manager, string name, int reward, params Task[] tasks)
    {
        // Each mission is a child of its manager.
        var mission = Add<Mission>(name, manager.transform);
        mission.winReward = reward;
        mission.tasks = new List<Task>(tasks);
        return mission;
    }

    static Task Job(TaskType type, string name)
    {
        // A one-step task: progress 1 completes it, and name is the text shown for it.
        return new Task(type, 1) { name = name, neededProgress = 1 };
    }

    static CharacterAction Action(string name, string clip, bool mustEnd, params CharacterAction.AnimationEvent[] events)
    {
        // Every action interrupts and blends over 0.1 s; only mustEnd and the events differ.
        return new CharacterAction { name = name, animationName = clip, interrupt = true, mustEnd = mustEnd, blendTime = 0.1f, events = events };
    }
}
