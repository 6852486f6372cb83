/*
 * Serialized description of one claw machine: type, name, unlock level, optional DLC bundle and
 * grab cost. Unlocked compares the player's current level, and DLCBundleID turns the bundle enum
 * into an id through AssetBundleHelper.
 */
using System;
using UnityEngine;

[Serializable]
public class Machine {
  [SerializeField]
  private MachineType m_machine_type;
  [SerializeField]
  private string m_display_name;
  [SerializeField]
  private int m_unlock_level;
  [SerializeField]
  private PC2AssetBundle m_asset_bundle = PC2AssetBundle.Invalid;
  [SerializeField]
  private PlayerResourceChangeData m_grab_attempt_cost;

  public MachineType MachineType {
    get { return m_machine_type; }
  }

  public string DisplayName {
    get { return m_display_name; }
  }

  public int UnlockLevel {
    get { return m_unlock_level; }
  }

  public bool Unlocked {
    // Inclusive: a machine with unlock level 5 is unlocked from player level 5 on.
    get { return MonoBehaviourSingleton<Player>.Instance.Level >= m_unlock_level; }
  }

  // A machine without a bundle ships with the game; a DLC machine is on disk once its bundle is cached.
  public bool IsAvailableOnDisk {
    // The cache is checked on every read, so a finished download shows up without refreshing
    // anything here.
    get { return string.IsNullOrEmpty(DLCBundleID) || DownloadManager.Instance.cached_bundle_ids.Contains(DLCBundleID); }
  }

  public string DLCBundleID {
    get { return AssetBundleHelper.get_asset_bundle_id(m_asset_bundle); }
  }

  public PlayerResourceChangeData GrabAttemptCost {
    get { return m_grab_attempt_cost; }
  }
}
