/*
 * Holds one tutorial step's settings and turns them into deferred work. GetFeatureAction maps a
 * feature to an Action closure. UnlockingActions builds a list of these from Features, and
 * MutingActions and UnmutingActions build one from an attached FeatureMuteData; the lists are
 * invoked later. GetDemands compares the step's CityID with the current and unlocked cities and
 * returns the unmet conditions, and HasDemands reports whether any exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tutorial;
using UnityEngine;

public class StepModel : MonoBehaviour
{
	public int ID;
	public const int DynamicStepID = -1;

	[HideInInspector]
	public int CityID;
	[HideInInspector]
	public bool isProgressBarTextVisible;
	[HideInInspector]
	public bool isGoalVisiable;
	[HideInInspector]
	public string Goaltext;
	[HideInInspector]
	public bool hasCompleteAnimation;
	[HideInInspector]
	public bool hasShowUpAnimation;
	/// <summary>
	/// When true, GetDemands skips the global-map and wrong-city checks, but the city-locked check
	/// still applies.
	/// </summary>
	public bool Worldwide;

	[HideInInspector]
	public StepTypes StepType;

	public GameObject[] UIElementsGOs;
	public List<FeatureType> Features;
	public TutorialDemand DynamicDemand;

	public string Name { get { return gameObject.name; } }

	public virtual string GetGoalText()
	{
		return Localization.GetString(Goaltext);
	}

	/// <summary>
	/// Returns a closure that captures value and applies it when invoked: true unlocks and false
	/// locks. FeatureType.none, UiElement and any unlisted feature return null, so lists built from
	/// this can hold null entries.
	/// </summary>
	public static Action GetFeatureAction(FeatureType feature, bool value = true)
	{
		switch (feature)
		{
			case (FeatureType.none):
				return null;
			case (FeatureType.MarketScreen):
				return () =>
				{
					TutorialModel.Instance.IsMarketPlaceUnlocked = value;
					// On feature added
					if (value)
					{
						Events.MarketScreenUnlocked.Publish();
					}
				};
			case (FeatureType.MarketBlock):
				return () =>
				{
					TutorialModel.Instance.IsMarketBlockUnlocked = value;
					// On feature added
					if (value)
					{
						Events.MarketBlockUnlocked.Publish();
					}
				};
			case (FeatureType.BuildingScreen):
				return () => { TutorialModel.Instance.IsBuildingScreenUnlocked = value; };
			case (FeatureType.Editing):
				return () => { TutorialModel.Instance.IsEditingUnlocked = value; };
			case (FeatureType.CameraScroll):
				return () => { TutorialModel.Instance.IsNavigationUnlocked = value; };
			case (FeatureType.Area):
				return () => { AreaController.FirstElement.gameObject.SetActive(value); };
			case (FeatureType.FirstFloor):
                return () => { TutorialModel.Instance.IsFirstFloorAllowed = value; };
			case (FeatureType.Build):
				return () => { IngameController.Instance.EnableFirstItem(value); };
			case (FeatureType.Hints):
                return () => { HintController.Instance.IsEnabled = value; };
			case (FeatureType.ItemSelect):
				return () => {
					TutorialModel.Instance.IsItemSelectUnlocked = value;
					// The first item's touch lock is the inverse of the flag, so unlocking item
					// select also releases that touch lock.
					IngameController.Instance.LockFirstItemTouch(!value);
				};
            case (FeatureType.GlobalScreen):
                return () => {
                    TutorialModel.Instance.IsGlobalMapUnlocked = value;
                    IngameController.Instance.ingameView.GlobalMapBtn.SetActive(value);
                };
            case (FeatureType.ResourceCollecton):
				return () => { TutorialModel.Instance.IsResourceCollectionUnlocked = value; };
            default:
				return null;
		}
	}

	/// <summary>
	/// The closure reads UIElementsGOs when it is invoked, not when it is built, so it sees any
	/// array changes made in between.
	/// </summary>
	public Action GetUnlockUiAction(bool value = true)
	{
		return () =>
		{
			for (var i = 0; i < UIElementsGOs.Length; i++)
			{
				UIElementsGOs[i].SetActive(value);
			}
		};
	}

	public List<Action> UnlockingActions(bool value = true)
	{
		List<Action> actions = new List<Action>();
		// Null or empty Features yields an empty list. Each entry, duplicates included, adds one
		// action in list order.
		if (Features != null && Features.Count != 0)
		{
			foreach (FeatureType feature in Features)
			{
				if (feature == FeatureType.UiElement)
					actions.Add(GetUnlockUiAction(value));
				else
					actions.Add(GetFeatureAction(feature, value));
			}
		}

		return actions;
	}

	public List<Action> MutingActions { get { return mutableActions(false); } }

	public List<Action> UnmutingActions { get { return mutableActions(true); } }

	/// <summary>
	/// Reads FeatureMuteData on every call, and the list is empty without that component.
	/// MutingActions passes false, which locks the listed features, and UnmutingActions passes
	/// true.
	/// </summary>
	private List<Action> mutableActions(bool value)
	{
		List<Action> actions = new List<Action>();
		var muteData = GetComponent<FeatureMuteData>();
		if (muteData != null)
		{
			foreach (FeatureType feature in muteData.Features)
			{
				actions.Add(GetFeatureAction(feature, value));
			}
		}

		return actions;
	}

	public void Mute(params FeatureType[] features)
	{
		// Reuses an existing FeatureMuteData or adds one, so repeated Mute calls accumulate into
		// the same component.
		FeatureMuteData muteData = gameObject.GetComponent<FeatureMuteData>() != null ? gameObject.GetComponent<FeatureMuteData>() : gameObject.AddComponent<FeatureMuteData>();
		foreach (FeatureType feat in features)
		{
			muteData.Add(feat);
		}
	}

	public List<StepAction> MiscActions { get { return GetComponents<StepAction>().ToList(); } }

	public virtual List<TutorialDemand> GetDemands()
	{
		// Example: a non-worldwide step for a locked city that is not current, with the global map
		// locked, yields FeatureLocked(GlobalScreen), WrongCurrentCity and CityLocked, in that
		// order. A worldwide step for an unlocked city yields none.
		List<TutorialDemand> demands = new List<TutorialDemand>();

		// Add global map unlocking as demand (if they do not have global map unlocked yet)
		if (!City.GetByID(CityID).IsCurrent && !Worldwide)
		{
            if (!TutorialModel.Instance.IsGlobalMapUnlocked)
            {
                TutorialDemand featureDemand = new TutorialDemand()
                {
                    DemandType = TutorialDemandType.FeatureLocked,
                    Feature = FeatureType.GlobalScreen
                };
                demands.Add(featureDemand);
            }

            // Add non-current city demand
            TutorialDemand cityDemandWrongCity = new TutorialDemand()
			{
				DemandType = TutorialDemandType.WrongCurrentCity,
                CityID = CityID
			};
			demands.Add(cityDemandWrongCity);
		}

		if (!City.GetByID(CityID).IsUnlocked)
		{
			TutorialDemand cityDemandLocked = new TutorialDemand()
			{
				DemandType = TutorialDemandType.CityLocked,
				CityID = CityID
			};
			demands.Add(cityDemandLocked);
		}
		
		return demands;
	}

	public bool HasDemands()
	{
		// True when GetDemands returns at least one entry; the list is rebuilt on each call.
		return GetDemands().Count == 0 ? false : true;
	}
}
