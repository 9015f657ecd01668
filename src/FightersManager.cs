/*
 * Keeps the menu's fighter choice and reads character data from AFConfigData.config by the ids
 * stored in MainManager. MakeEnemy stores the AI's character id with a random skin index below
 * that character's skin count, and the two getters return the player's or the AI's stats.
 */
using UnityEngine;

public class FightersManager : MonoBehaviour
{
    private static FightersManager _instance;

    public int selectedFighter;

    public static FightersManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<FightersManager>();
            }
            return _instance;
        }
    }

    public void MakeEnemy(int id)
    {
        MainManager.Instance.idFighterAI = id;
        MainManager.Instance.idSkinAI = Random.Range(0, AFConfigData.config.characters[id].skins.Length);
    }

    public Stats GetPlayerStats()
    {
        return AFConfigData.config.characters[MainManager.Instance.idFighterP1].stats;
    }

    public Stats GetEnemyStats()
    {
        return AFConfigData.config.characters[MainManager.Instance.idFighterAI].stats;
    }
}
