/*
 * Keeps a crowd of walking citizens in line with the number of houses. Loading a level, building a
 * block or a forbidden placement activates the queued waypoints and spawns citizens up to three
 * per house, capped at 25. Entering build state or clearing the level returns every citizen to its
 * pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TrafficController : MonoBehaviour
{
	private void Awake()
	{
		this.settings = Settings.Data;
		TrafficController.Instance = this;
		// Initial value only; spawnPeople recomputes it before use.
		this.peopleCount = BuildController.HouseBuildingList.Count;
		Events.BuildStateStarted.Subscribe(new Action(this.DeletePeople));
		Events.LevelCleared.Subscribe(new Action(this.DeletePeople));
		Events.LevelLoaded.Subscribe(new Action(this.spawnPeople));
		Events.BlockBuilded.Subscribe(new Action(this.spawnPeople));
		Events.BlockForbidden.Subscribe(new Action<object[]>(this.SpawnPeople));
	}

	private void OnDestroy()
	{
		Events.BuildStateStarted.Unsubscribe(new Action(this.DeletePeople));
		Events.LevelCleared.Unsubscribe(new Action(this.DeletePeople));
		Events.LevelLoaded.Unsubscribe(new Action(this.spawnPeople));
		Events.BlockBuilded.Unsubscribe(new Action(this.spawnPeople));
		Events.BlockForbidden.Unsubscribe(new Action<object[]>(this.SpawnPeople));
	}

	public void SpawnMan()
	{
		// Without this check, Random.Range(0, 0) returns 0 and indexing the empty list throws.
		if (this.Waypoints.Count == 0)
		{
			return;
		}
		WayPoint wayPoint = this.Waypoints[UnityEngine.Random.Range(0, this.Waypoints.Count)];
		GameObject citizen = Util.instantiate(Materializer.GetRootPath() + "Characters/Citizen" + Rand.NextInSequence(1, 5), new Vector3(wayPoint.X, wayPoint.Y, wayPoint.Z), Vector3.zero);
		citizen.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
		ManAI manAI = citizen.GetComponent<ManAI>();
		// The walker starts at the chosen waypoint heading to a random neighbour, so every
		// waypoint needs at least one neighbour.
		manAI.Initialize(wayPoint, wayPoint.NeighborWayPoints[UnityEngine.Random.Range(0, wayPoint.NeighborWayPoints.Count)]);
		this.People.Add(citizen);
	}

	public void DeletePeople()
	{
		for (int i = 0; i < this.People.Count; i++)
		{
			// Citizens go back to the pool instead of being destroyed, so each one needs a
			// PoolObject component.
			this.People[i].GetComponent<PoolObject>().Push();
		}
		this.People.Clear();
	}

	private void SpawnPeople(object[] parameters)
	{
		this.spawnPeople();
	}

	private void spawnPeople()
	{
		if (!this.settings.ArePeopleAllowed)
		{
			return;
		}
		for (int i = 0; i < this.NewWayPoints.Count; i++)
		{
			// New waypoints are initialized once and then moved into the active list for later
			// spawns.
			this.NewWayPoints[i].Initialize();
		}
		this.Waypoints.AddRange(this.NewWayPoints);
		this.NewWayPoints.Clear();
		this.peopleCount = Math.Min(BuildController.HouseBuildingList.Count * 3, MaxPeopleCount);
		// Only the shortfall is spawned: with 4 houses the target is 12, so 7 existing citizens
		// get 5 more. At 9 or more houses the target stays at 25, and a lower target removes no
		// one.
		for (int i = this.People.Count; i < this.peopleCount; i++)
		{
			this.SpawnMan();
		}
	}

	public float GlobalSpeed;

	private const int MaxPeopleCount = 25;

	public List<WayPoint> Waypoints = new List<WayPoint>();

	public List<WayPoint> NewWayPoints = new List<WayPoint>();

	public List<GameObject> People = new List<GameObject>();

	private SettingsData settings;

	public static TrafficController Instance;

	private int peopleCount;
}
