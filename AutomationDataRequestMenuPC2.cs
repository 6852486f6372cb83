/*
 * Reports game state to automation requests as nested string-keyed dictionaries. It covers
 * settings and account logins, resource and statistics counts, and the names of the top screen and
 * popup. Each menu builds new dictionaries from singleton managers and Statistics on every call,
 * so the values show the state at the moment of the request. Private helpers build the
 * per-resource, per-boost and per-prize-line sections that on_resources_menu nests under its keys.
 */
using System.Collections.Generic;

public class AutomationDataRequestMenuPC2 : AutomationDataRequestMenu
{
	protected override Dictionary<string, object> on_general_status_menu()
	{
		// Music and Sound report whether each is enabled, so the mute flags are negated: muted
		// music reports false.
		Dictionary<string, object> settings = new Dictionary<string, object>
		{
			{ "Music", !SoundManager.Instance.MuteMusic },
			{ "Sound", !SoundManager.Instance.MuteSFX },
			{ "Notifications", Main.NotificationsOn },
			{ "DoubleTapGrab", Main.DoubleClickGrab }
		};

		return new Dictionary<string, object>
		{
			{ "Settings", settings },
			{ "FacebookConnected", GCFacebookManager.Instance.IsLoggedIn },
			{ "GoogleConnected", GCGooglePlayGamesManager.Instance.IsLoggedIn }
		};
	}

	protected override Dictionary<string, object> on_resources_menu()
	{
		Dictionary<string, object> current_level = new Dictionary<string, object>
		{
			{ "CurrentLevel", Player.Instance.Level },
			{ "TotalXP", PlayerResourceManager.Instance.get_amount(PlayerResourceType.XP) }
		};

		Dictionary<string, object> claws = new Dictionary<string, object>
		{
			{ "TotalCount", Statistics.NumLootCapsuleClawAquired + 1 },
			{ "CurrentCount", ClawInventory.Instance.Claws.Count }
		};

		Dictionary<string, object> prize_wheel = new Dictionary<string, object>
		{
			{ "TotalSpins", Statistics.NumPrizeWheelSpinAttempts }
		};

		Dictionary<string, object> capsules = new Dictionary<string, object>
		{
			{ "TotalCount", Statistics.NumLootCapsuleAquired },
			{ "TotalClawCount", Statistics.NumLootCapsuleClawAquired },
			{ "TotalBoostCount", Statistics.NumLootCapsuleBoostAcquired },
			{ "TotalResourceCount", Statistics.NumLootCapsuleResourceAcquired },
			{ "TotalMysteryRewardCount", Statistics.NumLootCapsuleMysteryRewardAcquired }
		};

		// Coins, Gems and Tickets each get a TotalCount/CurrentCount pair from get_resource_data.
		// Prizes and PrizeLines both walk the same prize-line list, the first with per-prize
		// counts and the second with line levels.
		return new Dictionary<string, object>
		{
			{ "Coins", get_resource_data(PlayerResourceType.CurrencyLimited) },
			{ "Gems", get_resource_data(PlayerResourceType.CurrencyPremium) },
			{ "Tickets", get_resource_data(PlayerResourceType.CurrencyPrimary) },

			{ "XP", current_level },
			{ "Boosts", get_boosts_data() },
			{ "Prizes", get_prizes_data() },
			{ "PrizeLines", get_prizelines_data() },

			{ "Claws", claws },
			{ "PrizeWheel", prize_wheel },
			{ "Capsules", capsules }
		};
	}

