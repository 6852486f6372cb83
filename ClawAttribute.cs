/*
 * A serializable claw bonus entry with points and a point limit. Its weight for weighted selection
 * is the room left below the limit, and it saves and loads its three fields under keys built from
 * a prefix the caller supplies.
 */
using System;
using UnityEngine;

[Serializable]
public class ClawAttribute : IWeightedObject
{
    public ClawBonusType ClawBonusType;
    public int Points;
    public int PointLimit;

    public ClawAttribute() { }
    public ClawAttribute(ClawBonusType type)
    {
        ClawBonusType = type;
    }

    public int Weight
    {
        get
        {
            // For example, 3 points out of a limit of 10 weighs 7, a full entry weighs 0, and
            // points above the limit give a negative weight.
            return PointLimit - Points;
        }
    }

    public void save(string save_key_prefix)
    {
        SaveSystem.set_enum(get_claw_bonus_type_save_key(save_key_prefix), ClawBonusType);
        SaveSystem.set_int(get_points_save_key(save_key_prefix), Points);
        SaveSystem.set_int(get_points_limit_save_key(save_key_prefix), PointLimit);
    }

    public void load(string save_key_prefix)
    {
        // A missing type key keeps the current type, while missing counts read as 0, and negative
        // saved counts are clamped to 0.
        ClawBonusType = SaveSystem.get_enum<ClawBonusType>(get_claw_bonus_type_save_key(save_key_prefix), ClawBonusType);
        Points = Mathf.Max(SaveSystem.get_int(get_points_save_key(save_key_prefix), 0), 0);
        PointLimit = Mathf.Max(SaveSystem.get_int(get_points_limit_save_key(save_key_prefix), 0), 0);
    }

    public override string ToString()
    {
        return ClawBonusType.ToString() + ": " + Points + " / " + PointLimit;
    }

    private string get_claw_bonus_type_save_key(string save_key_prefix)
    {
        // The prefix is joined directly with no separator, so the caller must supply any separator
        // it needs.
        return save_key_prefix + "ClawBonusType";
    }

    private string get_points_save_key(string save_key_prefix)
    {
        return save_key_prefix + "Points";
    }

    private string get_points_limit_save_key(string save_key_prefix)
    {
        return save_key_prefix + "PointsLimit";
    }
}
