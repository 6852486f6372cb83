using System.Collections.Generic;
using UnityEngine;

public class PrizeManager : MonoBehaviourSingleton<PrizeManager> {
  private void Awake() {
    Instance = this;
  }

  public List<LootPrize> get_prizes(MachineType machine, PrizeLineType prize_line, SortType sort) { // GAP
    return new List<LootPrize>();
  }

  public LootPrize get_prize(string id) { // GAP
    return null;
  }

  public List<LootPrize> get_current_prizes() { // GAP
    return new List<LootPrize>();
  }

  public LootPrize get_random_current_prize() { // GAP
    return null;
  }

  public void on_setup() { // GAP
  }

  public void load() { // GAP
  }

  public void save() { // GAP
  }
}
