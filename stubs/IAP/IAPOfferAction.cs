// Stand-in for the IAP store plug-in's offer actions: what a completed purchase unlocks, found by their [IAPOfferActionName] names.
using System;
using UnityEngine;

[AttributeUsage(AttributeTargets.Class)]
public class IAPOfferActionNameAttribute : Attribute {
  public IAPOfferActionNameAttribute(string name) {
    Name = name;
  }

  public string Name { get; private set; }
}

public abstract class IAPOfferActionConsumable : MonoBehaviour {
  public abstract bool initialize(string val);
  public abstract void unlock_from_purchase();
  public abstract int get_num_consumables();
}
