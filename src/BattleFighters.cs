/*
 * Spawns the two battle fighters from character data. A copy is made of each skin model; the first
 * copy is linked to the rest through SkinAddress, and the chosen skin is kept and activated. The
 * other copies are destroyed, and the survivor is tagged with BattleP1 or BattleAI.
 */
using System.Linq;
using UnityEngine;

public class BattleFighters : MonoBehaviour
{
    private static BattleFighters _instance;

    public static BattleFighters Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleFighters>();
            }
            return _instance;
        }
    }

    public void CreatePlayerAndEnemy(CharacterData player, CharacterData enemy, int skinP1, int skinAI)
    {
        CreateFighter(player, skinP1).AddComponent<BattleP1>();
        CreateFighter(enemy, skinAI).AddComponent<BattleAI>();
    }

    GameObject CreateFighter(CharacterData character, int skin)
    {
        GameObject[] models = character.skins.Select(s => Instantiate(s, transform, false)).ToArray();
        SkinAddress main = models[0].GetComponent<SkinAddress>().DefineSkin(0);
        for (int i = 1; i < models.Length; i++)
        {
            main.links.Add(models[i].GetComponent<SkinAddress>().DefineSkin(i, models[0]));
        }
        GameObject fighter = main.FindSkin(skin);
        fighter.SetActive(true);
        // The kept model is compared by reference, so each other copy goes, including models[0]
        // when another skin was chosen.
        foreach (GameObject model in models.Where(m => m != fighter))
        {
            Destroy(model);
        }
        return fighter;
    }
}
