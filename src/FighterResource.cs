/// <summary>
/// Holds one fighter's live battle values, among them health and stamina; StanceType lists the
/// three stances that attacks take.
/// </summary>
[System.Serializable]
public class FighterResource
{
    public float health;
    public float stamina;
    public float healthRegenFactor;
    public float bleedChance;
    public float bleedDamage;
    public float armorModifier;
    public float weaponModifier;
    public float critChance;
    public bool isBleeding;
    public float bleedTimer;
}

public enum StanceType
{
    Upper,
    Normal,
    Lower
}
