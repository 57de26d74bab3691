using System;
using UnityEngine;

[Serializable]
public abstract class UpgradableItem : Item
{
    [SerializeField]
    private int step;
    [SerializeField]
    private string bonusType;

    public int Step
    {
        get { return step; }
        set { step = value; }
    }

    public string BonusType
    {
        get { return bonusType; }
        set { bonusType = value; }
    }

    public abstract float GetBonusMultiplier();
}
