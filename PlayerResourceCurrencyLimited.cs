using System;
using UnityEngine;

/// <summary>
/// The coins: once below the refill maximum, a refill comes due after the refill time, and collecting it tops
/// the amount back up to that maximum (raised by the prize-line RegenAmount bonus).
/// </summary>
public class PlayerResourceCurrencyLimited : PlayerResource {
  [SerializeField]
  private int m_refill_maximum;
  [SerializeField]
  private float m_refill_time_seconds;

  // When the running refill comes due; default while none runs.
  private DateTime m_refill_date;

  public static PlayerResourceCurrencyLimited Instance { get; private set; }

  private int RefillMaximum {
    get { return Mathf.RoundToInt(m_refill_maximum * (1.0f + BonusManager.Instance.get_prize_line_bonus_float_value(PrizeLineBonusType.RegenAmount))); }
  }

  public bool CanCollect {
    get { return TimeRemaining <= TimeSpan.Zero; }
  }

  public TimeSpan TimeRemaining {
    get {
      if (m_refill_date == default(DateTime)) {
        return TimeSpan.Zero;
      }
      TimeSpan remaining = m_refill_date - Main.LastConfirmedDate;
      return remaining > TimeSpan.Zero ? remaining : TimeSpan.Zero;
    }
  }

  private string RefillSaveKey {
    get { return SaveKey + "::RefillDate"; }
  }

  private void Awake() {
    Instance = this;
  }

  public override void load() {
    base.load();
    m_refill_date = SaveSystem.get_date(RefillSaveKey);
  }

  public override void save() {
    base.save();
    SaveSystem.set_date(RefillSaveKey, m_refill_date);
  }

  public override void add_amount(int amount, PlayerResourceSource source) {
    base.add_amount(amount, source);
    update_refill();
  }

  /// <summary>
  /// A click (the HUD's collect button): takes the refill that has come due.
  /// </summary>
  public void collect() {
    update_refill();
    if (m_refill_date == default(DateTime) || !CanCollect) {
      return;
    }
    m_refill_date = default(DateTime);
    PlayerResourceManager.Instance.add_amount(ResourceType, RefillMaximum - Amount, PlayerResourceSource.PlayerActivatedRegen);
  }

  // The refill starts when the amount falls below the refill maximum and stops once it is back up.
  private void update_refill() {
    if (Amount >= RefillMaximum) {
      m_refill_date = default(DateTime);
    }
    else if (m_refill_date == default(DateTime)) {
      m_refill_date = Main.LastConfirmedDate.AddSeconds(m_refill_time_seconds);
    }
  }
}
