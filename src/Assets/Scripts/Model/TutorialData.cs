/*
 * Serializable tutorial progress stored in PlayerData. It holds the current step ID and name,
 * house counts per floor count, and cached goal values addressed by list position.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class TutorialData
{
    public int StepID;
    public string StepName;
    public List<long> CachedGoals;

    public int TwoStoryHouseCount;
    public int ThreeStoryHouseCount;
    public int FourStoryHouseCount;
    public int FiveStoryHouseCount;

    #region Serializing Story
    /// <summary>
    /// Floors 2 to 5 map to the four fields. Any other floor returns 0 here and is ignored by
    /// SetStoryHouseCount.
    /// </summary>
    public int GetStoryHouseCount(int floor)
    {
        switch (floor)
        {
            case 2: return TwoStoryHouseCount;
            case 3: return ThreeStoryHouseCount;
            case 4: return FourStoryHouseCount;
            case 5: return FiveStoryHouseCount;
            default: return 0;
        }
    }

    public void SetStoryHouseCount(int floor, int value)
    {
        switch (floor)
        {
            case 2: TwoStoryHouseCount = value; break;
            case 3: ThreeStoryHouseCount = value; break;
            case 4: FourStoryHouseCount = value; break;
            case 5: FiveStoryHouseCount = value; break;
        }
    }
    #endregion

    #region Serializing Goals
    /// <summary>
    /// True when a value exists at that position. With 3 cached goals, ids 0 to 2 are true and 3 is
    /// false.
    /// </summary>
    public bool HasGoal(int id)
    {
        if(CachedGoals == null)
        {
            return false;
        }
        return CachedGoals.Count > id;
    }

    public long GetCachedGoal(int id)
    {
        return CachedGoals[id];
    }
    
    /// <summary>
    /// Appends at the next position. CachedGoals must not be null; GetInitialTutorial supplies an
    /// empty list.
    /// </summary>
    public void AddCachedGoal(long value)
    { 
        CachedGoals.Add(value);
    }
    #endregion
}
