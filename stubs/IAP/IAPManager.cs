// Stand-in for the IAP store plug-in's manager: offers and sales come from a local JSON file (IAP_OFFERS_FILE); only a test's call completes a purchase.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class IAPManager {
  private class Sale : IIAPSale {
    public string Name;
    public DateTime Start;
    public DateTime End;
    public List<string> Offers;

    public override string ToString() {
      return Name;
    }
  }

  private static IAPManager s_instance;
  private static string s_offers_file = ServiceSettings.get("IAP_OFFERS_FILE", "stubs/IAP/offers.json");

  private readonly Dictionary<string, IAPOffer> m_offers = new Dictionary<string, IAPOffer>();
  private readonly List<Sale> m_sales = new List<Sale>();
  private Dictionary<string, Type> m_action_types;

  public static IAPManager Instance {
    get { return s_instance ?? (s_instance = new IAPManager()); }
  }

  // Setting it reloads the store from the new file.
  public static string OffersFile {
    get { return s_offers_file; }
    set {
      s_offers_file = value;
      s_instance = null;
    }
  }

  public IIAPSale ActiveSale { get; private set; }

  private IAPManager() {
    load();
  }

  public IAPOffer get_offer(string offer_name) {
    IAPOffer offer;
    return offer_name != null && m_offers.TryGetValue(offer_name, out offer) ? offer : null;
  }

  public bool is_on_sale(string sale_offer_name) {
    Sale sale = ActiveSale as Sale;
    return sale != null && sale.Offers.Contains(sale_offer_name) && m_offers.ContainsKey(sale_offer_name);
  }

  public void process_sales() {
    DateTime now = NetworkTime.ProjectedDate;
    Sale sale = m_sales.FirstOrDefault(s => s.Start <= now && now < s.End);
    if (sale == ActiveSale) {
      return;
    }
    IIAPSale old_sale = ActiveSale;
    ActiveSale = sale;
    Debug.Log("IAP active sale: " + (sale == null ? "none" : sale.Name));
    IAPHelper.raise_active_sale_changed(old_sale, sale);
  }

  public void complete_purchase_for_test(IAPOffer offer) {
    if (offer == null) {
      return;
    }
    Debug.Log("IAP purchase " + offer.Name + " completed by a test");
    foreach (KeyValuePair<string, int> info in offer.consumable_info) {
      Type type = find_action_type(info.Key);
      if (type == null) {
        Debug.LogWarning("IAP: no offer action named " + info.Key);
        continue;
      }
      GameObject host = ServiceHost.HostObject;
      IAPOfferActionConsumable action = (IAPOfferActionConsumable)(host.GetComponent(type) ?? host.AddComponent(type));
      if (action.initialize(info.Value.ToString())) {
        action.unlock_from_purchase();
      }
    }
    IAPHelper.raise_purchase_successful(offer);
  }

  private Type find_action_type(string action_name) {
    if (m_action_types == null) {
      m_action_types = new Dictionary<string, Type>();
      foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
        Type[] types;
        try {
          types = assembly.GetTypes();
        } catch (System.Reflection.ReflectionTypeLoadException e) {
          types = e.Types.Where(t => t != null).ToArray();
        }
        foreach (Type type in types) {
          if (type.IsAbstract || !type.IsSubclassOf(typeof(IAPOfferActionConsumable))) {
            continue;
          }
          foreach (IAPOfferActionNameAttribute attribute in type.GetCustomAttributes(typeof(IAPOfferActionNameAttribute), false)) {
            m_action_types[attribute.Name] = type;
          }
        }
      }
    }
    Type found;
    return m_action_types.TryGetValue(action_name, out found) ? found : null;
  }

  private void load() {
    string path = ServiceSettings.find_file(s_offers_file);
    if (!File.Exists(path)) {
      Debug.LogWarning("IAP: offers file not found: " + path);
      return;
    }
    try {
      using (JsonDocument document = JsonDocument.Parse(File.ReadAllText(path))) {
        JsonElement root = document.RootElement;
        JsonElement list;
        if (root.TryGetProperty("offers", out list)) {
          foreach (JsonElement item in list.EnumerateArray()) {
            Dictionary<string, int> info = new Dictionary<string, int>();
            JsonElement consumables;
            if (item.TryGetProperty("consumable_info", out consumables)) {
              foreach (JsonProperty property in consumables.EnumerateObject()) {
                info[property.Name] = property.Value.GetInt32();
              }
            }
            string name = item.GetProperty("name").GetString();
            m_offers[name] = new IAPOffer(name, item.GetProperty("price").GetString(), info);
          }
        }
        if (root.TryGetProperty("sales", out list)) {
          foreach (JsonElement item in list.EnumerateArray()) {
            m_sales.Add(new Sale {
              Name = item.GetProperty("name").GetString(),
              Start = item.GetProperty("start").GetDateTime().ToUniversalTime(),
              End = item.GetProperty("end").GetDateTime().ToUniversalTime(),
              Offers = item.GetProperty("offers").EnumerateArray().Select(e => e.GetString()).ToList()
            });
          }
        }
      }
      Debug.Log("IAP: " + m_offers.Count + " offers, " + m_sales.Count + " sales from " + path);
    } catch (Exception e) {
      Debug.LogWarning("IAP: cannot read offers file " + path + ": " + e.Message);
    }
  }
}
