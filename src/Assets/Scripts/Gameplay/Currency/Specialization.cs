/*
 * Describes one currency's specialization (names, sprites, unit value, speed and prices) and keeps
 * a static lookup from Currency to its Specialization. Initialize must run before any lookup. It
 * rebuilds SpecByCurrency from the PlayerSpecializations array of the scene's Specializations
 * component, then raises OnInitialize so listeners can read the table. IsImplemented answers from
 * a fixed exclusion set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Specialization
{
	public string ItemName;
	public string LocalizedName;
	
	public Currency Currency;

	[Tooltip("Unit - is a base measure for all resources. This value defines how valuable currency is")]
	public int Units;
	public float ProductionSpeedMultiplier;
	
	public Sprite CurrencyDashBoardSprite; // online pack
	public Sprite CurrencyOnBuildingSprite; // middle-level building resource icon
	public Sprite CurrencyOnBuildingBackSprite; // middle-level building icon's back
	public Sprite MarketItemSprite; // Marker items Icons

	public Sprite MarketItemHeaderSprite;    // Market Item head
	public Sprite IngameItemSprite; // ingame pack (In the rightDown)
	public bool Available = false; // online pack view

	[Tooltip("Price that displays in a city MarketPlace")]
	public int BaseMarketPrice;						// A - The price in markeplace


	[Tooltip("Start price for setting Spec in certain building")]
	public int BaseSettingPrice;					// B

	[Tooltip("Revenue that may be recieved with a singletone (One-block) building")]
	public int BaseRevenue;                         // C

    public Materializer Materializer;

	/// <summary>
	/// Null until Initialize runs, so any read of it before then throws. Building reads it to
	/// resolve its Specialization and its prices.
	/// </summary>
	public static Dictionary<Currency, Specialization> SpecByCurrency;

	public static Action OnInitialize;

	public static void Initialize() {
		SpecByCurrency = new Dictionary<Currency, Specialization>();
		CacheDict(SpecByCurrency, Specializations.FindObjectOfType<Specializations>().PlayerSpecializations);

		if(OnInitialize != null) {
			OnInitialize.Invoke();
		}
	}

	
	/// <summary>
	/// The inner loop compares each entry's Currency with every declared enum value, so an entry
	/// whose Currency is not a declared member is never added. Two entries with the same Currency
	/// make Dictionary.Add throw.
	/// </summary>
	private static void CacheDict(Dictionary<Currency, Specialization> dict, Specialization[] playerSpecs) {
		foreach(Specialization item in playerSpecs) {
			foreach(Currency val in Enum.GetValues(typeof(Currency))) {
				if(item.Currency == val) {
					dict.Add(val, item);
				}
			}
		}
	}

	public static bool IsImplemented(Currency currency) {
		foreach(Currency val in NotImplementedCurrencies) {
			if(currency == val)
				return false;
		}
		return true;
	}

	/// <summary>
	/// A new list is built on every read. IsImplemented returns false for Hard, Meat and Steel and
	/// true for anything else.
	/// </summary>
	private static List<Currency> NotImplementedCurrencies {
		get {
			return new List<Currency>(new Currency[] { Currency.Hard, Currency.Meat, Currency.Steel });
		}
	}
}
