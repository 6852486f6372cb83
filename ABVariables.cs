/// <summary>
/// Holds the game's tunable A/B-test variables as static read-only fields, created once when the
/// class is first used. Each field pairs a key string, spelled the same as the field name, with the
/// default value written beside it. The defaults are typed as bool, int, float and int array
/// through the generic ABVariable, and text values use the separate ABVariableString type. Two int
/// defaults set a range for random video rewards, from 1 up to 3. A default int array lists the
/// first video rewards, 3 and then 2. Renaming a key string would break its match with the field
/// name.
/// </summary>
public static class ABVariables {
  public static readonly ABVariable<bool> ASSET_BUNDLES_ENABLED = new ABVariable<bool>("ASSET_BUNDLES_ENABLED", true);
  public static readonly ABVariable<bool> INTERSTITIAL_AVAILABILITY = new ABVariable<bool>("INTERSTITIAL_AVAILABILITY", true);
  public static readonly ABVariable<bool> SHOP_BOOST_TUTORIAL_ENABLED = new ABVariable<bool>("SHOP_BOOST_TUTORIAL_ENABLED", true);

  public static readonly ABVariable<int> CURRENCY_PREMIUM_STARTING_AMOUNT = new ABVariable<int>("CURRENCY_PREMIUM_STARTING_AMOUNT", 10);
  public static readonly ABVariable<int> FACEBOOK_INVITE_LIMIT_PER_DAY = new ABVariable<int>("FACEBOOK_INVITE_LIMIT_PER_DAY", 20);
  public static readonly ABVariable<int> INTERSTITIALS_UNLOCK_LEVEL = new ABVariable<int>("INTERSTITIALS_UNLOCK_LEVEL", 5);
  public static readonly ABVariable<int> STARTING_CLAW_MAX_LEVEL = new ABVariable<int>("STARTING_CLAW_MAX_LEVEL", 1);
  public static readonly ABVariable<int> VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT = new ABVariable<int>("VIDEO_CURRENCY_PREMIUM_REWARD_AMOUNT", 1);
  public static readonly ABVariable<int> VIDEO_RANDOM_REWARD_MIN = new ABVariable<int>("VIDEO_RANDOM_REWARD_MIN", 1);
  public static readonly ABVariable<int> VIDEO_RANDOM_REWARD_MAX = new ABVariable<int>("VIDEO_RANDOM_REWARD_MAX", 3);
  public static readonly ABVariable<int> TAPJOY_SALE_POPUP_COOLDOWN = new ABVariable<int>("TAPJOY_SALE_POPUP_COOLDOWN", 86400);

  public static readonly ABVariable<float> INTERSTITIAL_GLOBAL_COOLDOWN_SECONDS = new ABVariable<float>("INTERSTITIAL_GLOBAL_COOLDOWN_SECONDS", 180f);
  public static readonly ABVariable<float> CROSS_PROMO_TOAST_DISPLAY_DURATION = new ABVariable<float>("CROSS_PROMO_TOAST_DISPLAY_DURATION", 5f);
  public static readonly ABVariable<float> CURRENCY_LIMITED_SHOP_BONUS_MODIFIER = new ABVariable<float>("CURRENCY_LIMITED_SHOP_BONUS_MODIFIER", 1f);

  public static readonly ABVariable<int[]> VIDEO_RANDOM_INITIAL_REWARDS = new ABVariable<int[]>("VIDEO_RANDOM_INITIAL_REWARDS", new int[] { 3, 2 });

  public static readonly ABVariableString STARTING_CLAW_ABILITY_NAME = new ABVariableString("STARTING_CLAW_ABILITY_NAME", "Magnet");
  public static readonly ABVariableString TAPJOY_SALE_END_DATE = new ABVariableString("TAPJOY_SALE_END_DATE", "");
}
