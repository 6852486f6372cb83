/*
 * Picks a random element, favouring low Utility: each nonzero entry weighs (min + max) - utility.
 * Entries whose Utility is exactly 0 are skipped in every pass. get_random_utility_entry is the
 * extension-method form of the same call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class UtilityHelper
{
    public static T get_random_object<T>(IList<T> objects) where T : IUtilityObject
    {
        if (objects == null)
        {
            return default(T);
        }
        if (objects.Count <= 0)
        {
            return default(T);
        }
        if (objects.Count == 1)
        {
            return objects[0];
        }
        // Negative utilities are clamped to 0 for the minimum but not for the maximum.
        float min_utility = float.MaxValue;
        float max_utility = 0f;
        for (int i = 0; i < objects.Count; i++)
        {
            if (objects[i].Utility == 0f)
            {
                continue;
            }
            min_utility = Mathf.Min(Mathf.Max(objects[i].Utility, 0f), min_utility);
            max_utility = Mathf.Max(objects[i].Utility, max_utility);
        }
        // With utilities 1 and 3, min + max is 4, so the weights are 3 and 1 and the entry with
        // utility 1 is picked about three times in four.
        float min_plus_max = min_utility + max_utility;
        float total_weight = 0f;
        for (int j = 0; j < objects.Count; j++)
        {
            if (objects[j].Utility == 0f)
            {
                continue;
            }
            total_weight += Mathf.Max(min_plus_max - objects[j].Utility, 0f);
        }
        // Reached when no entry has a positive weight, for example when every utility is 0.
        if (total_weight <= 0f)
        {
            return default(T);
        }
        float roll = UnityEngine.Random.Range(0f, total_weight);
        for (int k = 0; k < objects.Count; k++)
        {
            float utility = Mathf.Max(objects[k].Utility, 0f);
            if (utility == 0f)
            {
                continue;
            }
            roll -= min_plus_max - utility;
            if (roll <= 0f)
            {
                return objects[k];
            }
        }
        return default(T);
    }

    public static T get_random_utility_entry<T>(this IList<T> source) where T : IUtilityObject =>
        get_random_object<T>(source);
}
