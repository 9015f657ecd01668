/*
 * Drives the game through its scenes one engine frame at a time and checks menus, balance data,
 * combat resources, rounds, rewards and small helper components. Most tests start from LoadGame,
 * which clears PlayerPrefs and loads build scene 1 directly; Start instead goes through scene 0
 * and its SceneSwaper. Tap and ToFight then move MainManager between screens, and Balance reads
 * tuning values by name from AFConfigData.config.resourceSetup. All tests share static singletons
 * and PlayerPrefs, so the assembly attribute turns off parallel test runs.
 */
using System.Linq;
using MivoNor;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    [Fact]
    public void Start()
    {
        // The saved money is written before scene 0 loads, and the test expects it to show up as
        // MainManager.money. MainManager.Instance is only read after NextScene and one more frame.
        PlayerPrefs.SetInt("Money", 70);
        Engine.scenes = Scenes.build;
        SceneManager.LoadScene(0);
        Engine.Frame();
        Object.FindObjectOfType<SceneSwaper>().NextScene();
        Engine.Frame();
        MainManager main = MainManager.Instance;

        Assert.Equal("MainMenu", main.currentScreen.name);
        Assert.True(Playing(SoundManager.Instance.musicMenu));
        Assert.Equal(main.posMM.position, main.mainCamera.position);
        Assert.Equal(0, LocationsManager.Instance.displayedLocation);
        Assert.True(LocationsManager.Instance.locations[0].activeSelf && !LocationsManager.Instance.locations[1].activeSelf);
        Assert.Equal(70, main.money);
    }

    [Fact]
    public void BalanceReachesTheManagers()
    {
        MainManager main = LoadGame();
        // The five moneySetup values must appear in this order: win base, win per level, lose
        // base, lose per level, then amazonMoney.
        Assert.Equal(main.configData.moneySetup.Select(m => m.value), new[] { main.winBase, main.winForLevel, main.loseBase, main.loseForLevel, main.amazonMoney });

        // With health 2, P1 health should be healthBase + 2 × healthForLevel. Armor has no base
        // term, so armor 2 gives 2 × armorDamageForLevel. The AI gets empty Stats, so its health
        // is expected to be healthBase alone.
        ResourcesManager.Instance.NewRound(new Stats { health = 2, endurance = 3, bleed = 1, armor = 2, crit = 1 }, new Stats());
        FighterResource p1 = ResourcesManager.Instance.resourceP1;
        Assert.Equal(Balance("healthBase") + 2 * Balance("healthForLevel"), p1.health);
        Assert.Equal(Balance("staminaBase") + 3 * Balance("staminaForLevel"), p1.stamina);
        Assert.Equal(Balance("bleedChanceBase") + Balance("bleedChanceForLevel"), p1.bleedChance);
        Assert.Equal(2 * Balance("armorDamageForLevel"), p1.armorModifier);
        Assert.Equal(Balance("critChanceBase") + Balance("critChanceForLevel"), p1.critChance);
        Assert.Equal(Balance("healthBase"), ResourcesManager.Instance.resourceAI.health);
    }

    [Fact]
    public void MenuWalkThroughTheBlinker()
    {
        MainManager main = LoadGame();
        Tap(main, main.screenFirst);
        Assert.Equal("FirstFighter", main.currentScreen.name);
        Tap(main, main.screenFighters);
        // The camera moves toward posSelectFighter_1 over several frames, so it has not arrived
        // after one frame but has after 60.
        Assert.NotEqual(main.posSelectFighter_1.position, main.mainCamera.position);
        Engine.Frames(60);
        Assert.Equal(main.posSelectFighter_1.position, main.mainCamera.position);

        // The selected menu fighter becomes idFighterP1 when Locations opens, and all fighter
        // previews are expected to be hidden by then.
        FightersManager.Instance.selectedFighter = 1;
        Tap(main, main.screenLocations);
        Assert.Equal("Locations", main.currentScreen.name);
        Assert.Equal(1, main.idFighterP1);
        Assert.DoesNotContain(MenuFighters.Instance.fighters, f => f.activeSelf);

        Tap(main, main.screenDifficulty);
        Assert.Equal("Difficulty", main.currentScreen.name);
        Assert.Equal(0, main.idFighterAI);

        Tap(main, main.screenMM);
        Assert.Equal("MainMenu", main.currentScreen.name);
        // After this walk-through, the same screenFirst tap is expected to open Fighters instead
        // of FirstFighter.
        Tap(main, main.screenFirst);
        Assert.Equal("Fighters", main.currentScreen.name);
    }

    [Fact]
    public void FightStart()
    {
        MainManager main = LoadGame();
        // P1 stays on fighter 0, so skin 1 should give the object name "KnightSkin1". The AI name
        // is built the same way: character name + "Skin" + skin id.
        main.idSkinP1 = 1;
        ToFight(main);
        CharacterData enemy = AFConfigData.config.characters[main.idFighterAI];
        CameraIntro intro = Camera.main.GetComponent<CameraIntro>();

        Assert.Equal("BattleGUI", main.currentScreen.name);
        Assert.Equal("KnightSkin1", BattleP1.Instance.gameObject.name);
        Assert.Equal(enemy.myName + "Skin" + main.idSkinAI, BattleAI.Instance.gameObject.name);
        Assert.True(BattleP1.Instance.gameObject.activeSelf && BattleAI.Instance.gameObject.activeSelf);
        Assert.Same(AFConfigData.config.characters[0].sounds, SoundManager.Instance.playerSound);
        Assert.Same(enemy.sounds, SoundManager.Instance.enemySound);
        Assert.True(Playing(SoundManager.Instance.musicGame) && !Playing(SoundManager.Instance.musicMenu));
        Assert.True(intro.enabled);
        ResourcesManager r = ResourcesManager.Instance;
        // The getters return fractions of the maximum, so 1f means full health and full stamina
        // for both fighters.
        Assert.Equal(new[] { 1f, 1f, 1f, 1f }, new[] { r.GetHealthP1(), r.GetStaminaP1(), r.GetHealthAI(), r.GetStaminaAI() });

        // 110 frames are enough for the camera intro to finish and disable itself, leaving the
        // camera at battleView.
        Engine.Frames(110);
        Assert.False(intro.enabled);
        Assert.Equal(intro.battleView.position, main.mainCamera.position);
    }

    [Fact]
    public void Combat()
    {
        ToFight(LoadGame());
        ResourcesManager r = ResourcesManager.Instance;
        FighterResource p1 = r.resourceP1, ai = r.resourceAI;
        float maxHealth = p1.health, maxStamina = p1.stamina, health = ai.health;
        // Crit and bleed are set to 0 so the first hit has no random part. Expected damage is hit
        // minus the AI's armorModifier. With crit forced to 100, hit is first multiplied by
        // critDamageModifier, and armor is subtracted afterwards.
        float hit = Balance("normalAttack_damageValue") + p1.weaponModifier;
        p1.critChance = 0;
        p1.bleedChance = 0;
        r.ApplyDamageToAI(StanceType.Normal, false, out bool alive);
        Assert.Equal(health - hit + ai.armorModifier, ai.health);
        Assert.True(alive && !r.IsBleedingAI());
        p1.critChance = 100;
        health = ai.health;
        r.ApplyDamageToAI(StanceType.Normal, false, out alive);
        Assert.Equal(health - hit * Balance("critDamageModifier") + ai.armorModifier, ai.health);

        p1.critChance = 0;
        health = ai.health;
        // The AI starts at 50 stamina. The first blocked heavy upper attack costs
        // upperAttackHeavy_breakerValue stamina and no health. The second block is expected to
        // leave stamina at 0 and let half of the armored damage through.
        ai.stamina = 50;
        r.ProcessBlockForAI(StanceType.Upper, true, out alive);
        Assert.Equal(50 - Balance("upperAttackHeavy_breakerValue"), ai.stamina);
        Assert.Equal(health, ai.health);
        r.ProcessBlockForAI(StanceType.Upper, true, out alive);
        Assert.Equal(0, ai.stamina);
        Assert.Equal(health - (Balance("upperAttackHeavy_damageValue") + p1.weaponModifier - ai.armorModifier) / 2, ai.health);

        // With stamina one below the normal attack cost, neither an attack nor a dodge is allowed,
        // and UseStaminaForAttackP1 leaves stamina unchanged. With stamina exactly at the dodge
        // cost, a dodge brings it to 0.
        p1.stamina = Balance("normalAttack_staminaCost") - 1;
        Assert.False(r.IsEnoughStaminaForAttackP1(StanceType.Normal, false) || r.IsEnoughStaminaForDodgeP1());
        r.UseStaminaForAttackP1(StanceType.Normal, false);
        Assert.Equal(Balance("normalAttack_staminaCost") - 1, p1.stamina);
        p1.stamina = Balance("dodgeStaminaCost");
        r.UseStaminaForDodgeP1();
        Assert.Equal(0, p1.stamina);

        // AI health is raised to 100 so bleed ticks cannot end the round, and a bleed chance of
        // 100 makes the hit start bleeding. The bleed should end after bleedDuration / frameTime
        // frames; for example, 3 seconds at 1/60 s per frame is 180 frames.
        ai.health = 100;
        p1.bleedChance = 100;
        r.ApplyDamageToAI(StanceType.Normal, false, out alive);
        health = ai.health;
        Engine.Frame();
        Assert.True(r.IsBleedingAI() && ai.health < health);
        Engine.Frames((int)(Balance("bleedDuration") / Engine.frameTime));
        Assert.False(r.IsBleedingAI());

        // Starting 0.01 below the maximum, one frame of regeneration should stop exactly at the
        // maximum and not go past it.
        p1.health = maxHealth - 0.01f;
        p1.stamina = maxStamina - 0.01f;
        Engine.Frame();
        Assert.Equal(maxHealth, p1.health);
        Assert.Equal(maxStamina, p1.stamina);
    }

    [Fact]
    public void Rounds()
    {
        MainManager main = ToFight(LoadGame());
        ResourcesManager r = ResourcesManager.Instance;
        // Rounds go as follows: P1 bleeds out (round 2), the AI bleeds out (round 3), then P1
        // bleeds out again. Losing two rounds ends the battle on AfterFight with both fighters
        // destroyed.
        Engine.Frames(110);
        BleedOut(r.resourceP1);
        Assert.Equal(2, main.currentRound);
        Assert.False(Camera.main.GetComponent<CameraIntro>().enabled);
        // A new round resets P1 to full health and does not replay the camera intro.
        Assert.True(BattleP1.Instance && r.GetHealthP1() == 1f);

        BleedOut(r.resourceAI);
        Assert.Equal(3, main.currentRound);
        BleedOut(r.resourceP1);
        Assert.Equal("AfterFight", main.currentScreen.name);
        Assert.False(main.playerWonBattle);
        Assert.True(BattleP1.Instance == null && BattleAI.Instance == null);
    }

    [Fact]
    public void MoneyAfterABattle()
    {
        MainManager main = LoadGame();
        // LoadGame cleared PlayerPrefs, so money starts at 0. A win at difficulty 1 pays winBase +
        // winForLevel and raises MaxDifficulty to 2, and a second win does not raise it again. A
        // loss at difficulty 2 pays loseBase + 2 × loseForLevel. The total below adds two wins,
        // the loss and 30, and is also expected in the "Money" pref.
        main.playerWonBattle = true;
        main.battleDifficulty = 1;
        Assert.Equal(main.winBase + main.winForLevel, main.EndBattleMoney());
        Assert.Equal(2, PlayerPrefs.GetInt("MaxDifficulty", 1));
        main.EndBattleMoney();
        Assert.Equal(2, PlayerPrefs.GetInt("MaxDifficulty", 1));

        main.playerWonBattle = false;
        main.battleDifficulty = 2;
        Assert.Equal(main.loseBase + 2 * main.loseForLevel, main.EndBattleMoney());
        Assert.Equal(2, PlayerPrefs.GetInt("MaxDifficulty", 1));
        main.RewardMoney(30);
        int expected = 2 * (main.winBase + main.winForLevel) + main.loseBase + 2 * main.loseForLevel + 30;
        Assert.Equal(expected, main.money);
        Assert.Equal(expected, PlayerPrefs.GetInt("Money", 0));
    }

    [Fact]
    public void ReplayAndBackToFighterSelect()
    {
        MainManager main = ToFight(LoadGame());
        CameraIntro intro = Camera.main.GetComponent<CameraIntro>();
        Engine.Frames(110);
        BleedOut(ResourcesManager.Instance.resourceP1);
        BattleP1 before = BattleP1.Instance;

        // Replay is called in the middle of the battle. It is expected to build a new BattleP1,
        // reset the round counter and the AI's round wins, refill health and restart the intro.
        main.GoToProcess(MainManager.GameProcess.Replay);
        Engine.Frame();
        Assert.Equal("BattleGUI", main.currentScreen.name);
        Assert.True(before == null && BattleP1.Instance && intro.enabled);
        Assert.Equal(1, main.currentRound);
        Assert.Equal(0, BattleManager.Instance.roundWinsAI);
        Assert.Equal(1f, ResourcesManager.Instance.GetHealthP1());
        Assert.True(Playing(SoundManager.Instance.musicGame));

        // GameToMenu is expected to go back to the Fighters screen, remove both fighters, disable
        // the intro and switch back to menu music.
        main.GoToProcess(MainManager.GameProcess.GameToMenu);
        Engine.Frame();
        Assert.Equal("Fighters", main.currentScreen.name);
        Assert.True(BattleP1.Instance == null && BattleAI.Instance == null && !intro.enabled);
        Assert.True(Playing(SoundManager.Instance.musicMenu) && !Playing(SoundManager.Instance.musicGame));
    }

    [Fact]
    public void Cheats()
    {
        MainManager main = LoadGame();
        // Starting from 0, CheatMoney brings money to 5000 and saves it. CheatReset clears the
        // saved money and reloads scene 0, where MainManager no longer exists but a SceneSwaper
        // does.
        main.CheatMoney();
        Assert.Equal(5000, main.money);
        Assert.Equal(5000, PlayerPrefs.GetInt("Money", 0));

        main.CheatReset();
        Assert.Equal(0, PlayerPrefs.GetInt("Money", 0));
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(MainManager.Instance == null && Object.FindObjectOfType<SceneSwaper>());
    }

    [Fact]
    public void CamHeightForStance()
    {
        MainManager main = LoadGame();
        // The camera offset for each stance comes from P1's character entry, here characters[1];
        // the Normal stance gives 0.
        main.idFighterP1 = 1;
        CharacterData rogue = AFConfigData.config.characters[1];
        Assert.Equal(rogue.camAdjustmentUpper, main.GetCamHeightForStance(StanceType.Upper));
        Assert.Equal(rogue.camAdjustmentLower, main.GetCamHeightForStance(StanceType.Lower));
        Assert.Equal(0, main.GetCamHeightForStance(StanceType.Normal));
    }

    [Fact]
    public void SceneSwaperBackToTheFirstAfterTheLast()
    {
        LoadGame();
        // The frame after AddComponent lets the new SceneSwaper start before NextScene is called.
        // From this scene it is expected to wrap to build index 0.
        SceneSwaper swaper = new GameObject("Swaper").AddComponent<SceneSwaper>();
        Engine.Frame();
        swaper.NextScene();
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(MainManager.Instance == null);
    }

    [Fact]
    public void SkinAddressFindsSkins()
    {
        // Skin0 is the root and gets links to every other skin, while each other skin is defined
        // with the root object. A lookup should succeed from the root or from a linked skin, and
        // an unknown id should return null.
        GameObject[] skins = { new GameObject("Skin0"), new GameObject("Skin1"), new GameObject("Skin2") };
        SkinAddress main = skins[0].AddComponent<SkinAddress>().DefineSkin(0);
        for (int i = 1; i < skins.Length; i++)
        {
            main.links.Add(skins[i].AddComponent<SkinAddress>().DefineSkin(i, skins[0]));
        }
        Assert.Same(skins[2], main.FindSkin(2));
        Assert.Same(skins[2], skins[1].GetComponent<SkinAddress>().FindSkin(2));
        Assert.Same(skins[0], skins[1].GetComponent<SkinAddress>().FindSkin(0));
        Assert.Null(main.FindSkin(3));
    }

    [Fact]
    public void ShowHideShadesWhileAnyMenuIsOpen()
    {
        LoadGame();
        ShowHide settings = Object.FindObjectOfType<ShowHide>();
        // The null entry in the menu array is expected to be skipped. The shade target should stay
        // active only while at least one listed menu is active.
        settings.menu = new[] { null, settings.menu[0], new GameObject("Shop") };
        settings.menu[2].SetActive(false);
        settings.menu[1].SetActive(true);
        Engine.Frame();
        Assert.True(settings.target.activeSelf);
        settings.menu[1].SetActive(false);
        Engine.Frame();
        Assert.False(settings.target.activeSelf);
    }

    static MainManager LoadGame()
    {
        // Scene 1 is loaded directly, skipping scene 0, with empty prefs so every test starts with
        // the same money and MaxDifficulty.
        PlayerPrefs.DeleteAll();
        Engine.scenes = Scenes.build;
        SceneManager.LoadScene(1);
        Engine.Frame();
        return MainManager.Instance;
    }

    static void Tap(MainManager main, params GameObject[] screens)
    {
        foreach (GameObject screen in screens)
        {
            // One frame after each GoToScreen lets the screen change take effect before the next
            // tap.
            main.GoToScreen(screen);
            Engine.Frame();
        }
    }

    static MainManager ToFight(MainManager main)
    {
        Tap(main, main.screenFirst, main.screenFighters, main.screenLocations, main.screenDifficulty, main.screenBattleGUI);
        return main;
    }

    static float Balance(string name)
    {
        // First throws if no entry has this name, so a misspelled key fails the test instead of
        // returning 0.
        return AFConfigData.config.resourceSetup.First(r => r.name == name).value;
    }

    static bool Playing(AudioClip clip)
    {
        // SoundManager holds several AudioSources. A clip counts as playing if any of them holds
        // that clip and is playing.
        return SoundManager.Instance.GetComponents<AudioSource>().Any(s => s.clip == clip && s.isPlaying);
    }

    static void BleedOut(FighterResource resource)
    {
        // Health of 0.01 with bleeding switched on lets the next bleed tick empty it, and the two
        // frames let the round-end logic run.
        resource.health = 0.01f;
        resource.isBleeding = true;
        Engine.Frames(2);
    }
}
