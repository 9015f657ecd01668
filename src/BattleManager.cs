/*
 * Tracks both fighters' names and round wins for a first-to-two battle. A bleed death gives the
 * other side a round and stops the round in ResourcesManager. It then asks MainManager for the
 * next round or, once a side has two wins, for the battle's end.
 */
using UnityEngine;

public class BattleManager : MonoBehaviour
{
    private static BattleManager _instance;

    public string nameP1;
    public string nameAI;
    public int roundWinsP1;
    public int roundWinsAI;

    public static BattleManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleManager>();
            }
            return _instance;
        }
    }

    public void StartIntro(string nameP1, string nameAI)
    {
        roundWinsP1 = 0;
        roundWinsAI = 0;
        Camera.main.GetComponent<CameraIntro>().enabled = true;
        // StartIntro zeroes the score and turns on the camera intro; NoIntroStart only sets the
        // names and keeps the current score.
        NoIntroStart(nameP1, nameAI);
    }

    public void NoIntroStart(string nameP1, string nameAI)
    {
        this.nameP1 = nameP1;
        this.nameAI = nameAI;
    }

    public void BleedDeathP1()
    {
        roundWinsAI++;
        EndRound();
    }

    public void BleedDeathAI()
    {
        roundWinsP1++;
        EndRound();
    }

    void EndRound()
    {
        ResourcesManager.Instance.StopRound();
        if (roundWinsP1 < 2 && roundWinsAI < 2)
        {
            MainManager.Instance.GoToProcess(MainManager.GameProcess.NextRound);
            return;
        }
        // At 2-1 this is true; at 1-2 it is false.
        MainManager.Instance.playerWonBattle = roundWinsP1 == 2;
        MainManager.Instance.GoToProcess(MainManager.GameProcess.EndBattle);
    }
}
