/*
 * Keeps the combat balance numbers and the live health, stamina and bleed state of the two
 * fighters, the player and the AI. ParseResourceSetup loads the tuning values by name. NewRound
 * turns each side's Stats into a FighterResource with linear base-plus-level formulas and records
 * the starting values as caps. Update then regenerates both sides and ticks bleeding until
 * StopRound. Combat code calls the damage, block and stamina methods, which read the attacker's
 * modifiers and change the defender's resource, and the UI reads 0 to 1 values from the getters.
 */
using System.Linq;
using UnityEngine;

public class ResourcesManager : MonoBehaviour
{
    private static ResourcesManager _instance;

    public FighterResource resourceP1;
    public FighterResource resourceAI;

    /// <summary>
    /// These placeholders hold until ParseResourceSetup overwrites them, while every other balance
    /// field stays 0 until then.
    /// </summary>
    float healthBase = 9999f, staminaBase = 9999f;

    // Round Balance
    [Header("Round Balance")]
    public int roundTime;

    // Tri-move_stanceType Cost/Dmg/Breaker Setup
    [System.Serializable] public struct MoveValues {public float staminaCost, breakerValue, damageValue;
        /// <summary>
        /// Array order is cost, breaker, damage, so index 0 becomes staminaCost, and an array
        /// shorter than three throws IndexOutOfRangeException.
        /// </summary>
        public static implicit operator MoveValues (float[] source) {return new MoveValues {staminaCost = source[0], breakerValue = source[1], damageValue = source[2]};}
    }

    /// <summary>
    /// The stance and heavy flag pick one of these six entries in the three ForAttack lookups.
    /// </summary>
    MoveValues upperAttack, normalAttack, lowerAttack;
    MoveValues upperAttackHeavy, normalAttackHeavy, lowerAttackHeavy;
    float dodgeStaminaCost;

    // Stats Balance
    float healthForLevel, staminaForLevel;
    float staminaRegenPerSecond;
    float healthRegenBase, healthRegenPerSecondForLevel;
    float bleedDamageBase, bleedDamageForLevel;
    float bleedChanceBase, bleedChanceForLevel;
    float bleedDuration;
    float armorDamageForLevel;
    float weaponDamageForLevel;
    float critDamageModifier;
    float critChanceBase, critChanceForLevel;

    /// <summary>
    /// Gates Update, so regeneration and bleeding only run between NewRound and StopRound.
    /// </summary>
    bool isRoundOn;
    /// <summary>
    /// Kept so the parameterless NewRound can rebuild the same fighters.
    /// </summary>
    Stats statsCacheP1, statsCacheAI;
    /// <summary>
    /// Starting values from NewRound, used both as regeneration caps and as denominators of the 0
    /// to 1 getters.
    /// </summary>
    float maxHealthP1, maxStaminaP1;
    float maxHealthAI, maxStaminaAI;

