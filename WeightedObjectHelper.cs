/*
 * Picks a random element with probability proportional to its integer Weight, with negative
 * weights counting as 0. WeightedObject is a minimal IWeightedObject that holds only a weight. An
 * empty list or a zero total returns default(T).
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class WeightedObject : IWeightedObject
{
    public WeightedObject(int weight)
    {
        Weight = weight;
    }

    public int Weight { get; set; }
}

public static class WeightedObjectHelper
{
    public static T get_random_object<T>(IList<T> objects) where T : IWeightedObject
    {
        if (objects.Count <= 0)
        {
            return default(T);
        }
        int total_weight = 0;
        for (int i = 0; i < objects.Count; i++)
        {
            total_weight += Mathf.Max(objects[i].Weight, 0);
        }
        if (total_weight == 0)
        {
            return default(T);
        }
        // Integer Range excludes the total, so the roll lies in [0, total) and a zero-weight entry is
        // never returned.
        int roll = UnityEngine.Random.Range(0, total_weight);
        // With weights 2, 0 and 3 the total is 5; rolls 0–1 return the first entry and rolls 2–4
        // return the third.
        for (int j = 0; j < objects.Count; j++)
        {
            roll -= Mathf.Max(objects[j].Weight, 0);
            if (roll < 0)
            {
                return objects[j];
            }
        }
        return default(T);
    }

    public static T get_random_weighted_entry<T>(this IList<T> source) where T : IWeightedObject =>
        get_random_object<T>(source);
}
