/*
 * Runs a fighting game's menu-to-battle flow as one scene component. It swaps UI screen prefabs
 * under the canvas, moves the camera between preset transforms, and builds, rebuilds or ends
 * battles. Screen changes are deferred: GoToScreen and GoToProcess put a single transition method
 * on the blinker's event and activate the blinker, so the transition runs when that event is
 * invoked. Battles are built from the fighter, skin and difficulty values the menus leave in the
 * public fields. Payouts use the money rules parsed in Awake, and money is written to PlayerPrefs
 * on every assignment.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MainManager : MonoBehaviour
{
    /// <summary>
    /// Cache behind Instance, filled lazily by a scene search on first access.
    /// </summary>
    private static MainManager _instance;

    [Header("CONFIG")]
    public AFConfigData configData;

    [Header("UI")]
    public Transform canvas;
    public GameObject screenMM;
    public GameObject screenFirst;
    public GameObject screenFighters;
    public GameObject screenLocations;
    public GameObject screenDifficulty;
    public GameObject screenBattleGUI;
    public GameObject screenAfterFight;
    /// <summary>
    /// The screen instance now on the canvas; each transition destroys it before instantiating the
    /// next one.
    /// </summary>
    public GameObject currentScreen;
    /// <summary>
    /// Its functionToCall event holds the transition that GoToScreen or GoToProcess registered.
    /// </summary>
    public BlinkerScript interBlinker;

    [Header("Camera")]
    public Transform mainCamera;
    public Transform posMM;
    public Transform posFirstLaunch;
    public Transform posSelectFighter_1;
    public Transform posSelectFighter_2;
    public Transform posSelectFighter_3;
    public Transform posLocations;
    public Transform posDifficulty;
    bool isLerping;
    Vector3 lerpStartPos;
    Quaternion lerpStartRot;
    Transform lerpTarget;
    /// <summary>
    /// Seconds since the current camera lerp began, clamped to 1 by Update.
    /// </summary>
    float lerpProgress = 0;

    [Header("Online Money Setup")]
    public int winBase;
    public int winForLevel;
    public int loseBase;
    public int loseForLevel;
    public int amazonMoney;

    [Header("Game Values")]
    public int battleDifficulty;
    public int currentRound;
    public bool playerWonBattle;
    public int idFighterP1;
    public int idFighterAI;
    public int idSkinP1;
    public int idSkinAI;

    /// <summary>
    /// Backing field; assign through money so the value is also saved.
    /// </summary>
    int _money;

    void Awake()
    {
        Application.targetFrameRate = 200;
        // Called here so it runs before moneySetup and resourceSetup are read below.
        configData.OnEnable();
        ParseMoneySetup(configData.moneySetup);
        ResourcesManager.Instance.ParseResourceSetup(configData.resourceSetup);
    }

    public void ParseMoneySetup(MoneySetup[] source)
    {
        // First throws InvalidOperationException if a name is absent, so all five names must be
        // present; if a name appears twice, the first entry wins.
        winBase = source.First(p => p.name == "winBase").value;
        winForLevel = source.First(p => p.name == "winForLevel").value;
        loseBase = source.First(p => p.name == "loseBase").value;
        loseForLevel = source.First(p => p.name == "loseForLevel").value;
        amazonMoney = source.First(p => p.name == "amazonMoney").value;
    }

    public static MainManager Instance
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed manager as null, which
            // triggers a fresh search; the property returns null if no manager is in the scene.
            if (_instance == null)
            {
                _instance = FindObjectOfType<MainManager>();
            }
            return _instance;
        }
    }

    public int money
    {
        get
        {
            return _money;
        }
        set
        {
            _money = value;
            // Every change, including each += elsewhere in the class, writes the key immediately.
            PlayerPrefs.SetInt("Money", _money);
        }
    }

    void Start()
    {
        // Loads saved money with a default of 0; going through the setter writes the value
        // straight back.
        money = PlayerPrefs.GetInt("Money", 0);
        LocationsManager.Instance.selectedLocation = 0;
        LocationsManager.Instance.displayedLocation = 0;
        LocationsManager.Instance.SwitchToSelected();

        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1f);
        currentScreen = Instantiate(screenMM, canvas, false);
        CamMoveToMM();
    }

    void Update()
    {
        if (isLerping)
        {
            // Adding frame time means t reaches 1 after about one second of real play time.
            lerpProgress += Time.deltaTime;
            if (lerpProgress > 1f)
            {
                isLerping = false;
                lerpProgress = 1f;
            }
            // Lerp starts from the camera's current pose, not the recorded start, with a growing
            // t, so motion eases out. At 60 fps the first frame covers about 1.7% of the remaining
            // distance, and at t = 1 the camera lands exactly on the target.
            mainCamera.position = Vector3.Lerp(mainCamera.position, lerpTarget.position, lerpProgress);
            mainCamera.rotation = Quaternion.Lerp(mainCamera.rotation, lerpTarget.rotation, lerpProgress);
        }
    }

    public void CamMoveToMM()
    {
        CamMoveToTransform(posMM);
    }

    public void CamMoveToFirstLaunch()
    {
        CamMoveToTransform(posFirstLaunch);
    }

    /// <summary>
    /// The three fighter-select positions glide; every other camera move jumps instantly.
    /// </summary>
    public void CamMoveToSelectFighter1()
    {
        CamLerpToTransform(posSelectFighter_1);
    }

    public void CamMoveToSelectFighter2()
    {
        CamLerpToTransform(posSelectFighter_2);
    }

    public void CamMoveToSelectFighter3()
    {
        CamLerpToTransform(posSelectFighter_3);
    }

    public void CamMoveToLocations()
    {
        CamMoveToTransform(posLocations);
    }

    public void CamMoveToDifficulty()
    {
        CamMoveToTransform(posDifficulty);
    }

    private void CamMoveToTransform(Transform target)
    {
        // Clearing the flag stops Update from pulling the camera toward an earlier lerp target
        // after the jump.
        isLerping = false;
        mainCamera.position = target.position;
        mainCamera.rotation = target.rotation;
    }

    private void CamLerpToTransform(Transform target)
    {
        // A new target during a running lerp restarts the timer at 0 instead of starting a second
        // lerp.
        if (isLerping)
        {
            lerpProgress = 0;
            lerpStartPos = lerpTarget.position;
            lerpStartRot = lerpTarget.rotation;
        }
        else
        {
            isLerping = true;
            lerpProgress = 0;
            lerpStartPos = mainCamera.position;
            lerpStartRot = mainCamera.rotation;
        }
        // Update reads this target every frame, so changing it mid-lerp redirects the camera.
        lerpTarget = target;
    }

    void ToFirstSelect()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1f);
        AmazonMoney();
        // The first-launch screen is skipped if a fighter was picked before or exactly one
        // character is playable.
        if (PlayerPrefs.GetInt("FirstFighterSelected", 0) == 1 || AFConfigData.config.characters.Count(c => c.isPlayable) == 1)
        {
            LANRIDORFlurry.Instance.pSetEventStr("Shop");
            ToSelectFighter();
        }
        else
        {
            Destroy(currentScreen);
            currentScreen = Instantiate(screenFirst, canvas, false);
            CamMoveToFirstLaunch();
        }
    }

    void ToSelectFighter()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1f);
        // Setting this flag makes every later ToFirstSelect call go straight to fighter selection.
        PlayerPrefs.SetInt("FirstFighterSelected", 1);
        Destroy(currentScreen);
        currentScreen = Instantiate(screenFighters, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToSelectFighter1();
    }

    void BackToMM()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1f);
        Destroy(currentScreen);
        currentScreen = Instantiate(screenMM, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToMM();
        MenuFighters.Instance.HideAll();
    }

    void ToSelectLocation()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1f);
        Destroy(currentScreen);
        currentScreen = Instantiate(screenLocations, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToLocations();
        // The fighter chosen on the fighters screen is stored here; ToFight and the replay and
        // round methods index characters with it.
        idFighterP1 = FightersManager.Instance.selectedFighter;
        MenuFighters.Instance.HideAll();
    }

    void ToSelectDifficulty()
    {
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicMenu, 1f);
        Destroy(currentScreen);
        currentScreen = Instantiate(screenDifficulty, canvas, false);
        LocationsManager.Instance.SwitchToSelected();
        CamMoveToDifficulty();

        // The opponent is picked on entering the difficulty screen, after the player's fighter is
        // fixed.
        MakeNewEnemy();
    }

    void ToFight()
    {
        SoundManager.Instance.StopSound(SoundManager.Instance.musicMenu);
        SoundManager.Instance.PlaySoundIfNotPlaying(SoundManager.Instance.musicGame, 1f);

        Destroy(currentScreen);
        currentScreen = Instantiate(screenBattleGUI, canvas, false);
        MenuFighters.Instance.HideAll();
        // Each new fight starts at round 1; ToNextRound increments this.
        currentRound = 1;
        LANRIDORFlurry.Instance.pSetEventStr("Start Fight "
             + AFConfigData.config.characters[idFighterP1].myName
             + " vs "
             + AFConfigData.config.characters[idFighterAI].myName
             );
        LANRIDORFlurry.Instance.pSetEventStr("Start Level " + battleDifficulty);

        // Sound registration, fighter creation, intro start and resource reset run in this order
        // for a fresh fight, a replay and each new round.
        SoundManager.Instance.RegisterPlayerAndEnemy(AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI]);
        BattleFighters.Instance.CreatePlayerAndEnemy(AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI], idSkinP1, idSkinAI);
        BattleManager.Instance.StartIntro(AFConfigData.config.characters[idFighterP1].myName, AFConfigData.config.characters[idFighterAI].myName);

        ResourcesManager.Instance.NewRound(FightersManager.Instance.GetPlayerStats(), FightersManager.Instance.GetEnemyStats());
    }

    void ReplayFight()
    {
        if (BattleP1.Instance != null)
        {
            Destroy(BattleP1.Instance.gameObject);
        }
        if (BattleAI.Instance != null)
        {
            Destroy(BattleAI.Instance.gameObject);
        }
        // Time scale goes back to 1 and the camera intro component is turned off before the battle
        // is rebuilt.
        Time.timeScale = 1f;
        Camera.main.GetComponent<CameraIntro>().enabled = false;

        Destroy(currentScreen);
        SoundManager.Instance.StopSound(SoundManager.Instance.musicGame);
        LANRIDORFlurry.Instance.pSetEventStr("Replay Level " + battleDifficulty);
        // Destroy only removes objects at the end of the frame, so the rebuild waits for it;
        // otherwise old and new fighters and GUIs would exist together.
        StartCoroutine(WaitOneFrameForReplay());
    }

    IEnumerator WaitOneFrameForReplay()
    {
        yield return new WaitForEndOfFrame();
        SoundManager.Instance.PlaySound(SoundManager.Instance.musicGame, 1f);

        currentScreen = Instantiate(screenBattleGUI, canvas, false);
        currentRound = 1;

        SoundManager.Instance.RegisterPlayerAndEnemy(AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI]);
        BattleFighters.Instance.CreatePlayerAndEnemy(AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI], idSkinP1, idSkinAI);
        BattleManager.Instance.StartIntro(AFConfigData.config.characters[idFighterP1].myName, AFConfigData.config.characters[idFighterAI].myName);

        ResourcesManager.Instance.NewRound(FightersManager.Instance.GetPlayerStats(), FightersManager.Instance.GetEnemyStats());
    }

    void FromGameToMenu()
    {
        if (BattleP1.Instance != null)
        {
            Destroy(BattleP1.Instance.gameObject);
        }
        if (BattleAI.Instance != null)
        {
            Destroy(BattleAI.Instance.gameObject);
        }
        SoundManager.Instance.StopSound(SoundManager.Instance.musicGame);
        Time.timeScale = 1f;
        Camera.main.GetComponent<CameraIntro>().enabled = false;

        LANRIDORFlurry.Instance.pSetEventStr("Shop");
        // Leaving a battle lands on fighter selection, which also destroys the battle GUI held in
        // currentScreen.
        ToSelectFighter();
    }

    void ToNextRound()
    {
        // DestroyImmediate removes both fighters before new ones are created in the same call.
        // Both instances must exist here, unlike in ReplayFight, which checks for null first.
        DestroyImmediate(BattleP1.Instance.gameObject);
        DestroyImmediate(BattleAI.Instance.gameObject);

        currentRound++;

        SoundManager.Instance.StopSound(SoundManager.Instance.musicGame);
        SoundManager.Instance.PlaySound(SoundManager.Instance.musicGame, 1f);
        

        SoundManager.Instance.RegisterPlayerAndEnemy(AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI]);
        BattleFighters.Instance.CreatePlayerAndEnemy(AFConfigData.config.characters[idFighterP1], AFConfigData.config.characters[idFighterAI], idSkinP1, idSkinAI);
        // Later rounds use NoIntroStart and keep the battle GUI and the round count.
        BattleManager.Instance.NoIntroStart(AFConfigData.config.characters[idFighterP1].myName, AFConfigData.config.characters[idFighterAI].myName);

        ResourcesManager.Instance.NewRound(FightersManager.Instance.GetPlayerStats(), FightersManager.Instance.GetEnemyStats());
    }

    void ToEndBattle()
    {
        Destroy(BattleP1.Instance.gameObject);
        Destroy(BattleAI.Instance.gameObject);

        // The fighters and battle GUI give way to the after-fight screen; money is not paid here.
        Destroy(currentScreen);
        currentScreen = Instantiate(screenAfterFight, canvas, false);
    }

    public void GoToScreen(GameObject screen)
    {
        // Clearing first ensures only one transition runs per activation.
        interBlinker.functionToCall.RemoveAllListeners();
        // Screens are matched by reference to the prefab fields. screenAfterFight, or any other
        // object, adds no listener but still activates the blinker.
        if (screen == screenMM)
        {
            interBlinker.functionToCall.AddListener(BackToMM);
        }
        else if (screen == screenFirst)
        {
            interBlinker.functionToCall.AddListener(ToFirstSelect);
        }
        else if (screen == screenFighters)
        {
            interBlinker.functionToCall.AddListener(ToSelectFighter);
        }
        else if (screen == screenLocations)
        {
            interBlinker.functionToCall.AddListener(ToSelectLocation);
        }
        else if (screen == screenDifficulty)
        {
            interBlinker.functionToCall.AddListener(ToSelectDifficulty);
        }
        else if (screen == screenBattleGUI)
        {
            interBlinker.functionToCall.AddListener(ToFight);
        }

        interBlinker.gameObject.SetActive(true);
    }

    /// <summary>
    /// Battle-time transitions for GoToProcess, each mapped to one private method.
    /// </summary>
    public enum GameProcess
    {
        Replay,
        GameToMenu,
        NextRound,
        EndBattle
    }

    public void GoToProcess(GameProcess process)
    {
        interBlinker.functionToCall.RemoveAllListeners();
        switch (process)
        {
            case GameProcess.Replay:
                interBlinker.functionToCall.AddListener(ReplayFight);
                break;
            case GameProcess.GameToMenu:
                interBlinker.functionToCall.AddListener(FromGameToMenu);
                break;
            case GameProcess.NextRound:
                interBlinker.functionToCall.AddListener(ToNextRound);
                break;
            case GameProcess.EndBattle:
                interBlinker.functionToCall.AddListener(ToEndBattle);
                break;
        }
        interBlinker.gameObject.SetActive(true);
    }

    void MakeNewEnemy()
    {
        // Candidates are all character indices except the player's selected fighter whose
        // character is opponentable.
        List<int> availableOpponnents = new List<int>();
        for (int i = 0; i < AFConfigData.config.characters.Count; i++)
        {
            if(i != FightersManager.Instance.selectedFighter && AFConfigData.config.characters[i].isOpponentable)
            {
                availableOpponnents.Add(i);
            }
        }
        // Ordering by a random key shuffles the list, and First takes the pick. First throws if
        // the list is empty, for example when the only opponentable character is the player's own.
        FightersManager.Instance.MakeEnemy(availableOpponnents.OrderBy(random => Random.Range(0f, 1f)).First());
    }

    /// <summary>
    /// Returns the player character's adjustment for the upper or lower stance, and 0 for any other
    /// stance.
    /// </summary>
    public float GetCamHeightForStance(StanceType stance)
    {
        if (stance == StanceType.Upper)
        {
            return AFConfigData.config.characters[idFighterP1].camAdjustmentUpper;
        }
        else if (stance == StanceType.Lower)
        {
            return AFConfigData.config.characters[idFighterP1].camAdjustmentLower;
        }
        return 0;
    }

    public void CheatReset()
    {
        // Deletes every saved key, including money, the first-fighter flag and MaxDifficulty. It
        // then clears GBNHZinit._isLoaded, calls LANRIDORCloud.Uninit, and reloads scene index 0.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();

        GBNHZinit._isLoaded = false;
        LANRIDORCloud.Uninit();
        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }

    public void CheatMoney()
    {
        // Goes through the setter, so the added amount is saved.
        money += 5000;
    }

    public void AmazonMoney()
    {
    }

    public int EndBattleMoney()
    {
        // Base plus difficulty times the per-level rate. A win at difficulty 3 with winBase 100
        // and winForLevel 50 earns 100 + 150 = 250; a loss uses loseBase and loseForLevel the same
        // way.
        int earned = playerWonBattle ? winBase : loseBase;
        earned += playerWonBattle ? battleDifficulty * winForLevel : battleDifficulty * loseForLevel;

        LANRIDORFlurry.Instance.pSetEventStr(playerWonBattle ? "Win Level " + battleDifficulty : "Lose Level " +battleDifficulty);
        // Only a win at the current maximum (default 1) raises it by one. With a maximum of 3,
        // winning at 3 stores 4, while winning at 2 leaves 3.
        if (playerWonBattle && battleDifficulty == PlayerPrefs.GetInt("MaxDifficulty", 1))
        {
            PlayerPrefs.SetInt("MaxDifficulty", 1 + battleDifficulty);
        }

        // Called whether the battle was won or lost.
        GBNHZshow.Show("win");

        // The setter saves the new total, and the method returns only the amount added.
        money += earned;
        return earned;
    }

    public void RewardMoney(int amount)
    {
        // Also saved through the setter; a negative amount lowers money with no floor.
        money += amount;
    }
}