    /// <summary>
    /// Finds the scene's ResourcesManager on first use and caches it; if none exists it returns
    /// null and searches again next time.
    /// </summary>
    public static ResourcesManager Instance {

        get {
            if (_instance == null) {
                _instance = FindObjectOfType<ResourcesManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Each key is matched by exact name with First, so a missing key throws
    /// InvalidOperationException, and with duplicated keys the earliest entry wins. Values are
    /// taken without range checks.
    /// </summary>
    public void ParseResourceSetup(ResourceSetup[] source) {
        // Rounded to the nearest whole number, with halves going to the even number, so 2.5
        // becomes 2.
        roundTime = Mathf.RoundToInt(source.First(p => p.name == "roundTime").value);

        upperAttack = new float[] {source.First(p => p.name == "upperAttack_staminaCost").value,
            source.First(p => p.name == "upperAttack_breakerValue").value,
            source.First(p => p.name == "upperAttack_damageValue").value};
        normalAttack = new float[] {source.First(p => p.name == "normalAttack_staminaCost").value,
            source.First(p => p.name == "normalAttack_breakerValue").value,
            source.First(p => p.name == "normalAttack_damageValue").value};
        lowerAttack = new float[] {source.First(p => p.name == "lowerAttack_staminaCost").value,
            source.First(p => p.name == "lowerAttack_breakerValue").value,
            source.First(p => p.name == "lowerAttack_damageValue").value};

        upperAttackHeavy = new float[] {source.First(p => p.name == "upperAttackHeavy_staminaCost").value,
            source.First(p => p.name == "upperAttackHeavy_breakerValue").value,
            source.First(p => p.name == "upperAttackHeavy_damageValue").value};
        normalAttackHeavy = new float[] {source.First(p => p.name == "normalAttackHeavy_staminaCost").value,
            source.First(p => p.name == "normalAttackHeavy_breakerValue").value,
            source.First(p => p.name == "normalAttackHeavy_damageValue").value};
        lowerAttackHeavy = new float[] {source.First(p => p.name == "lowerAttackHeavy_staminaCost").value,
            source.First(p => p.name == "lowerAttackHeavy_breakerValue").value,
            source.First(p => p.name == "lowerAttackHeavy_damageValue").value};
        
        dodgeStaminaCost = source.First(p => p.name == "dodgeStaminaCost").value;

        healthBase = source.First(p => p.name == "healthBase").value;
        healthForLevel = source.First(p => p.name == "healthForLevel").value;
        staminaBase = source.First(p => p.name == "staminaBase").value;
        staminaForLevel = source.First(p => p.name == "staminaForLevel").value;

        staminaRegenPerSecond = source.First(p => p.name == "staminaRegenPerSecond").value;

        healthRegenBase = source.First(p => p.name == "healthRegenBase").value;
        healthRegenPerSecondForLevel = source.First(p => p.name == "healthRegenPerSecondForLevel").value;
        bleedDamageBase = source.First(p => p.name == "bleedDamageBase").value;
        bleedDamageForLevel = source.First(p => p.name == "bleedDamageForLevel").value;
        bleedChanceBase = source.First(p => p.name == "bleedChanceBase").value;
        bleedChanceForLevel = source.First(p => p.name == "bleedChanceForLevel").value;
        bleedDuration = source.First(p => p.name == "bleedDuration").value;
        armorDamageForLevel = source.First(p => p.name == "armorDamageForLevel").value;
        weaponDamageForLevel = source.First(p => p.name == "weaponDamageForLevel").value;
        critDamageModifier = source.First(p => p.name == "critDamageModifier").value;
        critChanceBase = source.First(p => p.name == "critChanceBase").value;
        critChanceForLevel = source.First(p => p.name == "critChanceForLevel").value;
    }

    /// <summary>
    /// Each value is base plus stat level times per-level gain; e.g. healthBase 100, health level 3
    /// and healthForLevel 10 give 130. Armor and weapon have no base, and the one bleed stat drives
    /// both bleed chance and bleed damage.
    /// </summary>
    private void CreateResourceFromStats(Stats stats, FighterResource target) {
        target.health = healthBase + stats.health * healthForLevel;
        target.stamina = staminaBase + stats.endurance * staminaForLevel;
        target.healthRegenFactor = healthRegenBase + stats.regeneration * healthRegenPerSecondForLevel;
        target.bleedChance = bleedChanceBase + stats.bleed * bleedChanceForLevel;
        target.bleedDamage = bleedDamageBase + stats.bleed * bleedDamageForLevel;
        target.armorModifier = stats.armor * armorDamageForLevel;
        target.weaponModifier = stats.weapon * weaponDamageForLevel;
        target.critChance = critChanceBase + stats.crit * critChanceForLevel;
    }
    
    /// <summary>
    /// Upper and Lower are matched explicitly and any other stance falls through to the normal
    /// entry; the stamina and breaker lookups below follow the same rule.
    /// </summary>
    private float DamageForAttack(StanceType stance, bool heavyAttack) {
        if (heavyAttack) {
            switch(stance) {
                case StanceType.Upper: return upperAttackHeavy.damageValue;
                case StanceType.Lower: return lowerAttackHeavy.damageValue;
                default: return normalAttackHeavy.damageValue;
            }
        } else {
            switch(stance) {
                case StanceType.Upper: return upperAttack.damageValue;
                case StanceType.Lower: return lowerAttack.damageValue;
                default: return normalAttack.damageValue;
            }
        }
    }

    private float StaminaForAttack(StanceType stance, bool heavyAttack) {
        if (heavyAttack) {
            switch(stance) {
                case StanceType.Upper: return upperAttackHeavy.staminaCost;
                case StanceType.Lower: return lowerAttackHeavy.staminaCost;
                default: return normalAttackHeavy.staminaCost;
            }
        } else {
            switch(stance) {
                case StanceType.Upper: return upperAttack.staminaCost;
                case StanceType.Lower: return lowerAttack.staminaCost;
                default: return normalAttack.staminaCost;
            }
        }
    }

    private float BreakerForAttack(StanceType stance, bool heavyAttack) {
        if (heavyAttack) {
            switch(stance) {
                case StanceType.Upper: return upperAttackHeavy.breakerValue;
                case StanceType.Lower: return lowerAttackHeavy.breakerValue;
                default: return normalAttackHeavy.breakerValue;
            }
        } else {
            switch(stance) {
                case StanceType.Upper: return upperAttack.breakerValue;
                case StanceType.Lower: return lowerAttack.breakerValue;
                default: return normalAttack.breakerValue;
            }
        }
    }

    /// <summary>
    /// Damage is the stance base plus the attacker's weapon modifier, multiplied on a crit, then
    /// reduced by the defender's armor; e.g. (10 + 2) × 1.5 − 3 = 15. A result at or below zero
    /// leaves health unchanged instead of healing.
    /// </summary>
    public void ApplyDamageToP1(StanceType stance, bool heavyAttack, out bool stillAlive) {
        float damage = DamageForAttack(stance, heavyAttack);
        damage += resourceAI.weaponModifier;
        // With int arguments Random.Range returns 0 to 99, so critChance acts as a percentage: 25
        // crits on 25 of 100 rolls, 100 or more always crits, 0 or less never does.
        if (resourceAI.critChance > UnityEngine.Random.Range(0, 100)) {
            damage *= critDamageModifier;
            SoundManager.Instance.PlaySound(SoundManager.Instance.enemySound.Crit(), SoundManager.Instance.enemyVolume);
        }
        damage -= resourceP1.armorModifier;

        // A roll separate from the crit, which can succeed even when armor absorbed the whole hit.
        // Resetting the timer means a new bleed restarts a running one for a full bleedDuration.
        if (resourceAI.bleedChance > UnityEngine.Random.Range(0, 100) && resourceAI.bleedDamage > 0) {
            resourceP1.isBleeding = true;
            resourceP1.bleedTimer = 0f;
        }
        if (damage > 0) resourceP1.health -= damage;
        // The hit sound plays even when the damage was fully absorbed.
        SoundManager.Instance.PlaySound(SoundManager.Instance.playerSound.Hit());
        // Health of exactly 0 counts as dead.
        stillAlive = resourceP1.health > 0;
    }

    /// <summary>
    /// Mirror of ApplyDamageToP1 with the roles swapped: the player's modifiers against the AI's
    /// armor and health.
    /// </summary>
    public void ApplyDamageToAI(StanceType stance, bool heavyAttack, out bool stillAlive) {
        float damage = DamageForAttack(stance, heavyAttack);
        damage += resourceP1.weaponModifier;
        if (resourceP1.critChance > UnityEngine.Random.Range(0, 100)) {
            damage *= critDamageModifier;
            SoundManager.Instance.PlaySound(SoundManager.Instance.playerSound.Crit());
        }
        damage -= resourceAI.armorModifier;

        if (resourceP1.bleedChance > UnityEngine.Random.Range(0, 100) && resourceP1.bleedDamage > 0) {
            resourceAI.isBleeding = true;
            resourceAI.bleedTimer = 0f;
        }
        if (damage > 0) resourceAI.health -= damage;
        SoundManager.Instance.PlaySound(SoundManager.Instance.enemySound.Hit(), SoundManager.Instance.enemyVolume);
        stillAlive = resourceAI.health > 0;
    }

    /// <summary>
    /// The block holds when stamina covers the breaker value: stamina pays it and no damage lands.
    /// Otherwise stamina drops to 0 and the defender takes the normal hit formula halved after
    /// armor, e.g. (10 + 2) − 3 = 9 becomes 4.5. A broken block never starts bleeding.
    /// </summary>
    public void ProcessBlockForP1(StanceType stance, bool heavyAttack, out bool stillAlive) {
        float breaker = BreakerForAttack(stance, heavyAttack);
        if (resourceP1.stamina >= breaker) {
            SoundManager.Instance.PlaySound(SoundManager.Instance.playerSound.Miss());
            resourceP1.stamina -= breaker;
        } else {
            resourceP1.stamina = 0f;
            float damage = DamageForAttack(stance, heavyAttack);
            damage += resourceAI.weaponModifier;
            if (resourceAI.critChance > UnityEngine.Random.Range(0, 100)) {
                damage *= critDamageModifier;
                SoundManager.Instance.PlaySound(SoundManager.Instance.enemySound.Crit(), SoundManager.Instance.enemyVolume);
            }
            damage -= resourceP1.armorModifier;
            damage /= 2f;
            SoundManager.Instance.PlaySound(SoundManager.Instance.playerSound.Hit());
            if (damage > 0) resourceP1.health -= damage;
        }
        stillAlive = resourceP1.health > 0;
    }

    /// <summary>
    /// Same rule as ProcessBlockForP1, with the AI defending against the player's modifiers.
    /// </summary>
    public void ProcessBlockForAI(StanceType stance, bool heavyAttack, out bool stillAlive) {
        float breaker = BreakerForAttack(stance, heavyAttack);
        if (resourceAI.stamina >= breaker) {
            SoundManager.Instance.PlaySound(SoundManager.Instance.enemySound.Miss(), 1f);
            resourceAI.stamina -= breaker;
        } else {
            resourceAI.stamina = 0f;
            float damage = DamageForAttack(stance, heavyAttack);
            damage += resourceP1.weaponModifier;
            if (resourceP1.critChance > UnityEngine.Random.Range(0, 100)) {
                damage *= critDamageModifier;
                SoundManager.Instance.PlaySound(SoundManager.Instance.playerSound.Crit());
            }
            damage -= resourceAI.armorModifier;
            damage /= 2f;
            SoundManager.Instance.PlaySound(SoundManager.Instance.enemySound.Hit(), SoundManager.Instance.enemyVolume);
            if (damage > 0) resourceAI.health -= damage;
        }
        stillAlive = resourceAI.health > 0;
    }

    /// <summary>
    /// Compares against the full cost, so stamina exactly equal to the cost is enough.
    /// </summary>
    public bool IsEnoughStaminaForAttackP1(StanceType stance, bool heavyAttack) {
        return resourceP1.stamina >= StaminaForAttack(stance, heavyAttack);
    }

    public bool IsEnoughStaminaForAttackAI(StanceType stance, bool heavyAttack) {
        return resourceAI.stamina >= StaminaForAttack(stance, heavyAttack);
    }

    /// <summary>
    /// Deducts only when the full cost is available, so stamina never goes negative here. With too
    /// little stamina the call does nothing silently, so whether the attack happens is decided by
    /// the IsEnough check.
    /// </summary>
    public void UseStaminaForAttackP1(StanceType stance, bool heavyAttack) {
        if (IsEnoughStaminaForAttackP1(stance, heavyAttack))
            resourceP1.stamina -= StaminaForAttack(stance, heavyAttack);
    }

    public void UseStaminaForAttackAI(StanceType stance, bool heavyAttack) {
        if (IsEnoughStaminaForAttackAI(stance, heavyAttack))
            resourceAI.stamina -= StaminaForAttack(stance, heavyAttack);
    }

    public bool IsEnoughStaminaForDodgeP1() {
        return resourceP1.stamina >= dodgeStaminaCost;
    }

    public bool IsEnoughStaminaForDodgeAI() {
        return resourceAI.stamina >= dodgeStaminaCost;
    }

    /// <summary>
    /// The dodge uses the same check-then-deduct rule with one flat cost for every stance.
    /// </summary>
    public void UseStaminaForDodgeP1() {
        if (IsEnoughStaminaForDodgeP1())
            resourceP1.stamina -= dodgeStaminaCost;
    }

    public void UseStaminaForDodgeAI() {
        if (IsEnoughStaminaForDodgeAI())
            resourceAI.stamina -= dodgeStaminaCost;
    }

    /// <summary>
    /// Both fighters are rebuilt from their stats, so each round starts at full health and stamina,
    /// and these start values become the caps. Bleeding left over from the previous round is
    /// cleared.
    /// </summary>
    public void NewRound(Stats statsP1, Stats statsAI) {
        CreateResourceFromStats(statsP1, resourceP1);
        CreateResourceFromStats(statsAI, resourceAI);

        statsCacheP1 = statsP1;
        statsCacheAI = statsAI;

        maxHealthP1 = resourceP1.health;
        maxStaminaP1 = resourceP1.stamina;
        maxHealthAI = resourceAI.health;
        maxStaminaAI = resourceAI.stamina;

        resourceP1.isBleeding = false;
        resourceP1.bleedTimer = 0f;
        resourceAI.isBleeding = false;
        resourceAI.bleedTimer = 0f;

        isRoundOn = true;
    }

    /// <summary>
    /// Replays the stats from the last NewRound(statsP1, statsAI) call, so that overload has to run
    /// first for the cache to hold real stats.
    /// </summary>
    public void NewRound() {
        NewRound(statsCacheP1, statsCacheAI);
    }

    public void StopRound() {
        isRoundOn = false;
    }

    /// <summary>
    /// Regeneration is applied before bleeding within the same frame.
    /// </summary>
    void Update() {
        if (!isRoundOn) return;

        // Per-second rates are scaled by frame time and capped at the starting maximum. Health
        // uses each fighter's own regeneration factor, while stamina uses one shared rate.
        resourceP1.health = Mathf.Min(maxHealthP1, resourceP1.health + resourceP1.healthRegenFactor * Time.deltaTime);
        resourceAI.health = Mathf.Min(maxHealthAI, resourceAI.health + resourceAI.healthRegenFactor * Time.deltaTime);
        resourceP1.stamina = Mathf.Min(maxStaminaP1, resourceP1.stamina + staminaRegenPerSecond * Time.deltaTime);
        resourceAI.stamina = Mathf.Min(maxStaminaAI, resourceAI.stamina + staminaRegenPerSecond * Time.deltaTime);

        if (resourceP1.isBleeding) {
            // The damage per second comes from the opponent's bleedDamage; e.g. 5 per second over
            // a bleedDuration of 3 costs about 15 health.
            resourceP1.health -= resourceAI.bleedDamage * Time.deltaTime;
            // Reported on each frame in which health is below zero while bleeding; health of
            // exactly 0 does not trigger it.
            if (resourceP1.health < 0) BattleManager.Instance.BleedDeathP1();
            resourceP1.bleedTimer += Time.deltaTime;
            // The bleed ends once its accumulated time passes bleedDuration.
            if (resourceP1.bleedTimer > bleedDuration) resourceP1.isBleeding = false;
        }
        if (resourceAI.isBleeding) {
            resourceAI.health -= resourceP1.bleedDamage * Time.deltaTime;
            if (resourceAI.health < 0) BattleManager.Instance.BleedDeathAI();
            resourceAI.bleedTimer += Time.deltaTime;
            if (resourceAI.bleedTimer > bleedDuration) resourceAI.isBleeding = false;
        }
    }

    /// <summary>
    /// Fraction of the round's starting health, clamped so negative health shows as 0 and the
    /// result never exceeds 1.
    /// </summary>
    public float GetHealthP1() {
        return Mathf.Clamp01(resourceP1.health / maxHealthP1);
    }

    public float GetHealthAI() {
        return Mathf.Clamp01(resourceAI.health / maxHealthAI);
    }

    public float GetStaminaP1() {
        return Mathf.Clamp01(resourceP1.stamina / maxStaminaP1);
    }

    public float GetStaminaAI() {
        return Mathf.Clamp01(resourceAI.stamina / maxStaminaAI);
    }

    public bool IsBleedingP1() {
        return resourceP1.isBleeding;
    }

    public bool IsBleedingAI() {
        return resourceAI.isBleeding;
    }
}
