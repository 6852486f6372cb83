using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class UtilityHelper
{
    /// <summary>
    /// Picks an entry with probability falling as Utility rises: each nonzero entry weighs (min +
    /// max) - Utility. With utilities 1 and 3, weights are 3 and 1.
    /// </summary>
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
        float maxValue = float.MaxValue;
        float num2 = 0f;
        for (int i = 0; i < objects.Count; i++)
        {
            // Zero-utility entries are skipped entirely and can never be chosen.
            if (objects[i].Utility == 0f)
            {
                continue;
            }
            // Negative utilities are clamped to 0 for the minimum but still raise nothing in the
            // maximum.
            maxValue = Mathf.Min(Mathf.Max(objects[i].Utility, 0f), maxValue);
            num2 = Mathf.Max(objects[i].Utility, num2);
        }
        float num4 = maxValue + num2;
        float num5 = 0f;
        for (int j = 0; j < objects.Count; j++)
        {
            if (objects[j].Utility == 0f)
            {
                continue;
            }
            num5 += Mathf.Max(num4 - objects[j].Utility, 0f);
        }
        // No positive total weight means nothing can be picked; default is returned.
        if (num5 <= 0f)
        {
            return default(T);
        }
        float num7 = UnityEngine.Random.Range(0f, num5);
        for (int k = 0; k < objects.Count; k++)
        {
            float num9 = Mathf.Max(objects[k].Utility, 0f);
            if (num9 == 0f)
            {
                continue;
            }
            num7 -= num4 - num9;
            if (num7 <= 0f)
            {
                return objects[k];
            }
        }
        return default(T);
    }

    public static T get_random_utility_entry<T>(this IList<T> source) where T : IUtilityObject =>
        get_random_object<T>(source);
}
