using System;
using UnityEngine;

public class PlayerResourceCurrencyLimited : PlayerResource {
  public static PlayerResourceCurrencyLimited Instance { get; private set; }

  public bool CanCollect { // GAP
    get { return false; }
  }

  public TimeSpan TimeRemaining { // GAP
    get { return TimeSpan.Zero; }
  }

  private void Awake() {
    Instance = this;
  }
}
