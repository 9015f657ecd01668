using System;
using System.Linq;
using MivoNor;
using UnityEngine;
using UnityEngine.SceneManagement;

// This has to come before LoadScene, which calls Engine.scenes[index]: index 0 builds the logo
// scene and index 1 the game scene.
Engine.scenes = Scenes.build;
SceneManager.LoadScene(0);
// One frame sends Awake, Start and Update to the objects the scene just built.
Engine.Frame();
Show("Logo");

UnityEngine.Object.FindObjectOfType<SceneSwaper>().NextScene();
Engine.Frame();
MainManager main = MainManager.Instance;
Show("Main menu");

Tap(main.screenFirst, "Play, first launch");
Tap(main.screenFighters, "Fighter select");
// At 0.02 s per frame and timeScale 1, 50 frames are one second of game time.
Engine.Frames(50);
Show("Fighter select, camera glided");
// Choices are written straight into the managers, as a button would: by the order in Scenes,
// fighter 0 is the Knight and location 1 is the Forest.
FightersManager.Instance.selectedFighter = 0;
Tap(main.screenLocations, "Knight chosen, locations");
LocationsManager.Instance.selectedLocation = 1;
Tap(main.screenDifficulty, "Forest chosen, difficulty");
Console.WriteLine("  opponent " + AFConfigData.config.characters[main.idFighterAI].myName + " in skin " + main.idSkinAI);
main.battleDifficulty = 1;
Tap(main.screenBattleGUI, "Fight");
Engine.Frames(50);
Show("Camera intro under way");

// Each call plays one round to its end; the battle is over once the screen named AfterFight is
// current.
while (main.currentScreen.name != "AfterFight")
{
    FightRound();
}
Show("Battle over, player won: " + main.playerWonBattle);
int earned = main.EndBattleMoney();
Show("Money taken: +" + earned + ", MaxDifficulty " + PlayerPrefs.GetInt("MaxDifficulty", 1));

main.GoToProcess(MainManager.GameProcess.Replay);
Engine.Frame();
Show("Replay");
main.GoToProcess(MainManager.GameProcess.GameToMenu);
Engine.Frame();
Show("Back from the game");

main.CheatMoney();
Show("Cheat money");
// The game scene builds a single ShowHide, on the Settings object, so this finds it.
ShowHide settings = UnityEngine.Object.FindObjectOfType<ShowHide>();
// menu[0] is the SettingsPanel; a frame is stepped after each toggle before target, the Shade
// object, is read.
settings.menu[0].SetActive(true);
Engine.Frame();
Show("Settings open, shade shown: " + settings.target.activeSelf);
settings.menu[0].SetActive(false);
Engine.Frame();
Show("Settings closed, shade shown: " + settings.target.activeSelf);

main.CheatReset();
Engine.Frame();
Show("Cheat reset");

// Health and stamina come back as fractions (Show prints them with P0), so 0.3 below means 30
// percent.
void FightRound()
{
    ResourcesManager resources = ResourcesManager.Instance;
    int round = main.currentRound;
    Show("Round " + round);
    // Heavy upper attacks repeat until the AI's stamina reads zero, so this loop ends only once
    // the blocks have used it all.
    while (resources.GetStaminaAI() > 0f)
    {
        resources.UseStaminaForAttackP1(StanceType.Upper, true);
        resources.ProcessBlockForAI(StanceType.Upper, true, out _);
        Show("Heavy attack, AI blocks");
    }
    Engine.Frames(50);
    Show("A second later");
    resources.UseStaminaForAttackP1(StanceType.Normal, false);
    resources.ApplyDamageToAI(StanceType.Normal, false, out _);
    Show("Hit, AI bleeding: " + resources.IsBleedingAI());
    while (resources.GetHealthAI() > 0.3f)
    {
        Engine.Frames(25);
        resources.UseStaminaForAttackP1(StanceType.Normal, false);
        resources.ApplyDamageToAI(StanceType.Normal, false, out _);
    }
    Show("More hits");
    // Steps frames until the round number moves on or the battle ends, whichever comes first, so a
    // last round that leaves currentRound unchanged still returns.
    while (main.currentRound == round && main.currentScreen.name != "AfterFight")
    {
        Engine.Frame();
    }
}

void Tap(GameObject screen, string step)
{
    main.GoToScreen(screen);
    Engine.Frame();
    Show(step);
}

void Show(string step)
{
    MainManager main = MainManager.Instance;
    // This is null during the logo scene, before MainManager exists, so only the scene index and
    // saved money are shown.
    if (main == null)
    {
        Console.WriteLine($"{step}: scene {SceneManager.GetActiveScene().buildIndex}, money saved {PlayerPrefs.GetInt("Money", 0)}");
        return;
    }
    Console.WriteLine($"{step}: screen {main.currentScreen.name}, camera {CameraAt(main)}, location {LocationsManager.Instance.displayedLocation}, money {main.money}");
    if (main.currentScreen.name == "BattleGUI")
    {
        ResourcesManager r = ResourcesManager.Instance;
        BattleManager b = BattleManager.Instance;
        Console.WriteLine($"  {b.nameP1} vs {b.nameAI}, round {main.currentRound}, wins {b.roundWinsP1}-{b.roundWinsAI}, intro {(Camera.main.GetComponent<CameraIntro>().enabled ? "on" : "off")}, "
            + $"P1 health {r.GetHealthP1():P0} stamina {r.GetStaminaP1():P0}, AI health {r.GetHealthAI():P0} stamina {r.GetStaminaAI():P0}");
    }
}

string CameraAt(MainManager main)
{
    Transform camera = Camera.main.transform;
    Transform[] points = { main.posMM, main.posFirstLaunch, main.posSelectFighter_1, main.posLocations, main.posDifficulty, Camera.main.GetComponent<CameraIntro>().battleView };
    // Positions must match exactly, so a camera still gliding matches no point and prints its
    // coordinates; fighter points 2 and 3 are not in the list and print as coordinates too.
    Transform point = points.FirstOrDefault(p => p.position.Equals(camera.position));
    // A Transform converts to false for the null that FirstOrDefault returns on no match.
    return point ? point.gameObject.name : camera.position.ToString();
}
