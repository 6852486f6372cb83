// Stand-in for the IAP store plug-in's offer: name, display price and consumables read from the local offers file; purchasing answers unpaid.
using System.Collections.Generic;
using UnityEngine;

public class IAPOffer {
  public IAPOffer(string name, string price, Dictionary<string, int> consumable_info) {
    Name = name;
    Price = price;
    this.consumable_info = consumable_info;
  }

  public string Name { get; private set; }
  public string Price { get; private set; }
  public Dictionary<string, int> consumable_info { get; private set; }

  public void purchase(object arg) {
    Debug.Log("IAP purchase " + Name + " (" + Price + "): no store here, the purchase stays unpaid");
  }

  public override string ToString() {
    return Name;
  }
}

public interface IIAPSale {
}
