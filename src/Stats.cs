/// <summary>
/// Holds a character's whole-number levels for each stat; any stat not set stays 0.
/// </summary>
[System.Serializable]
public class Stats
{
    public int health;
    public int endurance;
    public int regeneration;
    public int bleed;
    public int armor;
    public int weapon;
    public int crit;
}
