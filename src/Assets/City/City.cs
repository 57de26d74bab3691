/*
 * Serializable city data: identity, unlock prices, bank, buildings, market, areas, grid size and
 * camera start. It also has lookups into World.Instance.AllCities by ID or by name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class City
{
    public int ID;
    public string Name;
    public bool IsUnlocked;
    public Cash[] UnlockCashes;
    public Bank Bank;
    public List<BuildingData> Buildings = new List<BuildingData>();
    public List<Currency> Specializations;
    public Market Market;
    public List<AreaElement> Areas;
    public AreaModel InitialArea;
    public Vector3 GridSize;
    public Vector3 InitialCameraPosition;
    public List<Vector2Int> AvailableCells;

    public string LocalizedName
    {
        // Builds the key from 'City.' plus Name, so Name 'Harbor' looks up 'City.Harbor'.
        get { return Localization.GetString("City." + Name); }
    }

    public bool IsCurrent
    {
        get { return World.CurrentCity == this; }
    }

    public bool WelcomeScreenDisplayed { get; set; }

    /// <summary>
    /// List.Find returns null when no city matches. With duplicate IDs, the first city in the list
    /// wins.
    /// </summary>
    public static City GetByID(int id)
    {
        return World.Instance.AllCities.Find(c => c.ID == id);
    }

    public static City GetByName(string name)
    {
        return World.Instance.AllCities.Find(c => c.Name == name);
    }
}
