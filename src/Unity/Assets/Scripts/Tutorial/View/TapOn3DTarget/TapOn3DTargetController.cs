/*
 * Runs a tutorial step in which the player taps a 3D building or an area button. StartStep picks
 * the target, passes it to the shared TapOn3DTargetView, moves the camera there and listens for
 * city changes. The step ends when the locked building opens or a tap is reported, and fails on a
 * switch to another city. Dispose undoes the lock, the subscriptions and the aggregator.
 */
using System.Collections;
using Tutorial;
using UnityEngine;
using UnityEngine.UI;

public class TapOn3DTargetController : StepController
{
	public static TapOn3DTargetController Instance;

	private Transform target;
	private Building building;
	private TapOn3DTargetModel model;
	TapOn3DBase aggregator;
	TapOn3DTargetView view;

	private void initialize()
	{
		Instance = this;
		view = TapOn3DTargetView.Instance;
	}

	public override void StartStep(StepModel stepModel)
	{
		initialize();
		model = stepModel as TapOn3DTargetModel;
		// Must run before view.Initialize and the camera move, because it sets target.
		Initialize(model.ObjectType);
		view.Initialize(target);
		view.Display(true);

		CameraController.Instance.MoveCameraToTarget(target.position);

		Events.CityChanged.Subscribe(onCityChanged);
	}

	private void onCityChanged(object[] parameters)
    {
		City city = parameters[0] as City;
		// A change to any city other than the step's CityID fails the step.
		if (city.ID != model.CityID)
		{
			FailStep();
		}

	}

    public override void Dispose()
	{
		view.Display(false);
		if (aggregator != null)
		{
			aggregator.Dispose();
		}
		if (building != null)
		{
			building.IsLocked = false;
			building.Opened.Unsubscribe(onBuildingOpen);
		}
		Events.CityChanged.Unsubscribe(onCityChanged);
	}

	public void OnColliderPress()
	{
		switch (model.ObjectType)
		{
			case TapOn3DTargetModel.ObjectTypes.Market:
				break;
			case TapOn3DTargetModel.ObjectTypes.Singleton:
				break;
			case TapOn3DTargetModel.ObjectTypes.Area:
				break;

			default:
				break;
		}
		EndStep();
	}

	public void Initialize(TapOn3DTargetModel.ObjectTypes objectType)
	{
		switch (objectType)
		{
			case TapOn3DTargetModel.ObjectTypes.Market:
				// Uses the last cell of the last market building; when no market building exists,
				// a market singleton is spawned instead.
				var market = BuildController.MarketBuildingList.GetLast();
				Block marketBlock;
				if (market != null)
				{
					marketBlock = market.Cells.GetLast() as Block;
				}
				else
				{
					marketBlock = BuildController.Instance.SpawnSingletone(StructureTypes.Market);
				}
				building = marketBlock.Building;
				building.IsLocked = true;
				building.Opened.Subscribe(onBuildingOpen);

				target = marketBlock.EmptyBlock.transform;
				break;

			case TapOn3DTargetModel.ObjectTypes.Singleton:
				var singleton = getSingleton();
				// ForceSpawn spawns a new singleton even when a single-cell house exists.
				if (singleton == null || model.ForceSpawn)
				{
					singleton = BuildController.Instance.SpawnSingletone(StructureTypes.Building);
				}
				building = singleton.Building;
				building.IsLocked = true;
				building.Opened.Subscribe(onBuildingOpen);
				target = singleton.EmptyBlock.transform;
				break;

			case TapOn3DTargetModel.ObjectTypes.Area:
				target = AreaController.FirstElement.GetComponentInChildren<Button>().transform;
				// Area steps end through Target3DAggregator's pointer-up handler rather than the
				// building Opened event.
				aggregator = target.gameObject.AddComponent<Target3DAggregator>();
				break;
			default:
				break;
		}

	}

	void onBuildingOpen()
	{
		// EndStep is deferred by one frame, so it runs outside the Opened callback.
		StartCoroutine(endStep());
	}

	IEnumerator endStep()
	{
		yield return null;
		EndStep();
	}

	private Block getSingleton()
	{
		foreach (Building house in BuildController.HouseBuildingList)
		{
			if (house.Cells.Count == 1)
			{
				return house.Cells[0] as Block;
			}
		}
		return null;
	}
}
