using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BoostTests
{
  private static Boost boost(BoostType type)
  {
    return BoostManager.Instance.get_boost(type);
  }

  [Fact]
  public void an_activated_boost_runs_for_its_time_adds_up_and_is_saved()
  {
    GameRun.start();
    List<float> added = new List<float>();
    Boost.on_boost_activated_event += (b, type, time) => added.Add(time);

    BoostManager.Instance.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.Shop, 2f);
    Host.run(1f);
    Assert.True(boost(BoostType.MagnetClaw).IsActive);
    boost(BoostType.MagnetClaw).activate(BoostActivationType.Shop, 2f);
    Assert.Equal(3f, boost(BoostType.MagnetClaw).TimeRemaining, 1);
    Host.run(3.1f);
    Assert.False(boost(BoostType.MagnetClaw).IsActive);
    Assert.Equal(0f, boost(BoostType.MagnetClaw).TimeRemaining);

    // Without a time the shop duration is added.
    boost(BoostType.FastRope).activate(BoostActivationType.Shop);
    Assert.Equal(new List<float> { 2f, 2f, boost(BoostType.FastRope).ActivationDurationIAP }, added);
    Host.run(1f);
    Host.quit();
    GameRun.start(1f, fresh: false);
    Assert.Equal(boost(BoostType.FastRope).ActivationDurationIAP - 2f, boost(BoostType.FastRope).TimeRemaining, 0);
    Assert.False(boost(BoostType.MagnetClaw).IsActive);
  }

  [Fact]
  public void at_the_active_cap_an_active_boost_is_extended_instead()
  {
    GameRun.start();
    BoostManager manager = BoostManager.Instance;
    Assert.Equal(2, manager.MaxActiveBoosts);
    manager.try_activate_boost(BoostType.ResourceMultiplier, BoostActivationType.Shop, 10f);
    manager.try_activate_boost(BoostType.MagnetClaw, BoostActivationType.Shop, 10f);

    Boost extended = manager.try_activate_boost(BoostType.FastRope, BoostActivationType.Shop, 5f);

    Assert.NotEqual(BoostType.FastRope, extended.BoostType);
    Assert.False(boost(BoostType.FastRope).IsActive);
    Assert.Equal(15f, extended.TimeRemaining, 1);
    Assert.Equal(25f, manager.get_active_boosts().Sum(b => b.TimeRemaining), 1);
  }

  [Fact]
  public void each_expired_offer_lengthens_the_next_delay_in_steps_up_to_the_max()
  {
    GameRun.start(1.5f);
    BoostManager manager = BoostManager.Instance;
    // default 300, after the first poll of 1 s and the threshold of 10 + 1.
    Assert.Equal(288f, manager.TimeUntilOffer);

    BoostOffer offer = new BoostOffer();
    for (int i = 0; i < 7; i++) {
      offer.expire();
    }
    Host.run(0.1f);
    // 7 expires at 3 a step: 300 + 2 * 60.
    Assert.Equal(409f, manager.TimeUntilOffer);

    // The expired offer's duration is waited out and counted against the next delay.
    offer.Duration = 5f;
    for (int i = 0; i < 30; i++) {
      offer.expire();
    }
    Host.run(4.9f);
    Assert.Equal(409f, manager.TimeUntilOffer);
    Host.run(0.2f);
    Assert.Equal(900f - 5f - 11f, manager.TimeUntilOffer);
  }
}

