/*
 * Declares the grid interaction contract (grab, move, release, touch, leave, price) and an
 * abstract Structure built on GetPrice. Buying and selling pass the price to EconomyController.
 * Licence checks affordability against the current city's bank, then the tutorial's height and
 * type locks.
 */
using UnityEngine;
using System.Collections.Generic;
using Singleton;

public interface IGridIntaract
{
	bool OnGrab(Cell cell);
	void OnMove(Cell cell, Vector3Int Pos, Licence licence);
	Licence OnRelease(Cell cell);
	void OnTouch(Cell cell);
	void OnLeave();
	List<Cash> GetPrice();
}

public abstract class Structure : IGridIntaract
{
	public abstract bool OnGrab(Cell cell);

	public abstract void OnMove(Cell cell, Vector3Int Pos, Licence licence);

	public abstract Licence OnRelease(Cell cell);

	public abstract void OnTouch(Cell cell);

	public abstract void OnLeave();

	public abstract List<Cash> GetPrice();

    public StructureTypes Type;
	public List<Cell> Cells;

	protected virtual int HighPoint { get; set; }

	protected Structure()
	{

	}
	public virtual Licence Licence
	{
		get
		{
			// The checks run in this order (money, then height, then type), so a structure that
			// fails several reports only the first.
			if (!hasEnoughResources())
			{
				return Licence.Denied(Build.DenyReasons.RunOutOfMoney);
			}
			else if (!IsAllowedByHightRequirement())
			{
				return Licence.Denied(Build.DenyReasons.TutorialStepSecondFloor);
			}
			else if (!IsAllowedObjectType())
			{
				return Licence.Denied(Build.DenyReasons.WrongGridObjectType);
			}
			else
			{
				return Licence.Accepted();
			}
		}
	}

	protected virtual void Operate(bool operateType)
	{
		Singleton<EconomyController>.Instance.Change(GetPrice(), operateType);
	}

	public void Buy()
	{
		// Buy passes false and Sell passes true as EconomyController's operation flag.
		Operate(false);
	}

	public void Sell()
	{
		Operate(true);
	}

	public virtual bool hasEnoughResources()
	{
		var price = GetPrice();

		// Every price entry must be covered, and an empty price is always affordable.
		foreach (var cash in price)
		{
			if (World.CurrentCity.Bank.GetWallet(cash.Currency).Amount < cash.Amount)
				return false;
		}

		return true;
	}

    public virtual bool HasEnough(Currency cur)
    {
        var price = GetPrice();

        // Only the first entry in that currency is checked, and a currency absent from the price
        // counts as enough.
        foreach (var cash in price)
        {
            if (cur == cash.Currency)
                return World.CurrentCity.Bank.GetWallet(cash.Currency).Amount >= cash.Amount;
        }

        return true;
    }

    public virtual bool IsAllowedByHightRequirement()
	{
		// A HighPoint of 1 or less passes only while the tutorial allows the first floor.
		return Singleton<TutorialModel>.Instance.IsFirstFloorAllowed || HighPoint > 1;
	}

	public bool IsAllowedObjectType()
	{
		if (!Singleton<TutorialModel>.Instance.HasLockedGridObjectTypes)
			return true;

		return Type == Singleton<TutorialModel>.Instance.AvailableStructureType;
	}
}
