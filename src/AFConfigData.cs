/*
 * Holds the game's data asset: the characters, with their stats, skins and sounds, plus named
 * money and resource values. OnEnable publishes the instance in the static config field, which
 * other code reads.
 */
using System.Collections.Generic;
using UnityEngine;

public class AFConfigData : ScriptableObject
{
    public static AFConfigData config;

    public List<CharacterData> characters;
    public MoneySetup[] moneySetup;
    public ResourceSetup[] resourceSetup;

    public void OnEnable()
    {
        config = this;
    }
}

[System.Serializable]
public class CharacterData
{
    public string myName;
    public bool isPlayable;
    public bool isOpponentable;
    public float camAdjustmentUpper;
    public float camAdjustmentLower;
    public Stats stats;
    public GameObject[] skins;
    public FighterSounds sounds;
}

[System.Serializable]
public class MoneySetup
{
    public string name;
    public int value;
}

[System.Serializable]
public class ResourceSetup
{
    public string name;
    public float value;
}
