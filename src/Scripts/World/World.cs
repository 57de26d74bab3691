/*
 * Singleton holding the country and city data. The first Instance read loads it from the
 * PermanentData/World text resource unless Countries already has entries. AllCities flattens every
 * country's cities once and caches the list. CurrentCity is static and cleared when World is
 * destroyed; CurrentCountry is the country whose list contains it, or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Singleton;
using UnityEngine;

public class World : Singleton<World>
{
    public const string DataPath = "PermanentData/World";

    public List<Country> Countries;

    [NonSerialized]
    public GlobalBank GlobalBank = new GlobalBank();

    private List<City> allCities;

    public static City CurrentCity { get; set; }

    public static Country CurrentCountry
    {
        get { return Instance.Countries.Find(c => c.Cities.Contains(CurrentCity)); }
    }

    public static bool IsInitialized
    {
        get { return CurrentCity != null; }
    }

    public List<City> AllCities
    {
        get
        {
            if (allCities == null)
            {
                allCities = Countries.SelectMany(c => c.Cities).ToList();
            }
            return allCities;
        }
    }

    public override void OnInitialize()
    {
        if (Countries == null || Countries.Count == 0)
        {
            JsonUtility.FromJsonOverwrite(Resources.Load<TextAsset>(DataPath).text, this);
            // Clears the cache so AllCities is rebuilt from the loaded countries.
            allCities = null;
        }
    }

    public static void SetCityUnlocked(int cityId)
    {
        var city = City.GetByID(cityId);
        city.IsUnlocked = true;
        Events.CityUnlocked.Publish(city.Name, Instance.AllCities.Count(c => c.IsUnlocked));
    }

    private void OnDestroy()
    {
        CurrentCity = null;
    }
}
