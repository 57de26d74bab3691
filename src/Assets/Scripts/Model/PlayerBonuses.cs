/*
 * Serializable bonus flags kept inside PlayerData; validate creates an empty instance when
 * missing.
 */
using UnityEngine;

[System.Serializable]
public class PlayerBonuses
{
    public bool IsAutomated;
    public bool TransferBooseted;

    public PlayerBonuses() { }
}
