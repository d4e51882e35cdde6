// Stand-in for the game's own classes: only the members that SitRegen and its start call. No game.
using System.Collections.Generic;
using UnityEngine;

public class StatusEffect : ScriptableObject
{
    public string m_name = "";
    public string m_tooltip = "";
    public Sprite m_icon;
    public float m_ttl;
    public bool m_hidden;

    public int NameHash() => StableHash(name);

    public virtual void ModifyStaminaRegen(ref float staminaRegen)
    {
    }

    // FNV-1a: string.GetHashCode differs between runs, and the hash must not.
    internal static int StableHash(string text)
    {
        unchecked
        {
            int hash = (int)2166136261;
            foreach (char c in text) hash = (hash ^ c) * 16777619;
            return hash;
        }
    }
}

public class SEMan
{
    public static readonly int s_statusEffectRested = StatusEffect.StableHash("Rested");

    private readonly List<StatusEffect> _statusEffects = new List<StatusEffect>();

    public bool HaveStatusEffect(int nameHash) => _statusEffects.Exists(effect => effect.NameHash() == nameHash);

    public void AddStatusEffect(StatusEffect statusEffect, bool resetTime, int itemLevel, float skillLevel, int variant)
    {
        if (!HaveStatusEffect(statusEffect.NameHash())) _statusEffects.Add(statusEffect);
    }

    public void RemoveStatusEffect(int nameHash, bool quiet) => _statusEffects.RemoveAll(effect => effect.NameHash() == nameHash);

    public List<StatusEffect> GetStatusEffects() => _statusEffects;

    // The game passes the player's stamina regen rate through each attached effect every frame.
    public void ModifyStaminaRegen(ref float staminaRegen)
    {
        foreach (StatusEffect effect in _statusEffects) effect.ModifyStaminaRegen(ref staminaRegen);
    }
}

public class Player : MonoBehaviour
{
    public static Player m_localPlayer;

    // Set by the start, where the game would seat the player on a chair or the ground.
    public bool m_sitting;

    private readonly SEMan _seMan = new SEMan();

    public SEMan GetSEMan() => _seMan;
    public bool IsSitting() => m_sitting;
}

public class ObjectDB : MonoBehaviour
{
    public static ObjectDB instance;

    public List<StatusEffect> m_StatusEffects = new List<StatusEffect>();

    public StatusEffect GetStatusEffect(int nameHash) => m_StatusEffects.Find(effect => effect.NameHash() == nameHash);
}
