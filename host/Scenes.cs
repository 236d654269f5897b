/*
 * Builds the Splash and Game scenes in code and registers their builders by name, so loading a
 * scene runs BuildSplash or BuildGame to create objects, attach components and fill their fields.
 * BuildGame makes the camera, a Game object holding the managers, inactive zombie, ragdoll, effect
 * and background prefabs, four inactive player characters, and a canvas of panels whose buttons
 * call manager methods. Small helpers create objects (Obj, UI, Prefab), widgets (Panel, Label,
 * Img, Btn, Row) and data (Level, Art), and Set writes fields by name through reflection. Object
 * names matter, since Commands finds panels, texts and buttons by name.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using XftWeapon;

// The Splash and Game scenes, built in code as the Unity inspector would wire them (see SCENE.md).
public static class Scenes
{
    public static void Register()
    {
        // Program calls this before loading Splash, so each name already maps to its builder when
        // it is loaded.
        SceneManager.Register("Splash", BuildSplash);
        SceneManager.Register("Game", BuildGame);
    }

    static void BuildSplash()
    {
        var splash = Obj("Splash", null, typeof(Splash));
        var walk = Obj("Zombie Loading", splash.transform, typeof(SpriteRenderer), typeof(Animator));
        // The Splash gets a 2 s loading time and the Animator of its child walking figure, both
        // written into its fields by name.
        Set(splash.GetComponent<Splash>(), "loadingTime", 2f, "zombieLoading", walk.GetComponent<Animator>());
        Obj("RemoteConfig", null, typeof(RemoteConfigController));
    }

    static void BuildGame()
    {
        var camera = Obj("Main Camera", null, typeof(Camera), typeof(Camera360), typeof(BlurOptimized));
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        var cam = camera.GetComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = 5;
        // With orthographicSize 5 the view is 10 units tall and 10 × 16/9 ≈ 17.8 wide, so around
        // the camera at x = 0 it spans x from about -8.9 to 8.9.
        cam.aspect = 16f / 9;
        Set(camera.GetComponent<Camera360>(), "shakeTime", .3f, "shakeAmount", .2f, "smoothTime", 5f, "zoomVelocity", 2f,
            "slowMotionTime", 1f, "targetZoomSize", 4f, "targetTimeScale", .3f);

        var game = Obj("Game", null);
        var db = game.AddComponent<Database>();
        db.dataName = "PlayerData";
        // One Character entry per class index 0 to 3 used below; each starts with weapon 0
        // unlocked and an empty sale-off list.
        db.baseConfig = new Database.Data { character = new Database.Character[4] };
        for (int i = 0; i < 4; i++)
            db.baseConfig.character[i] = new Database.Character { weaponUnlock = new[] { 0 }, weaponSellOff = new int[0] };
        var m = game.AddComponent<Management>();
        var audio = game.AddComponent<Audio>();
        // Each named sound becomes a clip of that name at volume 1.
        audio.sounds = new[] { "Slash Click", "Death", "Count", "Attack Miss", "Attack Hit", "Unique Skill", "Weapon Skill", "Equipment" }
            .Select(n => new Audio.Sound { volume = 1, audioClip = new AudioClip { name = n } }).ToArray();
        // Both sources sit on the Game object; the first added serves music, the second sound
        // effects.
        audio.musicSource = game.AddComponent<AudioSource>();
        audio.soundSource = game.AddComponent<AudioSource>();
        m.tracking = game.AddComponent<Tracking>();
        var input = game.AddComponent<InputFilter>();
        var setting = game.AddComponent<Setting>();
        game.AddComponent<PushNotification>();
        var net = game.AddComponent<CheckInternetCollection>();
        var ranking = game.AddComponent<Ranking>();
        game.AddComponent<GoogleAnalyticsV3>();
        var fb = Obj("FacebookManager", null, typeof(FacebookManager)).GetComponent<FacebookManager>();
        Obj("MyAdvertisement", null, typeof(MyAdvertisement));

        // Prefabs stay inactive; SmartPool activates their clones.
        var zombies = new[] { ZombiePrefab("Zombie", 1, false, false), ZombiePrefab("Zombie Slide", 2, true, false), ZombiePrefab("Zombie Knockback", 2, false, true) };
        var state = ScriptableObject.CreateInstance<State>();
        state.zombies = zombies;
        // Each level gives the zombie length range, the total limit, one spawn rate per zombie
        // prefab in the order above, and movement speed; level 0 rates 10, 0, 0 so it spawns only
        // the basic zombie, while level 2 uses 4, 3, 3 at speed 2.5.
        state.properties = new[] { Level(1, 3, 4, new[] { 10, 0, 0 }, 1.5f), Level(1, 3, 6, new[] { 6, 3, 1 }, 2f), Level(2, 4, 8, new[] { 4, 3, 3 }, 2.5f) };
        var balance = ScriptableObject.CreateInstance<Balance>();
        // Two balance stages, each with its own background: the first starts at difficulty 0 with
        // conditionToUpBalance 300, the second starts at difficulty 1 with 100000, and both raise
        // level after 5, 10 and 15 kills.
        balance.properties = new[] {
            new Balance.Properties { startDifficultLevel = 0, conditionToUpBalance = 300, zombieKillToUpLevel = new[] { 5, 10, 15 }, backgrounds = new[] { Background(0) } },
            new Balance.Properties { startDifficultLevel = 1, conditionToUpBalance = 100000, zombieKillToUpLevel = new[] { 5, 10, 15 }, backgrounds = new[] { Background(1) } } };

        var spawner = Obj("Spawner", null, typeof(ZombieSpawn));
        // SpawnLeft and SpawnRight are children created at the spawner's origin with no offset of
        // their own.
        Set(spawner.GetComponent<ZombieSpawn>(), "state", state, "balance", balance,
            "pointL", Obj("SpawnLeft", spawner.transform).transform, "pointR", Obj("SpawnRight", spawner.transform).transform);
        m.startingPoint = Obj("StartingPoint", null).transform;
        m.gatheringPoint = Obj("GatheringPoint", null).transform;
        // The starting point stays at the world origin and the gathering point sits 2 units to its
        // left.
        m.gatheringPoint.position = new Vector3(-2, 0, 0);

        var hit = Effect("Hit Effect", .5f);
        // fx is indexed like skills below: slot i is the visual effect of character i's skill.
        var fx = new GameObject[4];
        fx[0] = Effect("Agility FX", 1);
        fx[1] = Effect("Armed FX", 1);
        fx[2] = Prefab("Shield FX", typeof(SpriteRenderer), typeof(Animator), typeof(Animate));
        // The Shield FX clip lasts 0.5 s and fires DisableSelf at its very end; Animate plays it
        // under the parameter name Play.
        var clip = new AnimationClip { name = "Play", length = .5f };
        clip.AddEvent(new AnimationEvent { time = .5f, functionName = "DisableSelf" });
        fx[2].GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
        fx[2].GetComponent<Animate>().parameter = "Play";
        fx[3] = Effect("Lightning FX", .6f);
        // The bolt runs from a source 6 units above the effect down to a target at the effect's
        // origin, in 5 sections between 0.05 and 0.2 wide.
        var bolt = fx[3].AddComponent<LightningBolt>();
        bolt.section = 5;
        bolt.minWidth = .05f;
        bolt.maxWidth = .2f;
        bolt.chaosFactor = .3f;
        bolt.sourcePoint = Obj("Source", fx[3].transform).transform;
        bolt.sourcePoint.localPosition = new Vector3(0, 6, 0);
        bolt.targetPoint = Obj("Target", fx[3].transform).transform;
        bolt.lineRendererInner = Obj("Inner", fx[3].transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
        bolt.lineRendererOuter = Obj("Outer", fx[3].transform, typeof(LineRenderer)).GetComponent<LineRenderer>();

        // These four arrays are parallel: index i gives character i's class name, weapon name,
        // skill type and skill value, so i = 1 is Blade Master with Sword and ArmedEnhance at 1.5.
        string[] classes = { "Kungfu Master", "Blade Master", "Dual Blade", "Spear Knight" };
        string[] weapons = { "Glove", "Sword", "Blade", "Spear" };
        Type[] skills = { typeof(AgilityEnhance), typeof(ArmedEnhance), typeof(Invulnerable), typeof(UltimateStrike) };
        float[] effective = { .05f, 1.5f, 0, 2 };
        m.booth = new Management.Booth[4];
        for (int i = 0; i < 4; i++)
        {
            var ch = ScriptableObject.CreateInstance<Character>();
            ch.maxHealth = 5;
            ch.slideRange = 3;
            ch.attackRange = 1.5f;
            ch.stallingTime = .2f;
            // Kill scores rise by class index: 10, 20, 30, 40.
            ch.zombieKillScore = 10 * (i + 1);
            ch.uniqueSkillCooldown = 12;
            ch.weaponSkillCooldown = 20;
            ch.uniqueSkillIcon = Art(classes[i]);
            var eq = ScriptableObject.CreateInstance<Equipment>();
            // Five weapon tiers k = 0 to 4 per character: tier k costs 100k and adds 5k to score
            // and attack range, so "Glove 1" is free and "Spear 5" costs 400.
            eq.attribute = Enumerable.Range(0, 5).Select(k => new Equipment.Attribute {
                price = 100 * k, bonusScore = 5 * k, bonusAttackRange = 5 * k, weaponName = weapons[i] + " " + (k + 1),
                description = weapons[i] + " " + (k + 1), weaponGraphic = Art(weapons[i] + " " + (k + 1)), trailColor = Color.white }).ToArray();

            // skills[i] is attached here by type and read back below through GetComponent<Skill>()
            // to set duration, value and effect.
            var go = Obj(classes[i], null, typeof(BoxCollider2D), typeof(Player), skills[i]);
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("Player");
            var box = go.GetComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.size = new Vector2(1, 2);
            var body = Obj("Body", go.transform, typeof(SpriteRenderer), typeof(Animator));
            var p = go.GetComponent<Player>();
            p.character = ch;
            p.equipment = eq;
            p.hitEffect = hit;
            // Dual Blade (i = 2) gets two Weapon children and the others one; weapon and trail
            // stay index-aligned because both come from the same arms array.
            var arms = Enumerable.Range(0, i == 2 ? 2 : 1).Select(k => Obj("Weapon", body.transform, typeof(SpriteRenderer), typeof(XWeaponTrail))).ToArray();
            p.weapon = arms.Select(a => a.GetComponent<SpriteRenderer>()).ToArray();
            p.trail = arms.Select(a => a.GetComponent<XWeaponTrail>()).ToArray();
            p.slowEffect = Obj("Slow Wave", go.transform, typeof(SpriteRenderer), typeof(Wave));
            var wave = p.slowEffect.GetComponent<Wave>();
            wave.maxScale = 5;
            wave.waveSpeed = 10;
            // The slow wave starts inactive.
            p.slowEffect.SetActive(false);
            var skill = go.GetComponent<Skill>();
            skill.duration = 3;
            skill.effective = effective[i];
            skill.visualFX = fx[i];
            // Only the first three characters get an inactive Aura as maintainFX; Spear Knight,
            // with UltimateStrike, gets none.
            if (i < 3)
            {
                var aura = Obj("Aura", go.transform, typeof(SpriteRenderer));
                aura.SetActive(false);
                Set(skill, "maintainFX", aura);
            }
            // Every character stays inactive, and its booth pairs the player with its equipment
            // under the same index.
            go.SetActive(false);
            m.booth[i] = new Management.Booth { player = p, equipment = eq };
        }

        // Canvas: panels, popups and their named children.
        var canvas = UI("Canvas", null).transform;
        // StartPanel is the only panel created active; every other panel and popup starts hidden.
        var start = Panel("StartPanel", canvas, true);
        net.tapToStart = Btn("Play", start, m.PlayGame);
        // Shop and Ranking start hidden, unlike Play, Music and Sound.
        m.startShopButton = Btn("Shop", start, m.OpenSaleOff, false);
        m.rankingButton = Btn("Ranking", start, m.OpenRank, false);
        var music = Btn("Music", start, setting.MusicToggle);
        var sound = Btn("Sound", start, setting.SoundToggle);
        Set(setting, "musicToggleAnimator", music.AddComponent<Animator>(), "soundToggleAnimator", sound.AddComponent<Animator>());
        net.internetWarning = Label("InternetWarning", start);
        m.startPanel = start.gameObject;

        var tp = Panel("TutorialPanel", canvas);
        var tutorial = tp.gameObject.AddComponent<Tutorial>();
        tutorial.notification = Label("Notification", tp);
        // Both tap buttons advance the tutorial and start hidden, as do the hand images.
        tutorial.tapLeft = Btn("TapLeft", tp, tutorial.NextStep, false);
        tutorial.tapRight = Btn("TapRight", tp, tutorial.NextStep, false);
        tutorial.handLeft = Img("HandLeft", tp, false).gameObject;
        tutorial.handRight = Img("HandRight", tp, false).gameObject;
        tutorial.startedZombie = zombies[0];
        tutorial.normalZombie = zombies[1];
        tutorial.advanceZombie = zombies[2];
        tutorial.leftSpawnPoint = Obj("TutorialSpawnLeft", tp).transform;
        // At x = ±9 the tutorial spawn points lie just outside the roughly ±8.9 visible width.
        tutorial.leftSpawnPoint.position = new Vector3(-9, 0, 0);
        tutorial.rightSpawnPoint = Obj("TutorialSpawnRight", tp).transform;
        tutorial.rightSpawnPoint.position = new Vector3(9, 0, 0);
        m.tutorialPanel = tp.gameObject;

        var gp = Panel("GamePanel", canvas);
        m.currentScore = Label("Score", gp, "0");
        m.currentBlood = Label("Blood", gp, "0");
        m.healthFillBar = Img("Health", gp);
        m.uniqueSkillIcon = Img("UniqueSkill", gp);
        m.uniqueSkillCooldown = Img("UniqueSkillCooldown", gp);
        m.weaponSkillCooldown = Img("WeaponSkillCooldown", gp);
        // Left and Right pass -1 and 1 to InputFilter.Slide.
        Btn("Left", gp, () => input.Slide(-1));
        Btn("Right", gp, () => input.Slide(1));
        Btn("Pause", gp, m.PauseGame);
        m.bloodScreenAnimator = UI("BloodScreen", gp, typeof(Image), typeof(Animator)).GetComponent<Animator>();
        m.frozenScreenAnimator = UI("FrozenScreen", gp, typeof(Image), typeof(Animator)).GetComponent<Animator>();
        m.gamePanel = gp.gameObject;

        var pause = Panel("PausePanel", canvas);
        // Resume calls the same PauseGame method as the Pause button.
        Btn("Resume", pause, m.PauseGame);
        m.pausePanel = pause.gameObject;

        var revive = Panel("RevivePopup", canvas);
        Btn("Revive", revive, m.ApplyRevive);
        Btn("NoThanks", revive, m.CancelRevive);
        m.revivePopup = revive.gameObject;

        var rating = Panel("RatingPopup", canvas);
        m.starRatingAnimator = new Animator[5];
        for (int i = 0; i < 5; i++)
        {
            // stars is a fresh variable each pass, so each lambda keeps its own value: Star3 calls
            // Rating(3); capturing i would make every star call Rating(6).
            int stars = i + 1;
            m.starRatingAnimator[i] = Btn("Star" + stars, rating, () => m.Rating(stars)).AddComponent<Animator>();
        }
        Btn("Later", rating, m.CloseRating);
        m.ratingPopup = rating.gameObject;

        var lose = Panel("LosePanel", canvas);
        m.resultBest = Label("Best", lose);
        m.resultScore = Label("ResultScore", lose);
        m.resultKills = Label("Kills", lose);
        m.resultBlood = Label("ResultBlood", lose);
        // All four result buttons start hidden.
        m.rankButton = Btn("Rank", lose, m.OpenRank, false);
        m.shopButton = Btn("ToShop", lose, m.OpenSaleOff, false);
        m.replayButton = Btn("Replay", lose, m.PlayGame, false);
        m.doubleBlood = Btn("DoubleBlood", lose, m.OpenDoubleBloodPopup, false);
        m.losePanel = lose.gameObject;

        var dbl = Panel("DoublePopup", canvas);
        Btn("WatchDouble", dbl, m.ApplyDoubleBlood);
        Btn("SkipDouble", dbl, m.CancelDoubleBlood);
        m.doublePopup = dbl.gameObject;

        var sale = Panel("SaleOffPopup", canvas);
        m.oldPrice = Label("OldPrice", sale);
        m.newPrice = Label("NewPrice", sale);
        m.discount = Label("Discount", sale);
        m.gloveSellOff = Img("GloveSellOff", sale, false);
        m.swordSellOff = Img("SwordSellOff", sale, false);
        m.bladeSellOff = Img("BladeSellOff", sale, false);
        m.spearSellOff = Img("SpearSellOff", sale, false);
        Btn("WatchSale", sale, m.ApplySaleOff);
        Btn("SkipSale", sale, m.CloseSaleOff);
        m.saleOffPopup = sale.gameObject;

        var shop = Panel("ShopPanel", canvas);
        m.totalBlood = Label("TotalBlood", shop);
        m.description = Label("Description", shop);
        m.enableBorder = Art("Border On");
        m.disableBorder = Art("Border Off");
        // The four character buttons are created with no click listener.
        m.buttons = Enumerable.Range(0, 4).Select(i => Btn("Character" + i, shop, null).GetComponent<Button>()).ToArray();
        m.buyButton = Btn("Buy", shop, m.BuyWeapon);
        // The price text is a child of the Buy button.
        m.priceText = Label("Price", m.buyButton.transform);
        Btn("CloseShop", shop, m.CloseShop);
        for (int i = 0; i < 4; i++)
        {
            var target = UI("Weapons" + i, shop, typeof(InfinityScroll));
            var scroll = target.GetComponent<InfinityScroll>();
            var content = UI("Content", target.transform).GetComponent<RectTransform>();
            for (int k = 0; k < 5; k++)
                UI("Slot" + k, content, typeof(Image)).GetComponent<RectTransform>().anchoredPosition = new Vector2(100 * (k - 2), 0);
            Set(scroll, "itemSpacing", 100f, "scrollSpeed", 20f, "fishEyeRange", 200f, "fishEyeFactor", 1.5f, "content", content);
            // scroll is declared inside the loop, so each pair of buttons steers its own list;
            // Prev passes 1 and Next -1.
            Btn("PrevWeapon", target.transform, () => scroll.Navigation(1));
            Btn("NextWeapon", target.transform, () => scroll.Navigation(-1));
            // Each weapon list starts hidden and is stored in the booth of the same index.
            target.SetActive(false);
            m.booth[i].targetBooth = target;
            m.booth[i].infinityScroll = scroll;
        }
        m.shopPanel = shop.gameObject;

        var rank = Panel("RankPanel", canvas);
        // One Login object is shared by Management and Ranking and calls FacebookLogin.
        m.loginButton = ranking.loginButton = Btn("Login", rank, fb.FacebookLogin);
        Btn("CloseRank", rank, m.CloseRank);
        ranking.rankInfoField = UI("RankInfo", rank);
        ranking.rankContent = UI("RankContent", ranking.rankInfoField.transform);
        // Ten rows, Rank1 to Rank10, with position texts "1" to "10" under RankContent; their
        // parent RankInfo is hidden right after.
        for (int i = 1; i <= 10; i++) Row("Rank" + i, ranking.rankContent.transform, i.ToString());
        ranking.rankInfoField.SetActive(false);
        // The Me row hangs directly under the rank panel with a blank position and, like every
        // row, starts hidden.
        ranking.playerInfoField = Row("Me", rank, "");
        ranking.aslat = new SpriteAtlas();
        m.rankPanel = rank.gameObject;

        m.blur = camera.GetComponent<BlurOptimized>();
        // Sets scoreShowRating on the manager to 100.
        m.scoreShowRating = 100;
    }

    // One leaderboard row: position text, avatar, name text, flag image, score text; starts hidden.
    static GameObject Row(string name, Transform parent, string position)
    {
        var row = UI(name, parent);
        Label(name + " Position", row.transform, position);
        UI(name + " Avatar", row.transform, typeof(RawImage));
        Label(name + " Name", row.transform);
        Img(name + " Flag", row.transform);
        Label(name + " Score", row.transform);
        row.SetActive(false);
        return row;
    }

    /// <summary>
    /// Only lengths, limit, rates and speed differ per level; spawn time stays 3 to 6 and spawn
    /// rate 3 to 5 in every level.
    /// </summary>
    static State.Properties Level(int minLength, int maxLength, int limit, int[] rate, float speed) => new State.Properties {
        minZombieLength = minLength, maxZombieLength = maxLength, zombieTotalLimit = limit, zombieSpawnRate = rate,
        minSpawnTimeTotal = 3, maxSpawnTimeTotal = 6, minZombieSpawnRate = 3, maxZombieSpawnRate = 5, zombieMovementSpeed = speed };

    static GameObject ZombiePrefab(string name, int health, bool slide, bool knockBack)
    {
        var go = Prefab(name, typeof(BoxCollider2D), typeof(Zombie));
        go.layer = LayerMask.NameToLayer("Zombie");
        go.GetComponent<BoxCollider2D>().size = new Vector2(1, 2);
        Obj("Body", go.transform, typeof(SpriteRenderer), typeof(Animator));
        var pips = Obj("Health", go.transform, typeof(ZombieHealth));
        // The health pips sit 1.3 units up, just above the 2-unit-tall collider, which reaches 1
        // unit above the origin.
        pips.transform.localPosition = new Vector3(0, 1.3f, 0);
        Set(pips.GetComponent<ZombieHealth>(), "enableColor", Color.white, "disableColor", Color.black, "healthSprite", Art("Pip"), "healthSpacing", .1f);
        var z = go.GetComponent<Zombie>();
        z.maxHealth = health;
        z.slideRange = 2;
        z.attackSpeed = 1;
        z.attackRange = 1;
        z.slideToBehind = slide;
        z.knockBackOnHit = knockBack;
        z.score = 10;
        // Each zombie gets its own inactive ragdoll prefab named after it; Upper and Lower parts
        // each carry a Blood particle child.
        var ragdoll = Prefab(name + " Ragdoll", typeof(Rigidbody2D), typeof(ParticleSystem), typeof(Ragdoll));
        foreach (var part in new[] { "Upper", "Lower" })
            Obj("Blood", Obj(part, ragdoll.transform, typeof(SpriteRenderer), typeof(HingeJoint2D)).transform, typeof(ParticleSystem));
        Set(ragdoll.GetComponent<Ragdoll>(), "decayTime", .5f, "destructTime", 1f, "particle", ragdoll.GetComponent<ParticleSystem>(),
            "rigidBody2D", ragdoll.GetComponent<Rigidbody2D>());
        z.ragdoll = ragdoll;
        return go;
    }

    static GameObject Background(int level)
    {
        // The sky is set to static scroll, while the ground scrolls at 0.5 across three tiles.
        var go = Prefab("Background " + level);
        var sky = Obj("Sky", go.transform, typeof(Parallax));
        sky.GetComponent<Parallax>().staticScroll = true;
        Obj("Sky Tile", sky.transform, typeof(SpriteRenderer));
        var ground = Obj("Ground", go.transform, typeof(Parallax));
        ground.GetComponent<Parallax>().scrollSpeed = .5f;
        for (int i = 0; i < 3; i++) Obj("Ground Tile", ground.transform, typeof(SpriteRenderer));
        return go;
    }

    static GameObject Effect(string name, float duration)
    {
        var go = Prefab(name, typeof(ParticleSystem), typeof(ParticleDisable));
        // main is a view onto the system's module, and in Unity setting duration through it
        // changes the ParticleSystem itself.
        var main = go.GetComponent<ParticleSystem>().main;
        main.duration = duration;
        return go;
    }

    static GameObject Prefab(string name, params Type[] types)
    {
        var go = Obj(name, null, types);
        // Being inactive, a prefab and its children are not active in the hierarchy, so Commands
        // never lists them on screen.
        go.SetActive(false);
        return go;
    }

    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        var go = new GameObject(name, types);
        // SetParent with false keeps local values, so a new child sits at its parent's origin.
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// RectTransform is put first in the list, ahead of the other requested components.
    /// </summary>
    static GameObject UI(string name, Transform parent, params Type[] types) => Obj(name, parent, types.Prepend(typeof(RectTransform)).ToArray());

    static Transform Panel(string name, Transform canvas, bool active = false)
    {
        var go = UI(name, canvas, typeof(Image));
        go.SetActive(active);
        return go.transform;
    }

    static Text Label(string name, Transform parent, string text = "")
    {
        var label = UI(name, parent, typeof(Text)).GetComponent<Text>();
        label.text = text;
        return label;
    }

    static Image Img(string name, Transform parent, bool active = true)
    {
        var go = UI(name, parent, typeof(Image));
        go.SetActive(active);
        return go.GetComponent<Image>();
    }

    static GameObject Btn(string name, Transform parent, UnityAction click, bool active = true)
    {
        var go = UI(name, parent, typeof(Image), typeof(Button));
        // A null click leaves the button with no listener.
        if (click != null) go.GetComponent<Button>().onClick.AddListener(click);
        go.SetActive(active);
        return go;
    }

    static Sprite Art(string name) => new Sprite { name = name };

    // Sets serialized fields, private ones included, as the inspector does.
    static void Set(object target, params object[] pairs)
    {
        // Arguments alternate field name and value: Set(x, "a", 1f, "b", 2f) writes a = 1 and b =
        // 2. Reflection does not convert values, so a float field needs 2f, not 2.
        for (int i = 0; i < pairs.Length; i += 2)
            target.GetType().GetField((string)pairs[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, pairs[i + 1]);
    }
}
