using System;
using System.Collections.Generic;
using System.Linq;
using MivoNor;
using UnityEngine;

// The build's scenes, as the editor lays them out: their objects and what the inspector sets.
public static class Scenes
{
    /// <summary>
    /// The position in this array is the build index LoadScene takes, and sceneCountInBuildSettings
    /// is its length.
    /// </summary>
    public static readonly Action[] build = { Logo, Game };

    /// <summary>
    /// Name-value pairs that Config copies, in this order, into MoneySetup entries.
    /// </summary>
    static readonly (string, int)[] money =
    {
        ("winBase", 100), ("winForLevel", 50), ("loseBase", 20), ("loseForLevel", 10), ("amazonMoney", 0)
    };

    /// <summary>
    /// Name-value pairs that Config copies, in this order, into ResourceSetup entries.
    /// </summary>
    static readonly (string, float)[] balance =
    {
        ("roundTime", 60), ("dodgeStaminaCost", 10),
        ("upperAttack_staminaCost", 10), ("upperAttack_breakerValue", 15), ("upperAttack_damageValue", 12),
        ("normalAttack_staminaCost", 8), ("normalAttack_breakerValue", 12), ("normalAttack_damageValue", 10),
        ("lowerAttack_staminaCost", 10), ("lowerAttack_breakerValue", 15), ("lowerAttack_damageValue", 12),
        ("upperAttackHeavy_staminaCost", 20), ("upperAttackHeavy_breakerValue", 30), ("upperAttackHeavy_damageValue", 25),
        ("normalAttackHeavy_staminaCost", 18), ("normalAttackHeavy_breakerValue", 25), ("normalAttackHeavy_damageValue", 20),
        ("lowerAttackHeavy_staminaCost", 20), ("lowerAttackHeavy_breakerValue", 30), ("lowerAttackHeavy_damageValue", 25),
        ("healthBase", 100), ("healthForLevel", 10), ("staminaBase", 100), ("staminaForLevel", 10),
        ("staminaRegenPerSecond", 5), ("healthRegenBase", 1), ("healthRegenPerSecondForLevel", 0.5f),
        ("bleedDamageBase", 5), ("bleedDamageForLevel", 2), ("bleedChanceBase", 10), ("bleedChanceForLevel", 20),
        ("bleedDuration", 4), ("armorDamageForLevel", 1), ("weaponDamageForLevel", 2),
        ("critDamageModifier", 2), ("critChanceBase", 5), ("critChanceForLevel", 5)
    };

    static void Logo()
    {
        new GameObject("Logo").AddComponent<SceneSwaper>();
    }