	protected override Dictionary<string, object> on_screens_menu()
	{
		// The screen name is chosen in this order. With no top screen but an active machine, it is
		// "ScreenMachine" plus the machine type. A shop screen gives "ScreenShop" plus its current
		// display. Any other screen gives its full type name. No screen and no machine leaves it
		// empty.
		string top_screen_type = string.Empty;
		ScreenBase cur_screen = ScreenManager.Instance.get_top_screen();
		if (cur_screen == null)
		{
			if (MachineManager.CurrentMachineType != MachineType.None)
			{
				top_screen_type = string.Format("ScreenMachine{0}", MachineManager.CurrentMachineType);
			}
		}
		else
		{
			if (cur_screen is ScreenShop)
			{ 
				top_screen_type = string.Format("ScreenShop{0}", (cur_screen as ScreenShop).CurrentDisplay);
			}
			else
			{
				top_screen_type = cur_screen.GetType().ToString();
			}
		}
		
		PopupBase popup = PopupManager.Instance.get_top_popup();
		// An empty string, not null, marks that there is no popup, as with the screen name.
		string top_popup_type = popup == null ? string.Empty : popup.GetType().ToString();

		return new Dictionary<string, object>
		{
			{ "CurrentScreen", top_screen_type },
			{ "CurrentPopup", top_popup_type }
		};
	}

	protected override Dictionary<string, object> on_buttons_menu()
	{
		return null;
	}

	/// <summary>
	/// total is the lifetime acquired count from Statistics and amount is the current balance. For
	/// example, 500 earned and 120 held reports TotalCount 500 and CurrentCount 120.
	/// </summary>
	private Dictionary<string, object> get_resource_data(PlayerResourceType resource)
	{
		int amount = PlayerResourceManager.Instance.get_amount(resource);
		int total = Statistics.get_num_acquired(resource);

		return new Dictionary<string, object>
		{
			{ "TotalCount", total },
			{ "CurrentCount", amount }
		};
	}

	private Dictionary<string, object> get_boosts_data()
	{
		Dictionary<string, object> data = new Dictionary<string, object>();
		// Every declared BoostType except None becomes a key named by its ToString, holding its
		// collected and purchased counts.
		BoostType[] boost_types = System.Enum.GetValues(typeof(BoostType)) as BoostType[];
		foreach (BoostType boost_type in boost_types)
		{
			// Skip None type.
			if (boost_type == BoostType.None)
			{
				continue;
			}

			data[boost_type.ToString()] = new Dictionary<string, object>
			{
				{ "CollectedCount", Statistics.get_boosts_collected_count(boost_type) },
				{ "PurchasedCount", Statistics.get_boosts_purchased_count(boost_type) }
			};
		}
		return data;
	}

	private Dictionary<string, object> get_prizes_data()
	{
		Dictionary<string, object> data = new Dictionary<string, object>
		{
			{ "TotalCount", Statistics.NumLootPrizeAquired }
		};

		List<object> prize_lines = new List<object>();
		foreach (PrizeLine prize_line in PrizeLineManager.Instance.PrizeLines)
		{
			// Prizes are fetched per machine and line, sorted by display name. Because they are
			// keyed by ObjectName, two prizes sharing an ObjectName keep only the last count.
			List<LootPrize> prizes = PrizeManager.Instance.get_prizes(prize_line.MachineType, prize_line.PrizeLineType, SortType.DisplayName);

			Dictionary<string, object> line_data = new Dictionary<string, object>();
			Dictionary<string, object> prize_count_data = new Dictionary<string, object>();
			foreach (LootPrize prize in prizes)
			{
				prize_count_data[prize.ObjectName] = prize.PrizeCount;
			}
			line_data["Machine"] = prize_line.MachineType.ToString();
			line_data["Name"] = prize_line.DisplayName;
			line_data["CurrentCount"] = prize_count_data;

			prize_lines.Add(line_data);
		}

		data["PrizeLines"] = prize_lines;

		return data;
	}

	private List<object> get_prizelines_data()
	{
		List<object> prize_lines = new List<object>();
		// One entry per prize line, in the order PrizeLineManager lists them.
		foreach (PrizeLine prize_line in PrizeLineManager.Instance.PrizeLines)
		{
			Dictionary<string, object> line_data = new Dictionary<string, object>
			{
				{ "Machine", prize_line.MachineType.ToString() },
				{ "Name", prize_line.DisplayName },
				{ "Level", prize_line.Level }
			};
			prize_lines.Add(line_data);
		}

		return prize_lines;
	}
}
