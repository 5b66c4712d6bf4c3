// The scenes as the editor would hold them: objects, prefabs and data assets, built with small
// helpers. No game logic lives here; every behaviour is one of the game's own scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using ObroVik;
using RenvoBex;
using TabTale.Spinner;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds the boot and game scenes from code. Helpers make named objects, sprites, trigger
/// colliders and data assets. BuildGame creates the assets and prefabs first, then the scene
/// objects, then the HUD, and wires the HUD manager last, once every panel exists.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Scene names passed to Engine. Program loads Boot first.
    /// </summary>
    public const string Boot = "Boot";
    public const string Game = "Game2";

    public static void Register()
    {
        // The boot scene holds only a GameInitializer. Scenes are built by these callbacks when
        // Engine loads them, not at registration.
        Engine.RegisterScene(Boot, () => new GameObject("GameInitializer").AddComponent<GameInitializer>());
        Engine.RegisterScene(Game, BuildGame);
    }

    // ------------------------------------------------------------------ helpers

    static GameObject Node(string name, GameObject parent = null, float x = 0, float y = 0, bool ui = false, bool active = true)
    {
        // The RectTransform is added before parenting so UI nodes are rect-based from the start.
        var go = new GameObject(name);
        if (ui) go.AddComponent<RectTransform>();
        // The position below is local to the parent. A HUD child at (0, 200) under a panel at
        // (360, 640) sits at pixel (360, 840).
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        // Objects asked to start hidden are made inactive only after parenting and placing.
        if (!active) go.SetActive(false);
        return go;
    }

    static GameObject Tagged(string name, string tag, GameObject parent, float x = 0, float y = 0)
    {
        var go = Node(name, parent, x, y);
        go.tag = tag;
        return go;
    }

    /// <summary>
    /// A sprite here carries only a name. That name is what `show` reports for images and skin
    /// models.
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }

    static SpriteRenderer Sprite(GameObject go, string art)
    {
        var r = go.AddComponent<SpriteRenderer>();
        r.sprite = Art(art);
        return r;
    }

    static CircleCollider2D Circle(GameObject go, float radius)
    {
        var c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        // Every collider built here is a trigger.
        c.isTrigger = true;
        return c;
    }

    static BoxCollider2D Box(GameObject go, float w, float h)
    {
        var c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.isTrigger = true;
        return c;
    }

    /// <summary>
    /// A straight 0-to-1 ramp, used for every curve field in the scene.
    /// </summary>
    static AnimationCurve Lin() { return AnimationCurve.Linear(0, 0, 1, 1); }

    static T Asset<T>(string name) where T : ScriptableObject
    {
        // Assets are made with CreateInstance and named, so the name can be read back, as `show`
        // does for the current level.
        var a = ScriptableObject.CreateInstance<T>();
        a.name = name;
        return a;
    }

    static AudioClip Clip(string name) { return new AudioClip { name = name }; }

    static AnimationClip Anim(string name, string call, float length = 0.3f)
    {
        // Each clip names the method passed as call, for example AppearAnimationOver for the enemy
        // Appear clip. The length defaults to 0.3 seconds.
        return new AnimationClip { name = name, length = length, functionName = call };
    }

    // UI: positions are screen pixels (720 x 1280, origin bottom left).
    static GameObject Ui(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        return Node(name, parent, x, y, true, active);
    }

    static Image Img(string name, GameObject parent, float x = 0, float y = 0, bool active = true)
    {
        var img = Ui(name, parent, x, y, active).AddComponent<Image>();
        // The sprite is named after its object. Commands.Picture relies on this and reports only
        // sprites whose names were later changed.
        img.sprite = Art(name);
        return img;
    }

    static Text Txt(string name, GameObject parent, string text, float x = 0, float y = 0, bool active = true)
    {
        var t = Ui(name, parent, x, y, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    /// <summary>An image with a caption child, for markers a person should see by their words.</summary>
    static GameObject Marker(string name, GameObject parent, string caption, float x = 0, float y = 0, bool active = true)
    {
        // The caption goes on a child named Label, which is where Commands.Label looks.
        var img = Img(name, parent, x, y, active);
        Txt("Label", img.gameObject, caption);
        return img.gameObject;
    }

    static Button Btn(string name, GameObject parent, string label, UnityAction onClick, float x = 0, float y = 0, bool active = true)
    {
        var go = Ui(name, parent, x, y, active);
        go.AddComponent<Image>().sprite = Art(name);
        var b = go.AddComponent<Button>();
        // Listeners may be null. The lambdas passed by BuildGame read hud only when clicked, after
        // it has been assigned.
        if (onClick != null) b.onClick.AddListener(onClick);
        Txt("Label", go, label);
        return b;
    }

    static Toggle Tgl(string name, GameObject parent, string label, bool isOn, UnityAction<bool> onChange, float x = 0, float y = 0)
    {
        var go = Ui(name, parent, x, y);
        var t = go.AddComponent<Toggle>();
        // isOn is set before the listener is added, so the starting value cannot reach the
        // handler.
        t.isOn = isOn;
        if (onChange != null) t.onValueChanged.AddListener(onChange);
        Txt("Label", go, label);
        return t;
    }

    static InputField Field(string name, GameObject parent, UnityAction<string> onEndEdit, float x = 0, float y = 0)
    {
        var go = Ui(name, parent, x, y);
        var f = go.AddComponent<InputField>();
        // The text is emptied before the end-edit listener is attached.
        f.text = string.Empty;
        if (onEndEdit != null) f.onEndEdit.AddListener(onEndEdit);
        return f;
    }

    // ------------------------------------------------------------------ the game scene

    static void BuildGame()
    {
        // ---- data assets
        var flow = Asset<ScriptableFlow>("FlowData");
        // The flow data skips the start sequence, keeps the end sequence, allows one revive and
        // allows pausing.
        flow.skipStartSequence = true;
        flow.skipEndSequence = false;
        flow.allowedRevives = 1;
        flow.allowPause = true;

        var hudData = Asset<ScriptableHud>("HudData");
        hudData.showLevel = true;
        hudData.showCoins = true;
        hudData.scorePrefix = "Score: ";
        hudData.overlayScorePrefix = string.Empty;
        hudData.bestScorePrefix = "Best: ";
        hudData.accumulatedScorePrefix = "Total: ";
        hudData.showMenuButtonsPanel = true;
        hudData.skipScoreOverlay = false;
        // The coin reward matches the "+10" caption on CoinsVideoButton.
        hudData.gameoverRvCoinReward = 10;

        var general = Asset<ScriptableGeneralData>("GeneralParams");
        // These are tuning values for the revive countdown, reward timings and the background
        // switch.
        general.reviveCounterSeconds = 5;
        general.reviveMinScoreRequirement = 3;
        general.enemyDelayAfterRevive = 3;
        general.rewardSteadyTime = 3;
        general.rewardBlinkTime = 2;
        general.rewardMoveTime = 0.5f;
        general.rewardMinMove = 0.5f;
        general.rewardMaxMove = 1.5f;
        general.rewardMagnetizedMoveTime = 2;
        general.bgSwitchTime = 1;
        // Left at its defaults. The data holder gets both general assets, and `show` reads
        // maxHealth from this current one.
        var currentGeneral = Asset<ScriptableGeneralData>("CurrentGeneralParams");

        var currency = Asset<ScriptableCurrency>("CurrencyData");
        // A single currency, Coins, starting at 120.
        currency.Currencies = new List<ScriptableCurrencyType> { new ScriptableCurrencyType { name = "Coins", initValue = 120 } };

        var rewards = Asset<ScriptableRewards>("RewardsData");
        // The reward chances total 100: 75 for one coin and 25 for ten energy.
        rewards.items = new List<ScriptableReward>
        {
            new ScriptableReward { type = ScriptableReward.Type.Coins, value = 1, chance = 75 },
            new ScriptableReward { type = ScriptableReward.Type.Energy, value = 10, chance = 25 },
        };

        var sounds = Asset<ScriptableSounds>("SoundsData");
        sounds.menuMusic = Clip("MenuMusic");
        sounds.runMusic = Clip("RunMusic");
        sounds.pauseDialogMusic = Clip("PauseMusic");
        sounds.loseDialogMusic = Clip("LoseMusic");
        sounds.startRunMusic = Clip("StartRunMusic");
        sounds.endRunMusic = Clip("EndRunMusic");
        sounds.switchLevelMusic = Clip("SwitchLevelMusic");
        sounds.debugSound = Clip("DebugBeep");
        // Each sound id gets two clips named id plus 1 and 2, such as ButtonClick1 and
        // ButtonClick2.
        sounds.sounds = new[]
        {
            "ButtonClick", "PanelOpen", "PanelClose", "Buy", "PurchaseFail", "StartSpin", "StopSpin",
            "MonsterPop", "EnemyDeath", "DrawSpear", "SpearHit", "ThrowSpear", "BombThrow", "BombFuze",
            "BombExplosion", "ShieldOn", "ShieldOff", "CollectCoins", "CollectEnergy",
        }.Select(id => new ScriptableClipList { id = id, clips = new List<AudioClip> { Clip(id + "1"), Clip(id + "2") } }).ToList();

        var stats = Asset<ScriptableStatistics>("StatisticsData");
        // The three flags choose whether the stat counts in total, per run and in a row.
        Func<string, bool, bool, bool, ScriptableStat> stat = (id, acc, run, row) =>
            new ScriptableStat { id = id, countAccumulate = acc, countPerRun = run, countInRow = row };
        // The kind string sets exactly one of inRun, inRow or accumulated for "run", "row" or
        // "acc". Any other string sets none.
        Func<string, ScriptableCondition.Condition, int, string, ScriptableCondition> cond = (id, c, v, kind) =>
            new ScriptableCondition { id = id, condition = c, value = v, inRun = kind == "run", inRow = kind == "row", accumulated = kind == "acc" };
        Func<string, ScriptableCondition[], ScriptableAchiv> achiv = (id, cs) => new ScriptableAchiv { id = id, conditions = cs.ToList() };
        var GTE = ScriptableCondition.Condition.GTE;
        // Stat ids are the names the achievement conditions below refer to.
        stats.statCategories = new List<ScriptableStatCategory>
        {
            new ScriptableStatCategory { id = "Kills", stats = new List<ScriptableStat> {
                stat("KillAnyEnemy", true, true, true), stat("KillBasicEnemy", true, true, false),
                stat("KillAnyShielder", true, true, true), stat("KillBomber", true, true, false),
                stat("KillSpearer", true, true, false) } },
            new ScriptableStatCategory { id = "Loot", stats = new List<ScriptableStat> {
                stat("CollectCoins", true, true, false), stat("CollectEnergy", true, true, false) } },
            new ScriptableStatCategory { id = "Play", stats = new List<ScriptableStat> {
                stat("EnterLevel", true, true, false), stat("Explosion", true, true, false),
                stat("LoseEnergy", true, true, false), stat("StopRotating", true, true, false),
                stat("UnlockSkin", true, false, false) } },
        };
        // Each achievement has one GTE condition on a stat above. For example, FiveKillsInRun
        // needs KillAnyEnemy of at least 5 within a run.
        stats.achivCategories = new List<ScriptableAchivCategory>
        {
            new ScriptableAchivCategory { id = "Kills", achivs = new List<ScriptableAchiv> {
                achiv("FirstBlood", new[] { cond("KillAnyEnemy", GTE, 1, "acc") }),
                achiv("FiveKillsInRun", new[] { cond("KillAnyEnemy", GTE, 5, "run") }),
                achiv("ThreeShieldersInRow", new[] { cond("KillAnyShielder", GTE, 3, "row") }),
                achiv("SpearHunter", new[] { cond("KillSpearer", GTE, 1, "acc") }),
                achiv("BomberHunter", new[] { cond("KillBomber", GTE, 1, "acc") }),
                achiv("BasicTen", new[] { cond("KillBasicEnemy", GTE, 10, "acc") }) } },
            new ScriptableAchivCategory { id = "Play", achivs = new List<ScriptableAchiv> {
                achiv("NextLevel", new[] { cond("EnterLevel", GTE, 1, "run") }),
                achiv("Collector", new[] { cond("CollectCoins", GTE, 20, "acc") }),
                achiv("Healer", new[] { cond("CollectEnergy", GTE, 10, "acc") }),
                achiv("Boom", new[] { cond("Explosion", GTE, 1, "acc") }),
                achiv("Bruised", new[] { cond("LoseEnergy", GTE, 100, "acc") }),
                achiv("Dizzy", new[] { cond("StopRotating", GTE, 1, "acc") }),
                achiv("Fashion", new[] { cond("UnlockSkin", GTE, 1, "acc") }) } },
        };

        var achievements = Asset<ScriptableAchivements>("AchivementsData");
        // The achievement events are score thresholds within a run, in a row without dying, and
        // accumulated.
        achievements.events = new List<ScriptableAchivementEvent>
        {
            new ScriptableAchivementEvent { id = "Score", achivements = new List<ScriptableAchivement> {
                new ScriptableAchivement { id = "Score10", description = "Score 10 in a run", value = 10, inRun = true },
                new ScriptableAchivement { id = "Score25", description = "Score 25 in a run", value = 25, inRun = true } } },
            new ScriptableAchivementEvent { id = "ScoreInRow", achivements = new List<ScriptableAchivement> {
                new ScriptableAchivement { id = "ScoreInRow5", description = "5 points without dying", value = 5, inARow = true, inRun = true } } },
            new ScriptableAchivementEvent { id = "AccumulatedScore", achivements = new List<ScriptableAchivement> {
                new ScriptableAchivement { id = "Total100", description = "100 points in all", value = 100 } } },
        };

        // ---- prefabs: particles, projectiles, loot
        Func<string, float, GameObject> particles = (name, life) =>
        {
            // Each particle prefab is a ParticleBehavior with the given lifetime and a child
            // holding the ParticleSystem.
            var p = Engine.Prefab(name);
            p.AddComponent<ParticleBehavior>().lifetime = life;
            Node("Particles", p).AddComponent<ParticleSystem>();
            return p;
        };
        var deathParticles = particles("DeathParticles", 1f);
        var dustParticles = particles("DustParticles", 0.5f);
        var hitParticles = particles("HitParticles", 0.5f);
        var reviveParticles = particles("ReviveParticles", 1f);

        var explosion = Engine.Prefab("Explosion");
        explosion.tag = "Explosion";
        // The explosion deals 20 damage through a trigger circle of radius 1 and is tagged
        // Explosion.
        explosion.AddComponent<ExplosionBehaviour>().explosionDamage = 20;
        explosion.AddComponent<ParticleBehavior>().lifetime = 0.5f;   // the blast clears itself
        Circle(explosion, 1f);
        Node("Fire", explosion).AddComponent<ParticleSystem>();

        var spear = Engine.Prefab("ThrownSpear");
        spear.tag = "Spear";
        Sprite(spear, "spear");
        // The spear is a thin 0.1 by 0.6 trigger box that reports its own collisions.
        Box(spear, 0.1f, 0.6f);
        spear.AddComponent<CollisionReporter2D>();
        var spearMove = spear.AddComponent<ThrownSpearBehaviour>();
        spearMove.spearChangeSpeedtimeCurve = Lin();

        var bomb = Engine.Prefab("ThrownBomb");
        bomb.tag = "Bomb";
        Circle(bomb, 0.2f);
        var bombBody = Node("BombBody", bomb);
        Sprite(bombBody, "bomb");
        var bombMove = bomb.AddComponent<ThrownBombBehaviour>();
        // The bomb's sprite is on the child BombBody, passed as bombObject. The fuse timer is 1
        // second, and the explosion prefab above is what it spawns.
        bombMove.bombObject = bombBody;
        bombMove.explosionPrefab = explosion;
        bombMove.bombThrowTime = Lin();
        bombMove.bombTimer = 1f;

        Func<string, string, GameObject> loot = (name, tag) =>
        {
            // Coin and Energy share this build. The sprite sits on a child named Sprite, and the
            // tag decides how `show` labels the loot.
            var l = Engine.Prefab(name);
            l.tag = tag;
            Circle(l, 0.2f);
            var holder = l.AddComponent<RewardHolder>();
            holder.rewardSpriteRenderer = Sprite(Node("Sprite", l), name);
            holder.moveCurve = Lin();
            holder.magnetSpeedCurve = Lin();
            return l;
        };
        var coin = loot("Coin", "RewardCoins");
        var energy = loot("Energy", "RewardEnergy");

        // One reward generator prefab is shared by every enemy through EnemyCollideBehaviour.
        var rewardGenerator = Engine.Prefab("RewardGenerator").AddComponent<RewardGenerator>();
        rewardGenerator.coinPrefab = coin;
        rewardGenerator.energyPrefab = energy;
        rewardGenerator.rewardsData = rewards;

        // ---- prefabs: enemies (velocities are per frame, at 30 frames a second)
        var enemyAnimations = new RuntimeAnimatorController
        {
            name = "EnemyAnimations",
            defaultClip = Anim("Appear", "AppearAnimationOver"),
            triggers = new Dictionary<string, AnimationClip>
            {
                { "Respawn", Anim("Appear", "AppearAnimationOver") },
                { "Throw", Anim("Throw", "ThrowAnimationOver") },
                { "NewItem", Anim("Reload", "ReloadAnimationOver") },
                { "ArmorOn", Anim("ArmorOn", "ArmorAnimationOver") },
                { "ArmorOff", Anim("ArmorOff", "ArmorAnimationOver") },
            },
        };

        // At 30 frames a second, a charge speed of 0.1 a frame is 3 world units a second.
        var charger = Enemy<ChargeBehaviour>("Charger", enemyAnimations, rewardGenerator, (b, body) =>
        {
            b.rotateCurve = Lin();
            b.chargeCurve = Lin();
            b.chargeMaxSpeed = 0.1f;
        });
        // Sideways at 0.05 a frame is 1.5 units a second. Advancing at 0.08 a frame is 2.4 units a
        // second.
        var encircler = Enemy<EncircleBehaviour>("Encircler", enemyAnimations, rewardGenerator, (b, body) =>
        {
            b.rotateCurve = Lin();
            b.sideWalkCurve = Lin();
            b.advanceCurve = Lin();
            b.sideWalkMaxSpeed = 0.05f;
            b.advanceMaxSpeed = 0.08f;
        });
        // Thrown spears fly at 0.12 to 0.2 a frame, that is 3.6 to 6 units a second, and deal 20
        // damage. The spear in hand sits at (0.3, 0.3) on the body, and the perk list is Spear.
        var spearman = Enemy<SpearBehaviour>("Spearman", enemyAnimations, rewardGenerator, (b, body) =>
        {
            b.rotateCurve = Lin();
            b.advanceCurve = Lin();
            b.advanceMaxSpeed = 0.08f;
            b.maxSpearSpeed = 0.2f;
            b.minSpearSpeed = 0.12f;
            b.spearDamage = 20;
            b.spearPrefab = spear;
            b.mySpear = Node("SpearInHand", body, 0.3f, 0.3f);
            Sprite(b.mySpear, "spear");
        }, "Spear");
        // The bomber has a thrown speed up to 0.1 a frame, 20 damage, a bomb in hand at (0.3, 0.3)
        // on the body, and the perk Bomb.
        var bomber = Enemy<BombBehaviour>("Bomber", enemyAnimations, rewardGenerator, (b, body) =>
        {
            b.rotateCurve = Lin();
            b.advanceCurve = Lin();
            b.advanceMaxSpeed = 0.08f;
            b.maxbombSpeed = 0.1f;
            b.bombDamage = 20;
            b.bombPrefab = bomb;
            b.mybomb = Node("BombInHand", body, 0.3f, 0.3f);
            Sprite(b.mybomb, "bomb");
        }, "Bomb");
        Func<GameObject, GameObject> shield = body =>
        {
            // The shield sits 0.45 units above the body's centre, is tagged EnemyShield and starts
            // inactive. `show` prints `shield up` once it is active.
            var s = Tagged("Shield", "EnemyShield", body, 0, 0.45f);
            Sprite(s, "shield");
            Box(s, 0.9f, 0.25f);
            s.SetActive(false);
            return s;
        };
        // Both bunker kinds get their own shield and the perk Shield. The second version adds a
        // bunkerTime of 1 second.
        var bunker = Enemy<BunkerBehaviour>("Bunker", enemyAnimations, rewardGenerator, (b, body) =>
        {
            b.rotateCurve = Lin();
            b.advanceCurve = Lin();
            b.advanceMaxSpeed = 0.08f;
            b.shieldObject = shield(body);
        }, "Shield");
        var bunker2 = Enemy<BunkerBehaviour_ver2>("BunkerV2", enemyAnimations, rewardGenerator, (b, body) =>
        {
            b.rotateCurve = Lin();
            b.advanceCurve = Lin();
            b.advanceMaxSpeed = 0.08f;
            b.bunkerTime = 1f;
            b.shieldObject = shield(body);
        }, "Shield");

        // ---- prefabs: waves (spawn points: enemy, x, y, time, rotation mode)
        var toPlayer = EnemySpawnPoint.StartingRotationMode.TowardsPlayer;
        var random = EnemySpawnPoint.StartingRotationMode.Random;
        var fixedRot = EnemySpawnPoint.StartingRotationMode.SpawnPointRotation;
        // Each tuple gives enemy prefab, x, y, spawn time and rotation mode. The first wave is one
        // charger at (0, 4) after 0.5 seconds.
        var firstWave = Wave("WaveFirstRun", Tuple.Create(charger, 0f, 4f, 0.5f, toPlayer));
        // Each wave's second enemy arrives later than its first, at 1 or 1.5 seconds against 0.1.
        var waveChargers = Wave("WaveChargers", Tuple.Create(charger, -3f, 4f, 0.1f, toPlayer), Tuple.Create(charger, 3f, 4f, 1f, fixedRot));
        var waveEncircle = Wave("WaveEncircle", Tuple.Create(encircler, 0f, 5f, 0.1f, random), Tuple.Create(charger, -3f, -5f, 1.5f, toPlayer));
        var waveSpear = Wave("WaveSpear", Tuple.Create(spearman, 3f, -4f, 0.1f, toPlayer), Tuple.Create(charger, -3f, 4f, 1f, fixedRot));
        var waveBomb = Wave("WaveBomb", Tuple.Create(bomber, -3f, -4f, 0.1f, toPlayer), Tuple.Create(charger, 3f, 4f, 1f, toPlayer));
        var waveBunker = Wave("WaveBunker", Tuple.Create(bunker, 0f, 5f, 0.1f, toPlayer), Tuple.Create(encircler, 3f, -4f, 1f, random));
        var waveBunker2 = Wave("WaveBunkerV2", Tuple.Create(bunker2, 3f, 4f, 0.1f, toPlayer), Tuple.Create(charger, -3f, -4f, 1f, toPlayer));

        // Parameters are the name, enemy cap, score to pass, the minimum and maximum seconds
        // between waves, and the weighted wave list.
        Func<string, int, int, float, float, ScriptableWave[], ScriptableLevel> level = (name, maxEnemies, toPass, minGap, maxGap, waves) =>
        {
            var l = Asset<ScriptableLevel>(name);
            l.maxEnemiesOnScreen = maxEnemies;
            l.scoreToPass = toPass;
            l.timeBetweenWavesMin = minGap;
            l.timeBetweenWavesMax = maxGap;
            l.weightedWaves = waves.ToList();
            return l;
        };
        // Each weighted entry pairs a chance with one or more wave prefabs.
        Func<int, GameObject[], ScriptableWave> weighted = (chance, prefabs) => new ScriptableWave { chance = chance, wavePrefabs = prefabs.ToList() };
        // Level 1: at most 3 enemies on screen, 5 points to pass, 3 to 5 seconds between waves,
        // and weights of 40, 30 and 30.
        var level1 = level("Level1", 3, 5, 3, 5, new[]
        {
            weighted(40, new[] { waveChargers }),
            weighted(30, new[] { waveEncircle }),
            weighted(30, new[] { waveSpear }),
        });
        // Level 2: four entries at 25 each. Two of them hold a pair of wave prefabs.
        var level2 = level("Level2", 4, 8, 3, 5, new[]
        {
            weighted(25, new[] { waveBomb }),
            weighted(25, new[] { waveBunker, waveBunker2 }),
            weighted(25, new[] { waveSpear }),
            weighted(25, new[] { waveChargers, waveEncircle }),
        });
        // The final level has no waves and zero values. It is not in the levels list, and the
        // level manager receives it separately.
        var finalLevel = level("FinalLevel", 3, 0, 0, 0, new ScriptableWave[0]);
        var levels = Asset<ScriptableLevels>("LevelsData");
        levels.levels = new List<ScriptableLevel> { level1, level2 };

        // ---- prefabs: skins, skin menu item, backgrounds
        Func<string, GameObject> skinModel = name =>
        {
            // Skin prefabs and sprites share the name Skin plus the skin's name.
            var s = Engine.Prefab("Skin" + name);
            Sprite(s, "Skin" + name);
            return s;
        };
        var skins = Asset<ScriptableSkins>("SkinsData");
        // Ninja5 costs 0 and starts purchased. Samurai costs 50 and shows a sale banner. Viking
        // costs 500.
        skins.skins = new List<ScriptableSkin>
        {
            new ScriptableSkin { skinName = "Ninja5", skinImage = Art("Ninja5"), gamePrefab = skinModel("Ninja5"), cost = 0, isPurchased = true },
            new ScriptableSkin { skinName = "Samurai", skinImage = Art("Samurai"), gamePrefab = skinModel("Samurai"), cost = 50, showSaleBanner = true },
            new ScriptableSkin { skinName = "Viking", skinImage = Art("Viking"), gamePrefab = skinModel("Viking"), cost = 500 },
        };

        // One menu entry prefab. Its Button and SkinItemUpdater sit on the same root, so each
        // copy's click reaches that copy's updater.
        var skinItem = Engine.Prefab("SkinItem");
        skinItem.AddComponent<RectTransform>();
        skinItem.AddComponent<Image>();
        var itemButton = skinItem.AddComponent<Button>();
        var itemUpdater = skinItem.AddComponent<SkinItemUpdater>();
        itemButton.onClick.AddListener(itemUpdater.SkinClicked);      // copies call their own item
        itemUpdater.skinButton = itemButton;
        // The state markers carry Label captions so `show` prints them as words. Owned and Locked
        // share one spot.
        itemUpdater.displayedImage = Marker("Displayed", skinItem, "displayed", 0, 60);
        itemUpdater.selectedImage = Marker("Selected", skinItem, "selected", 0, 40);
        itemUpdater.skinImage = Marker("Owned", skinItem, "owned", 0, 0);
        itemUpdater.skinLockedImage = Marker("Locked", skinItem, "locked", 0, 0);
        itemUpdater.saleBannerImage = Marker("SaleBanner", skinItem, "SALE", 0, 80);
        itemUpdater.pricePanel = Img("PricePanel", skinItem, 0, -60).gameObject;
        itemUpdater.priceText = Txt("PriceText", itemUpdater.pricePanel, "0");
        // The two coin images overlap at the same spot on the price panel.
        itemUpdater.coinsBlue = Img("CoinsBlue", itemUpdater.pricePanel, 30, 0).gameObject;
        itemUpdater.coinsWhite = Img("CoinsWhite", itemUpdater.pricePanel, 30, 0).gameObject;

        // Six background prefabs, all named BG_ plus a place. The BG_ prefix is what
        // Commands.World lists.
        var backgrounds = new[] { "Meadow", "Desert", "Snow", "Lava", "Night", "Beach" }.Select(n =>
        {
            var bg = Engine.Prefab("BG_" + n);
            Sprite(bg, "BG_" + n);
            return bg;
        }).ToList();

        // ---- scene objects, in the order their Awake needs them
        var psdk = Node("PSDKSupport").AddComponent<PublishingService>();

        // The game manager components share one object, named by the TTags constant, with the data
        // holder added first.
        var manager = Node(TTags.TTGameManager);
        var dataHolder = manager.AddComponent<TTDataHolder>();
        dataHolder.hudData = hudData;
        dataHolder.flowData = flow;
        dataHolder.skinsData = skins;
        dataHolder.achivementsData = achievements;
        dataHolder.statisticsData = stats;
        dataHolder.generalData = general;
        dataHolder.currentGeneralData = currentGeneral;
        dataHolder.soundsData = sounds;
        dataHolder.levelsData = levels;
        // The current level starts as Level1, whose name `show` prints on its status line.
        dataHolder.currentLevel = level1;
        manager.AddComponent<TTGameFlow>().flowData = flow;
        manager.AddComponent<TTScoreManager>();
        manager.AddComponent<TTCurrencyManager>().scriptableCurrency = currency;
        var playerState = manager.AddComponent<PlayerState>();
        var skinsManager = manager.AddComponent<TTSkinsManager>();
        manager.AddComponent<TTStatisticsManager>();
        manager.AddComponent<TTAchivementsManager>();

        var audioGo = Node("TTAudioManager");
        var audio = audioGo.AddComponent<TTAudioManager>();
        // The audio source is what `show` reads for the music entry.
        audio.audioSource = audioGo.AddComponent<AudioSource>();
        audio.yanniOrLaurel = Clip("VoteMusic");
        audioGo.AddComponent<AudioListener>();

        var debugManager = Node("TTDebugManager").AddComponent<TTDebugManager>();

        var cameraGo = Node("Main Camera", null, 0, 0);
        // The camera sits at z -10, behind the 2D scene objects at z 0.
        cameraGo.transform.position = new Vector3(0, 0, -10);
        cameraGo.tag = "MainCamera";
        var camera = cameraGo.AddComponent<Camera>();
        camera.orthographic = true;
        camera.orthographicSize = 8;        // 9 x 16 world units on screen, 80 pixels a unit
        cameraGo.AddComponent<AudioListener>();

        // Arena: its scale is its size in world units. Walls sit just outside it.
        var arena = Node("Arena", null, 0, -0.5f, ui: true).GetComponent<RectTransform>();
        // With its centre at y -0.5, a scale of 8 by 13 makes the arena span x -4 to 4 and y -7 to
        // 6. Each wall is 1 unit thick: left spans -5 to -4, top 6 to 7, bottom -8 to -7. The side
        // walls span y -8 to 7.
        arena.localScale = new Vector3(8, 13, 1);
        Box(Tagged("WallLeft", "Wall", null, -4.5f, -0.5f), 1, 15);
        Box(Tagged("WallRight", "Wall", null, 4.5f, -0.5f), 1, 15);
        Box(Tagged("WallTop", "Wall", null, 0, 6.5f), 10, 1);
        Box(Tagged("WallBottom", "Wall", null, 0, -7.5f), 10, 1);

        var backgroundGo = Node("Background");
        var background = backgroundGo.AddComponent<Background>();
        background.backgroundPrefabs = backgrounds;
        // These positions lie beyond the 9 by 16 unit view (half sizes 4.5 and 8) on each side.
        background.positionLeft = Node("PositionLeft", backgroundGo, -10, 0);
        background.positionRight = Node("PositionRight", backgroundGo, 10, 0);
        background.positionUp = Node("PositionUp", backgroundGo, 0, 17);
        background.positionDown = Node("PositionDown", backgroundGo, 0, -17);
        background.wipeCurve = Lin();

        var spinnerActivator = Node("SpinnerActivator", null, 0, 0);
        Sprite(spinnerActivator, "SpinnerGlow");

        var spinner = Node("Spinner", null, 0, 0);
        // Spin, drag and input abilities share the spinner root. The drag ability is given the
        // input listener below.
        var spin = spinner.AddComponent<SpinAbility>();
        var drag = spinner.AddComponent<MoveDragAbility>();
        var input = spinner.AddComponent<InputListener>();
        spinner.AddComponent<ScaleOnStartAbility>().scaleCurve = Lin();
        var blade = Tagged("Collider", "PlayerBlade", spinner);       // its x scale is the blade's diameter
        Circle(blade, 0.5f);
        blade.AddComponent<CollisionReporter2D>();
        // Three trigger circles sit on the spinner: the blade at radius 0.5, the magnet at 1.5 and
        // the reward killer at 0.6.
        var magnetGo = Tagged("Magnet", "Magnet", spinner);
        Circle(magnetGo, 1.5f);
        magnetGo.AddComponent<CollisionReporter2D>();
        var magnet = magnetGo.AddComponent<MagnetHolder>();
        magnet.magnetParticles = Node("MagnetParticles", magnetGo);
        magnet.magnetParticles.AddComponent<ParticleSystem>();
        var killer = Tagged("RewardKiller", "RewardKiller", spinner);
        Circle(killer, 0.6f);
        killer.AddComponent<CollisionReporter2D>();
        var blades = Node("Blades", spinner);
        // The blades' animator has no triggers. Its SkinHolder points at the Blades object itself.
        blades.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController
        {
            name = "SpinnerAnimations",
            triggers = new Dictionary<string, AnimationClip>(),
        };
        blades.AddComponent<SkinHolder>().spinner = blades;
        // The Yanny and Laurel models start inactive. `show` lists them only when active.
        spin.yannyGO = Node("YannyModel", spinner, active: false);
        Sprite(spin.yannyGO, "Yanny");
        spin.laurelGO = Node("LaurelModel", spinner, active: false);
        Sprite(spin.laurelGO, "Laurel");
        spin.hitCurve = Lin();
        spin.startspinCurve = Lin();
        spin.dieCurve = Lin();
        drag.inputListener = input;
        drag.startPosition = Vector3.zero;

        // The player state holds the spinner and the arena RectTransform.
        playerState.spinner = spinner;
        playerState.arena = arena;

        var pm = Node("PM").AddComponent<PM>();
        // PM receives the four particle prefabs here. Its extra-life indicator is assigned later,
        // once the HUD exists.
        pm.deathParticles = deathParticles;
        pm.dustParticles = dustParticles;
        pm.hitParticles = hitParticles;
        pm.reviveParticles = reviveParticles;

        var enemyManager = Node("EnemyManager").AddComponent<EnemyManager>();
        enemyManager.firstWavePrefab = firstWave;
        // Enemy manager cap of 3, matching Level1. Its revive countdown text is set in the HUD
        // section.
        enemyManager.maxEnemies = 3;

        var levelManager = Node("LevelManager").AddComponent<TTLevelManager>();
        levelManager.finalLevel = finalLevel;
        levelManager.enemyManager = enemyManager;

        // ---- HUD (screen pixels). Buttons call the HUD manager, which is made after its panels.
        TTHudManager hud = null;
        // Named Canvas because Commands finds every control under an object of exactly that name.
        var canvas = Ui("Canvas", null);

        // HUD panel positions are absolute pixels. 360, 640 is the centre of a 720 by 1280 screen.
        var vote = Ui("VotePanel", canvas, 360, 640);
        Txt("VoteTitle", vote, "Yanny or Laurel? What do you hear?", 0, 200);
        Btn("VoteForYannyButton", vote, "Yanny", () => hud.VoteForYannyButtonClicked(), -150, 0);
        Btn("VoteForLaurelButton", vote, "Laurel", () => hud.VoteForLaurelButtonClicked(), 150, 0);

        var menu = Ui("MenuPanel", canvas);
        var main = Ui("MainPanel", menu, 360, 900);
        // Team titles and stars start hidden, overlapping at the same height.
        var yannyTitle = Txt("YannyTitle", main, "Team Yanny", 0, 250, false).gameObject;
        var laurelTitle = Txt("LaurelTitle", main, "Team Laurel", 0, 250, false).gameObject;
        var yannyStar = Marker("YannyStar", main, "* Yanny *", -200, 250, false);
        var laurelStar = Marker("LaurelStar", main, "* Laurel *", 200, 250, false);
        var bestScore = Txt("BestScoreText", main, "", 0, 180);
        var menuCoins = Txt("MenuCurrencyText", main, "", 250, 330);
        var menuSkin = Img("SelectedSkin", main, 0, 80);
        var menuSkinHolder = menuSkin.gameObject.AddComponent<SkinHolder>();
        // A UI skin holder on the menu image, marked isUi and pointing at its own object.
        menuSkinHolder.isUi = true;
        menuSkinHolder.spinner = menuSkin.gameObject;
        // The BG/FillPanel layout is what Commands.Effects reads, and the fill starts at 0.
        var unlockBar = Ui("LevelUnlockBar", main, 0, 20);
        unlockBar.AddComponent<LevelUnlockProgressBar>();
        var unlockBg = Img("BG", unlockBar);
        Txt("Text", unlockBg.gameObject, "");
        Img("FillPanel", unlockBg.gameObject).fillAmount = 0;
        Btn("PlayButton", main, "Play", () => hud.PlayButtonClicked(), 0, -400);

        var left = Ui("LeftButtonsPanel", menu, 80, 640);
        Btn("SkinsButton", left, "Skins", () => hud.SkinsButtonClicked(), 0, 200);
        var powerupsButton = Btn("PowerupsButton", left, "Power-ups", () => hud.PowerupsButtonClicked(), 0, 100).gameObject;
        Btn("SettingsButton", left, "Settings", () => hud.SettingsButtonClicked(), 0, 0);
        Btn("LeaderboardButton", left, "Leaderboard", () => hud.LeaderboardButtonClicked(), 0, -100);
        Btn("AchievementsButton", left, "Achievements", () => hud.AchivementsButtonClicked(), 0, -200);

        var right = Ui("RightButtonsPanel", menu, 640, 640);
        var social = Btn("SocialConnectButton", right, "Log In", () => hud.SocialConnectButtonClicked(), 0, 250);
        Btn("ShareButton", right, "Share", () => hud.ShareButtonClicked(), 0, 150);
        Btn("MoreAppsButton", right, "More Apps", () => hud.MoreAppsClicked(), 0, 50);
        Btn("RateUsButton", right, "Rate Us", () => hud.RateUsButtonClicked(), 0, -50);
        var noAds = Btn("NoAdsButton", right, "No Ads", () => hud.PurchaseNoAdsButtonClicked(), 0, -150).gameObject;
        var restore = Btn("RestorePurchasesButton", right, "Restore", () => hud.RestorePurchases(), 0, -250).gameObject;

        var bottom = Ui("BottomButtonsPanel", menu, 360, 100);
        Btn("StoreButton", bottom, "Store", () => hud.StoreButtonClicked(), -250, 0);
        // These two buttons call the ForParents component's methods directly, not through the HUD
        // manager.
        var parents = Ui("ForParents", bottom, 0, 0).AddComponent<ForParentsButtons>();
        Btn("TermsOfUseButton", parents.gameObject, "Terms of Use", parents.TermsOfUseButton, -80, 0);
        Btn("PrivacyPolicyButton", parents.gameObject, "Privacy Policy", parents.PrivacyPolicyButton, 80, 0);
        var quality = Ui("QualityButton", bottom, 250, 0);
        // Built by hand rather than with Btn. The click goes to the quality component, and its
        // Label starts empty.
        quality.AddComponent<Image>();
        var qualityButton = quality.AddComponent<QualitySettingsButton>();
        quality.AddComponent<Button>().onClick.AddListener(qualityButton.IncreaseQualityLevel);
        Txt("Label", quality, "");

        // Power-up ownership markers start hidden.
        var ownMagnet = Marker("OwnMagnetPanel", menu, "Magnet ready", 360, 300, false);
        var ownExtraLife = Marker("OwnExtraLifePanel", menu, "Extra life ready", 360, 250, false);

        var game = Ui("GamePanel", canvas);
        var scorePanel = Ui("ScorePanel", game, 360, 1220);
        var score = Txt("ScoreText", scorePanel, "", 0, 0);
        var gameCoins = Txt("GameCurrencyText", scorePanel, "", 200, 0);
        var meterGo = Ui("SpeedMeter", game, 100, 1220);
        var meter = meterGo.AddComponent<SpeedMeter>();
        // The dial runs from 90 to -90 degrees. The background starts fully transparent, and
        // `show` prints its alpha as the flash value.
        meter.minAngle = 90;
        meter.maxAngle = -90;
        meter.bg = Img("BG", meterGo);
        meter.bg.color = new Color(1, 1, 1, 0);
        meter.dialCenter = Img("Dial", meterGo).gameObject;
        meter.speedText = Txt("SpeedText", meterGo, "100");
        meter.scaleCurve = Lin();
        var pause = Btn("PauseButton", game, "Pause", () => hud.PauseButtonClicked(), 660, 1220).gameObject;
        // The extra-life indicator starts hidden and belongs to PM.
        pm.extraLifeIndicator = Marker("ExtraLifeIndicator", game, "Extra life", 600, 1150, false);
        // The drag hint starts hidden. `show` reports it when the drag ability's hint object is
        // active.
        drag.hintObj = Txt("DragHint", game, "Touch and drag the spinner", 360, 200, false).gameObject;
        enemyManager.reviveCountdownText = Txt("ReviveCountdownText", game, "", 360, 640);
        // RunBanner and PlayTip are the targets of the hide helpers set up below.
        var runBanner = Txt("RunBanner", game, "Kill them all!", 360, 1150).gameObject;
        var playTip = Txt("PlayTip", game, "Escape pauses", 360, 1100).gameObject;

        // The pause mask and pause panel start hidden.
        var pauseMask = Img("PauseMask", canvas, 360, 640, false).gameObject;
        var pausePanel = Ui("PausePanel", canvas, 360, 640, false);
        Txt("PauseTitle", pausePanel, "Paused", 0, 200);
        Btn("ResumeButton", pausePanel, "Resume", () => hud.ResumeButtonClicked(), 0, 50);
        Btn("HomeButton", pausePanel, "Home", () => hud.HomeButtonClicked(), 0, -50);
        Btn("PauseSettingsButton", pausePanel, "Settings", () => hud.SettingsButtonClicked(), 0, -150);

        var lose = Ui("LosePanel", canvas, 360, 640, false);
        Txt("LoseTitle", lose, "Continue?", 0, 250);
        var countdownGo = Ui("ReviveCountdown", lose, 0, 80);
        // The revive bar's Front fill starts full. SpinnerCenter is given to the bar.
        var countdown = countdownGo.AddComponent<ReviveCountdownProgressBar>();
        Txt("Text", countdownGo, "");
        Img("Front", countdownGo).fillAmount = 1;
        countdown.spinnerCenter = Img("SpinnerCenter", countdownGo).gameObject;
        Btn("WatchVideoButton", lose, "Watch a video to continue", () => hud.WatchRVForContinueButtonClicked(), 0, -100);

        // Unlike the other dialogs, the gameover panel is created active.
        var gameover = Ui("GameoverPanel", canvas, 360, 640);
        var scoreOver = Txt("ScoreGameoverText", gameover, "", 0, 350);
        var bestOver = Txt("BestScoreGameoverText", gameover, "", 0, 290);
        var yannyPercent = Txt("YannyPercentText", gameover, "", -200, 150);
        var laurelPercent = Txt("LaurelPercentText", gameover, "", 200, 150);
        var percentSlider = Ui("PercentSlider", gameover, 0, 100).AddComponent<Slider>();
        Btn("CloseGameoverButton", gameover, "Close", () => hud.CloesGameoverButtonClicked(), 250, 500);
        Btn("RestartButton", gameover, "Restart", () => hud.RestartButtonClicked(), 0, -100);
        // This button's Label text is handed to the HUD manager as coinRvButtonText.
        var coinVideo = Btn("CoinsVideoButton", gameover, "+10", () => hud.WatchRVForCoinsButtonClicked(), 0, -220);
        Btn("GameoverSettingsButton", gameover, "Settings", () => hud.SettingsButtonClicked(), 0, -340);

        var skinsPanel = Ui("SkinsPanel", canvas, 360, 640, false);
        Txt("SkinsTitle", skinsPanel, "Skins", 0, 550);
        var skinsContent = Ui("SkinsContent", skinsPanel, 0, 200);
        var displayed = Img("DisplayedSkin", skinsPanel, 0, -100);
        // Select and Purchase share one spot. Both are given to the skins menu and to the skins
        // manager.
        var select = Btn("SelectSkinButton", skinsPanel, "Select", () => hud.SelectSkinButtonClicked(), 0, -300).gameObject;
        var purchase = Btn("PurchaseSkinButton", skinsPanel, "Purchase", () => hud.PurchaseSkinButtonClicked(), 0, -300).gameObject;
        Btn("SkinBackButton", skinsPanel, "Back", () => hud.SkinBackButtonClicked(), -250, 550);
        var skinsMenu = skinsPanel.AddComponent<SkinsMenuManager>();
        skinsMenu.selectButton = select;
        skinsMenu.purchaseButton = purchase;
        skinsMenu.selectedBG = displayed.gameObject;
        // The skins menu starts with an empty item list, and the skins manager gets the item
        // prefab and the content holder.
        skinsMenu.skinItems = new List<GameObject>();
        skinsManager.menuSkinItemPrefab = skinItem;
        skinsManager.menuSkinsContent = skinsContent;
        skinsManager.menuDisplayedSpinner = displayed.gameObject;
        skinsManager.selectButton = select;
        skinsManager.purchaseButton = purchase;

        var powerupsMask = Img("PowerupsMask", canvas, 360, 640, false).gameObject;
        var powerups = Ui("PowerupsDialog", canvas, 360, 640, false);
        powerups.AddComponent<PowerupManager>();
        Txt("PowerupsTitle", powerups, "Power-ups", 0, 300);
        var magnetPrice = Txt("MagnetPriceText", powerups, "", -150, 150);
        var magnetBuy = Btn("PurchaseMagnetButton", powerups, "Magnet", () => hud.PurchaseMagnetButtonClicked(), 100, 150);
        var lifePrice = Txt("ExtraLifePriceText", powerups, "", -150, 50);
        var lifeBuy = Btn("PurchaseExtraLifeButton", powerups, "Extra life", () => hud.PurchaseExtraLifeButtonClicked(), 100, 50);
        // This price text is written once from the asset here. Unlike the magnet and extra-life
        // prices, it is not handed to the HUD manager.
        Txt("DoubleCoinsPriceText", powerups, general.boostCostDoubleCoin.ToString(), -150, -50);
        var doubleBuy = Btn("PurchaseDoubleCoinsButton", powerups, "Double coins", () => hud.PurcahseDoubleCoinsButtonClicked(), 100, -50);
        // Closing calls the same handler as the Power-ups button that opened the dialog.
        Btn("ClosePowerupsButton", powerups, "Close", () => hud.PowerupsButtonClicked(), 0, -200);

        var settingsMask = Img("SettingsMask", canvas, 360, 640, false).gameObject;
        var settings = Ui("SettingsDialog", canvas, 360, 640, false);
        Txt("SettingsTitle", settings, "Settings", 0, 250);
        // All three settings toggles start on.
        var musicToggle = Tgl("MusicToggle", settings, "Music", true, on => hud.MusicToggleChanged(on), 0, 100).gameObject;
        var soundToggle = Tgl("SoundToggle", settings, "Sound", true, on => hud.SoundToggleChanged(on), 0, 0).gameObject;
        var vibrateToggle = Tgl("VibrateToggle", settings, "Vibration", true, on => hud.VibeToggleChanged(on), 0, -100).gameObject;
        Btn("RestoreButton", settings, "Restore purchases", () => hud.RestorePurchases(), 0, -175);
        // Closing calls the same handler as the buttons that open settings.
        Btn("CloseSettingsButton", settings, "Close", () => hud.SettingsButtonClicked(), 0, -250);

        Btn("DebugButton", canvas, "Debug", () => hud.DebugButtonClicked(), 680, 40);
        var debug = Ui("DebugDialog", canvas, 360, 640, false);
        // The dialog gets a function, not the manager, so its buttons fetch hud when clicked.
        BuildDebugDialog(debug, () => hud);

        // A red overlay at alpha 0. `show` mentions it only once the alpha exceeds 0.001.
        var overlayImg = Img("ScreenOverlay", canvas, 360, 640);
        overlayImg.color = new Color(1, 0, 0, 0);
        overlayImg.gameObject.AddComponent<CameraHitOverlayEffect>().img = overlayImg;
        var banner = Img("BannerSpace", canvas, 360, 20).gameObject;
        Txt("LoadingText", canvas, "Loading...", 360, 640).gameObject.AddComponent<HideOnStart>();
        var logo = Txt("MenuLogo", canvas, "SPINNER: YANNY vs LAUREL", 360, 1240).gameObject;
        // One holder object carries the three hide helpers, each with its own target.
        var helpers = Node("HideHelpers", canvas);
        helpers.AddComponent<HideInMenu>().target = runBanner;
        helpers.AddComponent<HideInRun>().target = logo;
        helpers.AddComponent<HideInPause>().target = playTip;

        // ---- the HUD manager, with every panel in place
        var hudGo = Node("TTHudManager");
        // From here on the button lambdas can reach the manager. Before this, a click would find
        // hud null.
        hud = hudGo.AddComponent<TTHudManager>();
        hud.menuHud = menu;
        hud.gameHud = game;
        hud.gameoverHud = gameover;
        hud.voteHud = vote;
        hud.skinsHud = skinsPanel;
        hud.settingsDialog = settings;
        hud.loseDialog = lose;
        hud.debugDialog = debug;
        hud.powerupsDialog = powerups;
        hud.leftButtonsPanel = left;
        hud.rightButtonsPanel = right;
        hud.bottomButtonsPanel = bottom;
        hud.mainPanel = main;
        hud.speedMeter = meterGo;
        hud.scorePanel = scorePanel;
        hud.pauseButton = pause;
        hud.bannerSpace = banner;
        hud.pauseMaskPanel = pauseMask;
        hud.pausePanel = pausePanel;
        hud.powerupsButton = powerupsButton;
        hud.soundToggle = soundToggle;
        hud.musicToggle = musicToggle;
        hud.vibrateToggle = vibrateToggle;
        hud.socialConenctButton = social.gameObject;
        hud.restorePurchasesButton = restore;
        hud.noAdsButton = noAds;
        hud.reviveCounter = countdown;
        hud.scoreText = score;
        hud.bestScoreText = bestScore;
        hud.menuCurrencyText = menuCoins;
        hud.gameCurrencyText = gameCoins;
        hud.yannyPercentText = yannyPercent;
        hud.laurelPercentText = laurelPercent;
        hud.percentSlideImage = percentSlider;
        hud.bestScoreGameoverText = bestOver;
        hud.scoreGameoverText = scoreOver;
        hud.powerupMagnetPriceText = magnetPrice;
        hud.powerupExtralifePriceText = lifePrice;
        hud.purchaseMagnetButton = magnetBuy;
        hud.purchaseExtraLifeButton = lifeBuy;
        hud.purchaseDoubleCoinsButton = doubleBuy;
        hud.ownMagnetPanel = ownMagnet;
        hud.ownExtraLifePanel = ownExtraLife;
        hud.powerupsMask = powerupsMask;
        hud.settingsMask = settingsMask;
        hud.gsdkSupport = psdk;
        hud.yannyTitleGO = yannyTitle;
        hud.laurelTitleGO = laurelTitle;
        hud.yannyStarGO = yannyStar;
        hud.laurelStarGO = laurelStar;
        // Both Find calls rely on Btn having created a Label child.
        hud.socialConnectText = social.transform.Find("Label").GetComponent<Text>();
        hud.coinRvButtonText = coinVideo.transform.Find("Label").GetComponent<Text>();
        hud.YannyColor = new Color(0.2f, 0.5f, 1f);
        hud.LaurelColor = new Color(1f, 0.4f, 0.6f);
        // The HUD manager shares the spinner's input listener with the drag ability.
        hud.inputListener = input;
        hud.SpinnerActivatorGO = spinnerActivator;
    }

    /// <summary>
    /// Debug dialog: run actions, one live-tuning panel of each kind, saved setups, the debug data
    /// panel (freezes time), a trigger toggle, the pooled-object counter and the quality button.
    /// </summary>
    static void BuildDebugDialog(GameObject debug, Func<TTHudManager> hud)
    {
        // Each row is placed in pixels relative to the dialog centre.
        Txt("DebugTitle", debug, "Debug", 0, 560);
        Btn("DebugLoseButton", debug, "Lose", () => hud().DebugLoseGameClicked(), -250, 480);
        Btn("DebugWinButton", debug, "Win level", () => hud().DebugWinGameClicked(), -80, 480);
        Btn("DebugEarnButton", debug, "Earn 200", () => hud().DebugEarnButtonClicked(), 80, 480);
        Btn("DebugPayButton", debug, "Pay 1", () => hud().DebugPayButtonClicked(), 250, 480);
        Btn("DebugGiveScoreButton", debug, "Give score", () => hud().DebugGiveScoreButtonClicked(), 0, 400);

        // Parameter panels: the panel name after its prefix (or before "TogglePanel") names the
        // live general-data field it tunes.
        var free = Ui("FreeParamPanelgameSpeed", debug, 0, 300).AddComponent<FreeParamPanelController>();
        Txt("Name", free.gameObject, "gameSpeed", -200, 0);
        // The field calls ValueChanged on end edit, which `type` in Commands triggers.
        Field("Input", free.gameObject, free.ValueChanged, 100, 0);

        // Here the tuned name, invincibleMode, comes before the TogglePanel suffix.
        var toggle = Ui("invincibleModeTogglePanel", debug, 0, 220).AddComponent<TogglePanelController>();
        Tgl("Toggle", toggle.gameObject, "invincibleMode", false, toggle.ToggleValueChanged, 100, 0);

        var plusMinus = Ui("PlusMinusPanelmaxHealth", debug, 0, 140).AddComponent<PlusMinusPanelController>();
        Txt("Name", plusMinus.gameObject, "maxHealth", -200, 0);
        Btn("Minus", plusMinus.gameObject, "-", plusMinus.MinusButtonClicked, 50, 0);
        Btn("Plus", plusMinus.gameObject, "+", plusMinus.PlusButtonClicked, 150, 0);

        // The options are size factors. Index 1 is "1", the starting choice.
        var drop = Ui("DropListPanelspinnerSizeFactor", debug, 0, 60).AddComponent<DropDownPanelController>();
        Txt("Name", drop.gameObject, "spinnerSizeFactor", -200, 0);
        var dropdown = Ui("Dropdown", drop.gameObject, 100, 0).AddComponent<Dropdown>();
        dropdown.options = new[] { "0.75", "1", "1.25", "1.5" }.Select(o => new Dropdown.OptionData(o)).ToList();
        // The value is set before the listener is attached, so the start choice does not call
        // ValueChanged. `choose Dropdown 1` then reports it as already chosen.
        dropdown.value = 1;
        dropdown.onValueChanged.AddListener(drop.ValueChanged);

        var save = Ui("SavePanel", debug, 0, -40).AddComponent<SavePanelControl>();
        Txt("Name", save.gameObject, "Save setup as", -200, 0);
        // The save and load panels act on end edit, with the typed name as argument.
        Field("Input", save.gameObject, save.Save, 100, 0);
        var load = Ui("LoadPanel", debug, 0, -120).AddComponent<LoadPanelControl>();
        Txt("Name", load.gameObject, "Load setup", -200, 0);
        Field("Input", load.gameObject, load.Load, 100, 0);

        var data = Ui("DebugData", debug, 0, -220).AddComponent<DebugData>();
        // The data panel starts hidden under DebugData. The open and close buttons call the
        // component's methods directly.
        data.panel = Ui("DebugDataPanel", data.gameObject, 0, -60, false);
        Txt("Frozen", data.panel, "Time frozen");
        Btn("CloseDebugDataButton", data.panel, "Unfreeze", data.ClosePanel, 0, -50);
        data.openPanelButton = Btn("OpenDebugDataButton", data.gameObject, "Freeze time", data.OpenPanel);

        // The grid is parented to the dialog's parent, the canvas, so it can show while the dialog
        // is hidden. It starts inactive.
        var grid = Txt("DebugGrid", debug.transform.parent.gameObject, "[debug grid]", 360, 700, false).gameObject;
        var trigger = Ui("DebugTrigger", debug, 0, -380).AddComponent<DebugTriggerObject>();
        trigger.activateObject = grid;
        // The grid toggle has no listener here. The trigger object is given the grid as the object
        // it activates.
        Tgl("DebugGridToggle", trigger.gameObject, "Show debug grid", false, null);

        // The counter text starts at `objects: 0` and carries the ObjectCounter component.
        Txt("ObjectCounter", debug, "objects: 0", -200, -460).gameObject.AddComponent<ObjectCounter>();
        Btn("CloseDebugButton", debug, "Close", () => hud().DebugButtonClicked(), 200, -460);
    }

    /// <summary>
    /// Builds an enemy prefab. The root holds the behaviour, mover, collision and appearance
    /// scripts. A Shadow child and an EnemyObject body hold the sprite, animator and colliders.
    /// setup runs last, so it sees the shared wiring and can add parts under the body.
    /// </summary>
    static GameObject Enemy<T>(string name, RuntimeAnimatorController animations, RewardGenerator loot, Action<T, GameObject> setup, params string[] perks)
        where T : EnemyBehaviour
    {
        var root = Engine.Prefab(name);
        var behaviour = root.AddComponent<T>();
        root.AddComponent<EnemyMover>();
        var collide = root.AddComponent<EnemyCollideBehaviour>();
        var appear = root.AddComponent<ShadowAppearBehaviour>();
        var shadow = Node("Shadow", root);
        // The shadow starts fully transparent.
        Sprite(shadow, "shadow").color = new Color(0, 0, 0, 0);
        var body = Node("EnemyObject", root);
        Sprite(body, name);
        var animator = body.AddComponent<Animator>();
        animator.runtimeAnimatorController = animations;
        var enemyAnimator = body.AddComponent<EnemyAnimator>();
        // The Flesh hit circle of radius 0.35 sits inside the 0.6 PersonalSpace circle. Only the
        // latter reports collisions.
        Circle(Tagged("Flesh", "EnemyFlesh", body), 0.35f);
        var space = Tagged("PersonalSpace", "EnemyPersonalSpace", body);
        Circle(space, 0.6f);
        space.AddComponent<CollisionReporter2D>();

        behaviour.enemyPerks = perks.ToList();
        behaviour.enemyCollideBehaviour = collide;
        behaviour.animator = animator;
        behaviour.enemyAnimator = enemyAnimator;
        collide.animator = animator;
        collide.enemyAnimator = enemyAnimator;
        collide.rewardGeneratorPrefab = loot;
        collide.shieldPushCurve = Lin();
        // Each kill scores 1 and drops 3 loot through the shared reward generator.
        collide.score = 1;
        collide.lootAmount = 3;
        appear.enemyAnimator = enemyAnimator;
        appear.animator = animator;
        appear.appearEase = Lin();
        // The behaviour and its body object are passed on for the per-type fields.
        setup(behaviour, body);
        return root;
    }

    static GameObject Wave(string name, params Tuple<GameObject, float, float, float, EnemySpawnPoint.StartingRotationMode>[] points)
    {
        var wave = Engine.Prefab(name);
        wave.AddComponent<EnemyWave>();
        int i = 0;
        foreach (var p in points)
        {
            // Spawn points are numbered from 1 (SpawnPoint1, SpawnPoint2), placed at the tuple's x
            // and y inside the wave.
            var point = Node("SpawnPoint" + (++i), wave, p.Item2, p.Item3).AddComponent<EnemySpawnPoint>();
            point.enemyPrefab = p.Item1;
            point.time = p.Item4;      // a spawn point with time 0 never fires, so times start at 0.1
            point.startingRotationMode = p.Item5;
            point.transform.rotation = Quaternion.Euler(0, 0, 180);    // faces down the arena
        }
        return wave;
    }
}
