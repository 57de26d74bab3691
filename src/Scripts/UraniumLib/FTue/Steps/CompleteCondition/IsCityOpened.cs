/*
 * Completes once the current city equals the city with CityId.
 */
using UnityEngine;

public class IsCityOpened : Condition
{
    public int CityId;

    public override bool isCompleted()
    {
        return World.CurrentCity == City.GetByID(CityId);
    }
}
