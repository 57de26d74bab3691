/*
 * Gives every city a BankController on its own object and maps each city to a CityController.
 * Initialize must run first; it parents the bank objects under
 * EconomyController.AutomationTimersGO if that exists, else under this object. When a level loads
 * or is cleared, the current city's bank is told it opened or closed.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldController : MonoBehaviour
{
    private Dictionary<City, CityController> cities;

    public World model { get; private set; }

    public CityController CurrentCity
    {
        get { return GetCity(World.CurrentCity); }
    }

    public void Initialize(World world)
    {
        model = world;
        cities = new Dictionary<City, CityController>();
        var root = EconomyController.AutomationTimersGO ? EconomyController.AutomationTimersGO.transform : transform;
        foreach (var city in world.AllCities)
        {
            var bankGO = new GameObject(city.Name + "Bank");
            bankGO.transform.SetParent(root, false);
            cities.Add(city, new CityController(city, bankGO.AddComponent<BankController>()));
        }

        Events.LevelLoaded.Subscribe(onLevelLoaded);
        Events.LevelCleared.Subscribe(onLevelCleared);
    }

    public CityController GetCity(City city)
    {
        // An unknown city throws KeyNotFoundException, a null one ArgumentNullException.
        return cities[city];
    }

    private void OnDestroy()
    {
        Events.LevelLoaded.Unsubscribe(onLevelLoaded);
        Events.LevelCleared.Unsubscribe(onLevelCleared);
    }

    private void onLevelLoaded()
    {
        CurrentCity.Bank.OnCityOpened();
    }

    private void onLevelCleared()
    {
        CurrentCity.Bank.OnCityClosed();
    }
}
