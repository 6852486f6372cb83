/*
 * Spawns the ArcadeMonkey03 prize once per save, tied to this generator's mission. On setup it
 * listens for resource changes at once if its mission is already in a slot and unfinished;
 * otherwise it first waits for that mission to start. The first CurrencyLimited change after at
 * least one depleted grab or an IAP purchase spawns the prize, stores the Spawned flag in the save
 * system and unsubscribes, so later setups return early.
 */
using System.Linq;
using UnityEngine;

public class LinearMissionGeneratorArcadeMonkey03 : LinearMissionGenerator {
  private const string SPAWNED_SAVE_KEY = "LinearMissionGeneratorMonkey03::Spawned";

  public static bool Spawned {
    get {
      return SaveSystem.get_bool(SPAWNED_SAVE_KEY, false);
    }

    private set {
      SaveSystem.set_bool(SPAWNED_SAVE_KEY, value);
    }
  }

#region MonoBehaviourSingleton

  public override void on_setup() {
    base.on_setup();

    // Nothing is armed once the prize was spawned or a mission from this generator was completed.
    if (Spawned || NumMissionsCompleted != 0) {
      return;
    }

    MissionSlot my_slot = MissionManager.Instance.Slots.FirstOrDefault(
        x => { return x.Mission != null && x.Mission.UniqueGeneratorID == UniqueGeneratorID; }
    );

    if (my_slot != null && my_slot.Mission != null) {
      // Can resume...
      if (my_slot.Mission.Objective.Progress < 1.0f) {
        // A mission loaded with its objective already complete leaves nothing subscribed.
        PlayerResource.on_resource_changed_event += on_resource_changed_listener;
      }
    } else {
      // Must wait for mission to be generated...
      Mission.on_new_mission_started_event += on_new_mission_started_listener;
    }
  }

#endregion

#region Listeners

  private void on_resource_changed_listener(PlayerResourceType type, int amount, int delta, PlayerResourceSource source) {
    if (type != PlayerResourceType.CurrencyLimited) {
      return;
    }

    // Can purchase at any time, but let's force one grab.
    if (Statistics.TotalGrabsDepletedCount == 0 && !ProductManager.Instance.HasPurchasedProductIAP) {
      return;
    }

    LootPrize prize = PrizeManager.Instance.get_prize("ArcadeMonkey03");

    if (prize == null) {
      return;
    }

    WorldObjectFactory.Instance.spawn(prize, SpawnSource.MissionAction, true);

    Spawned = true;

    PlayerResource.on_resource_changed_event -= on_resource_changed_listener;
  }

  private void on_new_mission_started_listener(Mission mission) {
    if (mission.UniqueGeneratorID != UniqueGeneratorID) {
      return;
    }

    PlayerResource.on_resource_changed_event += on_resource_changed_listener;
    Mission.on_new_mission_started_event    -= on_new_mission_started_listener;
  }

#endregion
}
