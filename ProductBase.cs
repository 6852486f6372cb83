/*
 * Serves as the shared base for shop products. On purchase it grants the attached GiftWithPurchase
 * bundles and counts the purchase, keeping counts and last purchase dates split by whether the
 * product was on sale at the time. These counters live in memory and reach storage only through
 * save and load, under keys built from ObjectName. Subclasses may override IsOnSale, DisplayName
 * and the setup, finalize and load hooks.
 */
using System;
using UnityEngine;

public abstract class ProductBase : MonoBehaviour, ISortable, IScrollViewData
{
	#region Events

	public static Action<ProductBase> on_purchased_event = null;

	#endregion

	#region Properties

	[SerializeField]
	private ResourceID m_widget_id;
	[SerializeField]
	private string m_display_name;
	[SerializeField]
	private int m_sort_weight;
	[SerializeField]
	private bool m_best_deal;
	[SerializeField]
	private bool m_most_popular;

	public int NumPurchasesNoSale { get; private set; }
	public int NumPurchasesSale { get; private set; }
	public DateTime LastPurchaseDateNoSale { get; private set; }
	public DateTime LastPurchaseDateSale { get; private set; }

	#endregion

	#region Functions

	/// <summary>
	/// Maps a currency change to the shop source used when crediting it. Only premium and primary
	/// currency have a source; every other type yields Invalid.
	/// </summary>
	public static PlayerResourceSource get_shop_source(PlayerResourceChangeData change)
	{
		if (change.ResourceType == PlayerResourceType.CurrencyPremium)
			return PlayerResourceSource.ShopCurrencyPremium;
		else if (change.ResourceType == PlayerResourceType.CurrencyPrimary)
			return PlayerResourceSource.ShopCurrencyPrimary;
		return PlayerResourceSource.Invalid;
	}

	#endregion

	#region Ops

	/// <summary>
	/// Gifts are granted before the counters change, and nothing is saved here, so the caller must
	/// call save to persist the new counts. Listeners of on_purchased_event already see the updated
	/// counts and dates.
	/// </summary>
	public virtual void finalize_purchase()
	{
		foreach (GiftWithPurchase gift in Gifts)
			gift.activate();

		if (IsOnSale)
		{
			++NumPurchasesSale;
			LastPurchaseDateSale = Main.LastConfirmedDate;
		}
		else
		{
			++NumPurchasesNoSale;
			LastPurchaseDateNoSale = Main.LastConfirmedDate;
		}

		if (on_purchased_event != null)
			on_purchased_event(this);
	}

	#endregion

	#region Object Interface

	public virtual void on_setup()
	{

	}

	/// <summary>
	/// A missing count key loads as zero; the dates come from SaveSystem.get_date with no default
	/// passed.
	/// </summary>
	public virtual void load()
	{
		NumPurchasesNoSale = SaveSystem.get_int(NumPurchasesNoSaleSaveKey, 0);
		NumPurchasesSale = SaveSystem.get_int(NumPurchasesSaleSaveKey, 0);
		LastPurchaseDateNoSale = SaveSystem.get_date(LastPurchaseDateNoSaleSaveKey);
		LastPurchaseDateSale = SaveSystem.get_date(LastPurchaseDateSaleSaveKey);
	}

	public void save()
	{
		SaveSystem.set_int(NumPurchasesNoSaleSaveKey, NumPurchasesNoSale);
		SaveSystem.set_int(NumPurchasesSaleSaveKey, NumPurchasesSale);
		SaveSystem.set_date(LastPurchaseDateNoSaleSaveKey, LastPurchaseDateNoSale);
		SaveSystem.set_date(LastPurchaseDateSaleSaveKey, LastPurchaseDateSale);
	}

	#endregion

	#region IScrollViewData

	public ResourceID WidgetID
	{
		get
		{
			return m_widget_id;
		}
	}

	public virtual string DisplayName
	{
		get
		{
			return m_display_name;
		}
	}

	public bool BestDeal
	{
		get
		{
			return m_best_deal;
		}
	}

	public bool MostPopular
	{
		get
		{
			return m_most_popular;
		}
	}

	public string IconName
	{
		get
		{
			return string.Empty;
		}
	}

	#endregion

	#region ISortable

	public int SortWeight
	{
		get
		{
			return m_sort_weight;
		}
	}

	public string ObjectName
	{
		get
		{
			return this.ToString();
		}
	}

	#endregion

	#region Access

	public int NumPurchases
	{
		get
		{
			return NumPurchasesNoSale + NumPurchasesSale;
		}
	}

	public DateTime LastPurchaseDate
	{
		get
		{
			return LastPurchaseDateNoSale > LastPurchaseDateSale ? LastPurchaseDateNoSale : LastPurchaseDateSale;
		}
	}

	/// <summary>
	/// The component lookup runs on first access and the result is cached, so gifts added to the
	/// object afterwards are not picked up.
	/// </summary>
	public GiftWithPurchase[] Gifts
	{
		get
		{
			if (m_gifts == null)
				m_gifts = GetComponents<GiftWithPurchase>();
			return m_gifts;
		}
	}

	public virtual bool IsOnSale
	{
		get
		{
			return false;
		}
	}

	#endregion

	#region Members

	private GiftWithPurchase[] m_gifts;

	#endregion

	#region Keys

	/// <summary>
	/// Every key starts with ObjectName, so two products with the same ObjectName share saved
	/// counts. The no-sale count is stored under the plain NumPurchases suffix.
	/// </summary>
	private string NumPurchasesNoSaleSaveKey
	{
		get
		{
			return ObjectName + "::NumPurchases";
		}
	}

	private string NumPurchasesSaleSaveKey
	{
		get
		{
			return ObjectName + "::NumPurchasesSale";
		}
	}

	private string LastPurchaseDateNoSaleSaveKey
	{
		get
		{
			return ObjectName + "::LastPurchaseDateNoSale";
		}
	}

	private string LastPurchaseDateSaleSaveKey
	{
		get
		{
			return ObjectName + "::LastPurchaseDateSale";
		}
	}

	#endregion
}
