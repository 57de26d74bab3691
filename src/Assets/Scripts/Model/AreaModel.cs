/*
 * Area data. Id, price, unlock time, timer state and remaining time are serialized fields. City,
 * ground, entrance wall and environment assets are properties, which Unity does not serialize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AreaModel
{
    public int Id;
    public string LocalizedName;
    public int Price;
    public float UnlockTime;
    public TimeState TimeState;
    public float CurrentTime;

    public City City { get; set; }
    public GameObject GroundGO { get; set; }
    public GameObject EntranceWall { get; set; }
    public IEnumerable<EnvironmentAsset> EnvironmentAssets { get; set; }
}
