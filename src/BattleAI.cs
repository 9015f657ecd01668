/*
 * Marks the AI fighter; Instance caches the first one found and searches again once the cache is
 * null or destroyed.
 */
using UnityEngine;

public class BattleAI : MonoBehaviour
{
    private static BattleAI _instance;

    public static BattleAI Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<BattleAI>();
            }
            return _instance;
        }
    }
}
