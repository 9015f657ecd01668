/*
 * Marks the player's fighter; Instance caches the first one found and searches again once the
 * cache is null or destroyed.
 */
using UnityEngine;

public class BattleP1 : MonoBehaviour
{
    private static BattleP1 _instance;

    public static BattleP1 Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleP1>();
            }
            return _instance;
        }
    }
}