    static void Game()
    {
        // This is where the intro flight ends: CameraIntro lerps the camera from its pose at
        // enable time to this point.
        Transform battleView = Point("BattleView", 0, 2, -6);
        GameObject camera = new GameObject("Main Camera");
        camera.AddComponent<Camera>();
        CameraIntro intro = camera.AddComponent<CameraIntro>();
        // Disabled so the intro does not run on the first frames. BattleManager.StartIntro enables
        // it, which sends OnEnable and records the camera's start pose.
        intro.enabled = false;
        intro.battleView = battleView;
        // With 0.02 s frames, progress grows by 0.02 / 2 = 0.01 a frame, so the flight takes 100
        // frames.
        intro.duration = 2f;

        GameObject managers = new GameObject("Managers");
        MainManager main = managers.AddComponent<MainManager>();
        main.configData = Config();
        main.canvas = new GameObject("Canvas").transform;
        // Screens are bare objects; Program tells them apart by name, for example "BattleGUI" and
        // "AfterFight".
        main.screenMM = new GameObject("MainMenu");
        main.screenFirst = new GameObject("FirstFighter");
        main.screenFighters = new GameObject("Fighters");
        main.screenLocations = new GameObject("Locations");
        main.screenDifficulty = new GameObject("Difficulty");
        main.screenBattleGUI = new GameObject("BattleGUI");
        main.screenAfterFight = new GameObject("AfterFight");
        main.interBlinker = new GameObject("Blinker").AddComponent<BlinkerScript>();
        // The blinker starts inactive. Once it is activated, the next frame runs its Update, which
        // deactivates it again and fires its event, giving one call per activation.
        main.interBlinker.gameObject.SetActive(false);
        main.mainCamera = camera.transform;
        // Camera parking points, one per menu screen. Program.CameraAt matches the camera's
        // position against them, so they must stay at distinct positions.
        main.posMM = Point("MenuPoint", 0, 1, -10);
        main.posFirstLaunch = Point("FirstLaunchPoint", 2, 1, -8);
        main.posSelectFighter_1 = Point("FighterPoint1", -3, 1, -5);
        main.posSelectFighter_2 = Point("FighterPoint2", 0, 1, -5);
        main.posSelectFighter_3 = Point("FighterPoint3", 3, 1, -5);
        main.posLocations = Point("LocationsPoint", 0, 8, -20);
        main.posDifficulty = Point("DifficultyPoint", 0, 3, -12);

        SoundManager sound = managers.AddComponent<SoundManager>();
        sound.musicMenu = new AudioClip { name = "MenuMusic" };
        sound.musicGame = new AudioClip { name = "GameMusic" };
        sound.enemyVolume = 0.7f;

        // Index 0 is Arena, 1 Forest and 2 Castle; SwitchToSelected activates only the selected
        // one.
        managers.AddComponent<LocationsManager>().locations = Blanks("Arena", "Forest", "Castle");
        // Listed in the same order as Config's characters.
        managers.AddComponent<MenuFighters>().fighters = Blanks("MenuKnight", "MenuRogue", "MenuTroll");
        managers.AddComponent<FightersManager>();
        managers.AddComponent<BattleFighters>();
        managers.AddComponent<BattleManager>();
        managers.AddComponent<ResourcesManager>();

        // The settings panel starts hidden; target is the Shade object that Program reads after
        // toggling the panel.
        ShowHide shade = new GameObject("Settings").AddComponent<ShowHide>();
        shade.menu = Blanks("SettingsPanel");
        shade.menu[0].SetActive(false);
        shade.target = new GameObject("Shade");
    }

    static AFConfigData Config()
    {
        // Stats left out stay 0; the Troll, for example, has only health 4 and armor 3, and it is
        // the one character that is not opponentable.
        return new AFConfigData
        {
            characters = new List<CharacterData>
            {
                Character("Knight", true, new Stats { health = 2, endurance = 2, regeneration = 1, bleed = 5, armor = 1, weapon = 2 }),
                Character("Rogue", true, new Stats { health = 1, endurance = 1, regeneration = 1, armor = 1, weapon = 1, crit = 2 }),
                Character("Troll", false, new Stats { health = 4, armor = 3 })
            },
            moneySetup = money.Select(m => new MoneySetup { name = m.Item1, value = m.Item2 }).ToArray(),
            resourceSetup = balance.Select(r => new ResourceSetup { name = r.Item1, value = r.Item2 }).ToArray()
        };
    }

    /// <summary>
    /// Every character is playable and only opponentable varies. Each gets two skins and one clip
    /// per sound kind, so each FighterSounds pick returns that single clip.
    /// </summary>
    static CharacterData Character(string name, bool opponentable, Stats stats)
    {
        return new CharacterData
        {
            myName = name,
            isPlayable = true,
            isOpponentable = opponentable,
            camAdjustmentUpper = 0.4f,
            camAdjustmentLower = -0.3f,
            stats = stats,
            skins = Blanks(name + "Skin0", name + "Skin1").Select(s => s.AddComponent<SkinAddress>().gameObject).ToArray(),
            sounds = new FighterSounds { hits = Clip(name + "Hit"), crits = Clip(name + "Crit"), misses = Clip(name + "Miss") }
        };
    }

    static AudioClip[] Clip(string name)
    {
        return new[] { new AudioClip { name = name } };
    }

    static GameObject[] Blanks(params string[] names)
    {
        // Each name yields a new active object registered in the scene, in argument order.
        return names.Select(n => new GameObject(n)).ToArray();
    }

    static Transform Point(string name, float x, float y, float z)
    {
        // Rotation stays identity, so only position tells points apart.
        Transform point = new GameObject(name).transform;
        point.position = new Vector3(x, y, z);
        return point;
    }
}
