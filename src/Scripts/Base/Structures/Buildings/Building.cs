/*
 * A building is a group of connected blocks with one currency. It tracks its cells, level, collect
 * amount and collect time, draws a dashboard, and merges its blocks' meshes into batched chunks.
 * Block additions and deletions arrive through OnBlockAdded and OnBlockDelete. Both lead to
 * onBlockChange, which recomputes the level, redraws blocks and refreshes the dashboard. A
 * deletion may also run a flood search that splits unconnected groups off as new buildings.
 * Setting Currency needs Specialization.Initialize to have run and the dashboard to exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Singleton;

public class Building: Structure {
	private const string onBuildAnim = "Builded";
	private const string TintedMat = "Graphics/Materials/MainAtlas_Tinted";
	private static Material tintedMaterial;

	public List<BatchLog> BatchLogs;
	private static SettingsData settings = Settings.Data;
	public GameObject GO;
	public GameEvents.Event Opened = new GameEvents.Event();
	private Vector3 localUpdatePos;
	protected GameObject[] chanks;
	protected GameObject batchContainer;
	protected static GameObject BuildingsRootGO;
	protected GameObject blocksContainer;
	public BuildingDashboard Dashboard;
	public int Lvl = 1;
	public int CollectAmount;
	private int approovedHighPoint;

	public Block ChimneyBlock;
	public Vector3 DashboardOffset;

	private static Material defMaterial;
	protected bool isBatched;
	private MeshFilter _Meshfilter;
	private MeshRenderer _MeshRenderer;
	private static Animation referenceAnimation;
	private Animation animation;

	private List<BoosterData> boosters = new List<BoosterData>();
	
	private Currency currency;
	public Specialization Specialization;
	private bool isLocked;
	private float collectTime;

	/// <summary>
	/// The static constructor must already have found the root GO is parented to, and
	/// createContainers runs before the dashboard is drawn and before any SetParentFor call.
	/// Currency is not set here, so derived types assign it after this constructor returns.
	/// </summary>
	public Building(Block block) {
		Cells = new List<Cell>();
		Cells.Add(block);
		block.Building = this;
		GO = new GameObject();
		GO.transform.SetParent(BuildingsRootGO.transform);
		GO.transform.position = GetAveragePos();
		BatchLogs = new List<BatchLog>();
		createContainers();
		DrawDashboard();
		Events.BuildStateStarted.Subscribe(onBuildStateStarted);
		Events.BuildStateEnded.Subscribe(onBuildStateEnded);
	}

	/// <summary>
	/// Runs once before first use and looks up scene objects by name, so BuildingRoot,
	/// BuildingMaterial and Structures must exist in the scene by then.
	/// </summary>
	static Building() {
		settings = Settings.Data;
		referenceAnimation = GameObject.Find("BuildingRoot").GetComponent<Animation>();
		defMaterial = GameObject.Find("BuildingMaterial").GetComponent<Renderer>().material;
		tintedMaterial = (Material)Resources.Load(TintedMat, typeof(Material));
		BuildingsRootGO = GameObject.Find("Structures");
	}

	public bool IsLocked {
		get {
			return isLocked;
		}
		set {
			isLocked = value;
		}
	}

	public Currency Currency {
		get => currency;
		// Specialization is resolved before SetCollectAmount because that method reads its
		// BaseRevenue and ProductionSpeedMultiplier. Dashboard must already be non-null.
		set {
			currency = value;
			Specialization = Specialization.SpecByCurrency[currency];
			Dashboard.SetCurrency(value);
			SetCollectAmount();
			Dashboard.UpdateFields();
		}
	}

	public float CollectTime { get { return collectTime; } }

	/// <summary>
	/// Collect time is the N-th root of revenue, scaled by the settings multiplier and the
	/// specialization speed, and floored at MinResourceCollectTime. For example, revenue 180 with
	/// root 2 gives about 13.4 before scaling.
	/// </summary>
	protected void setCollectTime(int revenue) {
		float collectTime = NthRoot(revenue, Settings.Data.ResourceCollectRootNumber) * Settings.Data.ResourceCollectMultiplier * Specialization.ProductionSpeedMultiplier;
		this.collectTime = collectTime > Settings.Data.MinResourceCollectTime ? collectTime : Settings.Data.MinResourceCollectTime;
	}
	private static float NthRoot(double A, float N) {
		return (float)Math.Pow(A, 1.0 / N);
	}

	public void Add(Block block) {
		Cells.Add (block);
		SetParentFor (block.GO);
	}
		
	/// <summary>
	/// Shared refresh after any block change. The high point is recomputed first because Update and
	/// SetCollectAmount both read it. The dashboard then moves to the new average position plus
	/// DashboardOffset.
	/// </summary>
	public virtual void onBlockChange (Vector3 changedBlockPos) {
		localUpdatePos = changedBlockPos;
		HighPoint = getHighPoint();
		Update();
		SetCollectAmount ();
		Dashboard.UpdateFields();
		Vector3 dashboardAveragePos = GetAveragePos();
		Dashboard.transform.position = dashboardAveragePos + DashboardOffset;
	}
		
	public void UpdateBlocks () {
		foreach(Cell cell in Cells)
		{
			cell.Redraw ();
		}
	}

	/// <summary>
	/// Redraws only this building's blocks inside the 3x3x3 cube around the centre. For example,
	/// centre (5,2,7) covers x 4..6, y 1..3 and z 6..8. A single-cell building skips the scan.
	/// </summary>
	public void UpdateBlocksLocally(Vector3 updateAreaCenter) {
		if(Cells.Count == 1) {
			Cells[0].Redraw();
			return;
		}

		var xMin = (int)updateAreaCenter.x - 1;
		var xMax = xMin + 2;

		var yMin = (int)updateAreaCenter.y - 1;
		var yMax = yMin + 2;

		var zMin = (int)updateAreaCenter.z - 1;
		var zMax = zMin + 2;

		for(var x = xMin; x <= xMax; x++)
			for(var y = yMin; y <= yMax; y++)
				for(var z = zMin; z <= zMax; z++)
				{
					if(BuildController.isInsideGrid(new Vector3Int(x, y, z)))
					{
						var block = SP.Get<Grid>().Get<Block>(x, y, z);
						if(block != null && block.Building == this)
							block.Redraw();
					}
				}
	}
		
	private int getHighPoint() {
		int result = 0;

		for (int i=0; i < Cells.Count; i++) {
			Cells [i].Structure = this;
			if (Cells[i].Y > result) {
				result = Cells[i].Y;	
			}
		}
			
		return result;
	}

	/// <summary>
	/// The recorded level only rises, and only for heights above 1. In init state the new value is
	/// stored without publishing NewHighPoint.
	/// </summary>
	public void ApproveHighPoint() {
		if(HighPoint > approovedHighPoint) {
			if(HighPoint > 1) {
				approovedHighPoint = HighPoint;
				if(StateController.CurrentState == State.init) {
					return;
				}
				Events.NewHighPoint.Publish(World.CurrentCity.Name, approovedHighPoint);
			}
		}
	}

	public void ApproveHighPointShady() {
		if(HighPoint > approovedHighPoint) {
			if(HighPoint > 1) {
				approovedHighPoint = HighPoint;
			}
		}
	}

	/// <summary>
	/// An empty building destroys itself, and during init nothing more happens. If the block had a
	/// single base link, its removal cannot split the building, so only a refresh runs. Otherwise
	/// the flood search finds neighbour branches that are no longer connected, and each becomes a
	/// new building.
	/// </summary>
	public void OnBlockDelete (Block block) {
		Cells.Remove (block);
		if(Cells.Count == 0) {
			Destroy();
			return;
		}
		if (StateController.CurrentState == State.init) {
			return;
		}
		if (block.BaseLinks.Count == 1) {
			onBlockChange (block.Pos);
			Dashboard.Activate(false);
			return;
		}
		
		var lvlBeforeSplit = HighPoint;
		var detachedStructures = getDetachedStructures(block);

		// The search flags are reset while Cells still holds the detached blocks, so every block
		// starts clean for the next search.
		for(var i=0; i < Cells.Count; i++) {
			Block cell = Cells[i] as Block;
			cell.cashedBranchId = -1;
			cell.isChecked = false;
		}

		for (int j = 0; j < detachedStructures.Count; j++) {
			for (int k = 0; k < detachedStructures[j].Count; k++) {
				Cells.Remove(detachedStructures[j][k]);
			}
			// A branch's first block becomes the root of the new building. The new building takes
			// that block's former specialization and the pre-split level, and IsDetached forces a
			// full redraw in Update.
			Block newRoot = detachedStructures[j][0];
			Building detachedBuilding = Block.GetNewBuilding(newRoot);
			detachedStructures[j].Remove(newRoot);
			for (int i = 0; i < detachedStructures[j].Count; i++) {
				detachedBuilding.Add(detachedStructures[j][i]);
			}
			detachedBuilding.Currency = newRoot.PrevBuildingSpec;
			detachedBuilding.IsDetached = true;
			detachedBuilding.DisplayBlocks(true);
			detachedBuilding.HighPoint = lvlBeforeSplit;
			detachedBuilding.Lvl = lvlBeforeSplit;
			detachedBuilding.onBlockChange (block.Pos);
			detachedBuilding.Dashboard.Activate(false);
		}
		// If every branch was split off, nothing remains here and the building destroys itself.
		if(Cells.Count == 0)
			Destroy();
		else
			onBlockChange(block.Pos);
	}

	public void OnBlockAdded(Vector3 pos) {
		onBlockChange(pos);
		Dashboard.Activate(true);
		Dashboard.SetSize(true);
		if(StateController.CurrentState == State.build)
			Dashboard.SetOffset(true);
	}

	// Definding of detached structures
	List<Block> [] resultBranches;
	List<Block> [] currentIterationBranches;
	public List<Block> BlocksToAdd;
	List<Block> BlocksToRemove;
	public bool IsDetached = false;
	public bool IsCurrencyChanged = false;

	/// <summary>
	/// One step of the branch flood. A fresh block is claimed for this branch and its base links
	/// are queued for the next layer. Reaching a block already claimed by another branch means the
	/// two branches are connected, so both are dropped. Frontier edits are deferred so the list
	/// being iterated never changes.
	/// </summary>
	public void CheckCoherence (int branchId, Block block){

		if (!IsBranchDestroyed (branchId)) {
			if (!block.isChecked) {
				block.isChecked = true;
				block.cashedBranchId = branchId;
				AddToResultBranch(block);
				for (int j = 0; j < block.BaseLinks.Count; j++) {
					AddBlock(block.BaseLinks[j]);
				}

			} else {
				if (block.cashedBranchId != branchId) {
					DestroyBranch(branchId, block.cashedBranchId);
				}
			}
		}
		RemoveBlock (block);
	}

	/// <summary>
	/// Starts one branch per base link of the deleted block and grows all branches layer by layer
	/// in lockstep. Branches that meet are discarded. The survivors are returned as groups cut off
	/// from each other. For example, with three neighbours where the first two meet, only the third
	/// branch is returned.
	/// </summary>
	List<List<Block>> getDetachedStructures(Block block) {

		var numberOfBaseLinks = block.BaseLinks.Count;

		resultBranches = new List<Block>[numberOfBaseLinks];
		currentIterationBranches = new List<Block>[numberOfBaseLinks];
		BlocksToAdd = new List<Block>();
		BlocksToRemove = new List<Block>();

		for (int i = 0; i < numberOfBaseLinks; i++) {
			resultBranches [i] = new List<Block>();
			currentIterationBranches [i] = new List<Block>();
			currentIterationBranches [i].Add (block.BaseLinks [i]);

			block.BaseLinks [i].BaseLinks.Remove (block); // by this script isChecked remains false for deleted block
		}
		block.BlockLinks.Clear();
		int iterationCount = 0;
		while (!mustBreak()) {
			for (int i = 0; i < numberOfBaseLinks; i++) {
				var currentBranch = currentIterationBranches [i];

				for (int j = 0; j < currentBranch.Count; j++) {
					CheckCoherence(i, currentBranch [j]);
				}
				for (int j = 0; j < BlocksToRemove.Count; j++) {
					currentIterationBranches[i].Remove(BlocksToRemove[j]);
				}
				BlocksToRemove.Clear();
				for (int j = 0; j < BlocksToAdd.Count; j++) {
					currentIterationBranches[i].Add(BlocksToAdd[j]);
				}
				BlocksToAdd.Clear();

			}	
			iterationCount++;
		}
		List<List<Block>> result = new List<List<Block>>();
		for (int j=0; j < numberOfBaseLinks; j++) {
			if (resultBranches [j] != null) {
				result.Add (resultBranches [j]);
			}
		}
		return result;
	}
	/// <summary>
	/// The counter drops once per null branch, so it ends as the number of live branches. The
	/// search stops when no branch is live or no frontier blocks remain.
	/// </summary>
	bool mustBreak() {
		int numberOfBrancheDestroyed = resultBranches.Length;
		int countStopCondition = 0;
		for (int i = 0; i < resultBranches.Length; i++) {
			countStopCondition += currentIterationBranches [i].Count;
			if (resultBranches [i] == null) {
				numberOfBrancheDestroyed--;
			}
		}
		return  numberOfBrancheDestroyed == 0 || countStopCondition == 0;
	}
	public void DestroyBranch(int branchIdA, int branchIdB) {
		resultBranches [branchIdA] = null;
		resultBranches [branchIdB] = null;
	}
	public bool IsBranchDestroyed(int branchId) {
		return resultBranches [branchId] == null;
	}
	public void AddToResultBranch(Block block) {
		resultBranches [block.cashedBranchId].Add(block);
	}
	public void RemoveBlock(Block block) {
		BlocksToRemove.Add (block);
	}
	public void AddBlock(Block block) {
		BlocksToAdd.Add (block);
	}
		
	/// <summary>
	/// GO is deactivated rather than destroyed. Dashboard becomes null, which the build-state-ended
	/// handler checks for.
	/// </summary>
	public virtual void Destroy() {
		if(Dashboard != null) {
			Dashboard.Dispose();
			Dashboard = null;
		}
		GO.SetActive(false);
		Cells.Clear();
		Events.BuildStateStarted.Unsubscribe(onBuildStateStarted);
		Events.BuildStateEnded.Unsubscribe(onBuildStateEnded);
	}

	public Vector3 GetAveragePos() {
		Vector3 result = Vector3.zero;
		Vector3 sum = Vector3.zero;
		int count = 0;
		foreach (Block cell in Cells) {
			sum = sum + cell.Pos;
			count++;
		}
		result = new Vector3(sum.x / count, sum.y / count, sum.z / count);
		return result;
	}

	/// <summary>
	/// The amount is HighPoint squared times the cell count times BaseRevenue, times the wallet
	/// multiplier (1 for Soft) and 1 plus the summed booster ranges, truncated to int. For example,
	/// level 3, 4 cells, revenue 5 and no boosts give 9*4*5 = 180.
	/// </summary>
	public virtual void SetCollectAmount() {
		float currencyMultiplier = 1;
		if (Currency != Currency.Soft) {
			currencyMultiplier = World.CurrentCity.Bank.GetWallet (Currency).SpecRevenueMultiplier;
		}
		CollectAmount = (int)(Math.Pow(HighPoint, 2) * Cells.Count * Specialization.BaseRevenue * currencyMultiplier * (1 + resultBoost));
		setCollectTime(CollectAmount);
	}

	public float Revenue { get { return (long)(CollectAmount / CollectTime);} }

	public void Boost(BoosterData boost) {
		if (!boosters.Contains(boost)) {
			boosters.Add(boost);
			onBoostChanged(true);
		}
	}

	public void Unboost(BoosterData boost) {
		if (boosters.Contains(boost)) {
			boosters.Remove(boost);
			onBoostChanged(false);
		}
	}

	/// <summary>
	/// Adding a booster tints only in build state. Removing one untints only when no boosters
	/// remain.
	/// </summary>
	private void onBoostChanged(bool value) {
		SetCollectAmount();
		if(Dashboard != null) {
			Dashboard.UpdateFields();
		}
		if(value) {
			if(StateController.CurrentState == State.build) {
				tint(true);
			}
		}
		else {
			if(boosters.Count == 0) {
				tint(false);
			}
		}
	}

	float resultBoost {
		get{
			float result = 0;
			for (int i = 0; i < boosters.Count; i++) {
				result += boosters [i].Range;
			}
			return result;
		}
	}

	/// <summary>
	/// Each power term is cast to int before multiplying, so fractions are lost. For example,
	/// HighPoint 2 gives (int)e^2 = 7, so base 10 with 3 cells and both count terms equal to 1
	/// yields 210. Passing 0 uses BaseSettingPrice.
	/// </summary>
	public virtual int GetPriceI(int baseBuildPrice = 0) {
		if(baseBuildPrice == 0) {
			baseBuildPrice = Specialization.BaseSettingPrice;
		}
		return baseBuildPrice 
			* (int)Math.Pow(Math.E, HighPoint) 
				* Cells.Count 
					* (int)Math.Pow((BuildController.HouseBuildingList.Count * settings.BuildingsCountWeight + 1), settings.BuildingPower)
						* (int)Math.Pow((BuildController.BlocksCount * settings.BlocksCountWeight + 1), settings.BlockPower);
	}

	/// <summary>
	/// Floor 1 yields one default Currency value. Floors 2 and up give Soft and Wood, and Stone is
	/// added from floor 3.
	/// </summary>
	private Currency[] currenciesByFloor(int floor) {
		switch (floor) {
		case 1:
			return new Currency[1];
		case 2:
			return new Currency[2] {Currency.Soft, Currency.Wood};
		case 3:
			return new Currency[3] {Currency.Soft, Currency.Wood, Currency.Stone};
		default:
			return new Currency[3] {Currency.Soft, Currency.Wood, Currency.Stone};	
		}
	}

	public virtual int GetPriceMultiplier() {
		return (int)Math.Pow(Math.E, HighPoint) 
			* Cells.Count 
				* (int)Math.Pow((BuildController.HouseBuildingList.Count * settings.BuildingsCountWeight + 1), settings.BuildingPower)
					* (int)Math.Pow((BuildController.BlocksCount * settings.BlocksCountWeight + 1), settings.BlockPower);
	}

	/// <summary>
	/// Unbatching first lets the blocks redraw individually. Passing Vector3.zero makes Update
	/// redraw every block before the meshes are merged again.
	/// </summary>
	public void OnSpecializationChanged() {
		UnbatchBlocks(BatchLog.Placemant.OnSpecializationChanged);
		onBlockChange(Vector3.zero);
		BatchBlocks(BatchLog.Placemant.OnSpecializationChanged);
		JumpUp();
		Events.SpecializationAssigned.Publish(World.CurrentCity.Name, Specialization.ItemName, Cells.Count);
	}

	public void JumpUp(){
		if (animation.isPlaying) {
			animation.Stop ();
		}
		animation.Play(onBuildAnim);
	}
		
	/// <summary>
	/// A full redraw happens when the level changed, when the change position is zero, or after a
	/// detach or currency change, and the one-shot flags are cleared. Otherwise only the
	/// neighbourhood of the last change is redrawn.
	/// </summary>
	void Update(){
		int LvlOldValue = Lvl;
		Lvl = HighPoint;

		if (Lvl != LvlOldValue || localUpdatePos == Vector3.zero || IsDetached || IsCurrencyChanged) {
			if (IsDetached) {
				IsDetached = false;
			}
			if (IsCurrencyChanged) {
				IsCurrencyChanged = false;
			}

			UpdateBlocks();
		}
		else UpdateBlocksLocally(localUpdatePos);

	}
		
	public virtual void DrawDashboard() {
		string dashName = this is HouseBuilding ? "Building" : "Hard";

		GameObject dashGo = Util.instantiate(
			string.Format("Prefabs/Objects/UiObjects/Dashboards/{0}_Dashboard", dashName), 
			GO.transform.position, Vector3.one);
		
		dashGo.transform.SetParent(GO.transform);
		Dashboard = dashGo.GetComponent<BuildingDashboard>();
		Dashboard.Initialize(this); }

	void displayMesh(bool value){
		for (int i = 0; i < chanks.Length; i++) {
			chanks [i].GetComponent<MeshRenderer>().enabled = value;
		}
	}

	/// <summary>
	/// Every call is logged, even when already batched. Otherwise the block meshes are merged into
	/// new chunks, the old chunks are destroyed, and the individual blocks are hidden.
	/// </summary>
	public void BatchBlocks (BatchLog.Placemant placement) {
		BatchLogs.Add (new BatchLog (placement, BatchTypes.Batch));
		if (isBatched) {
			return;
		}
		var _chanksOld = chanks;
		chanks = MeshTools.Batch (blocksContainer, batchContainer);
		if(_chanksOld != null) {
			foreach(var chank in _chanksOld) {
				UnityEngine.Object.Destroy (chank);
			}
		}
		DisplayBlocks (false);
		isBatched = true;
	}

	public void DisplayBlocks (bool value) {
		
		for (int i = 0; i < Cells.Count; i++){
			Block block = Cells [i] as Block;
			block.DisplayBlock (value);
		}
	}
		
	/// <summary>
	/// Logs and acts only when batched. Chunk renderers are hidden and the blocks are shown again,
	/// and the chunks stay until the next BatchBlocks replaces them.
	/// </summary>
	public void UnbatchBlocks (BatchLog.Placemant placement) {
		if (!isBatched) {
			return;
		}
		BatchLogs.Add (new BatchLog (placement, BatchTypes.UnBatch));
		displayMesh (false);
		DisplayBlocks (true);
		isBatched = false;
	}
		
	void createContainers(){
		batchContainer = new GameObject("batchedObjectContainer", typeof(UnityEngine.Animation));
		batchContainer.transform.SetParent (GO.transform, false);
		animation = batchContainer.GetComponent <UnityEngine.Animation>();
		animation.clip = referenceAnimation.clip;
		animation.AddClip(referenceAnimation.clip, onBuildAnim);

		blocksContainer = new GameObject("Blocks");
		blocksContainer.transform.SetParent (GO.transform, false);
	}

	public virtual void OnSuccessfulBuild() {
		BatchBlocks (BatchLog.Placemant.onSeccesBuild);
		ApproveHighPoint();
		JumpUp();
	}

	public void SetParentFor(GameObject block) {
		block.transform.SetParent (blocksContainer.transform);
	}

	void onBuildStateStarted() {
		Dashboard.Activate(false);
	}

	public void DisplayBoosters (bool value) {
		tint (value);
	}

	void onBuildStateEnded() {
		if(Dashboard == null) {
			return;
		}
		Dashboard.Activate(true);
		Dashboard.SetSize(false);
		Dashboard.SetOffset(false);
	}

	protected void tint(bool value) {
		if (chanks == null) {
			return;
		}
		foreach (var meshChunk in chanks) {
			meshChunk.GetComponent<MeshRenderer> ().material = value ? tintedMaterial : defMaterial;
		}
	}

	/// <summary>
	/// The specialization check comes first, so a wrong specialization is reported even for a
	/// locked building.
	/// </summary>
	public override Licence Licence {
		get{
			
			if(!IsAllowedSpecialization()) {
				return Licence.Denied(Build.DenyReasons.WrongSpecialization);
			}

			if (IsLocked) {
				return Licence.Denied (Build.DenyReasons.IsLocked);
			}
			return base.Licence;
		}
	}

	/// <summary>
	/// Refused for a locked building and for the only single-block bakery. Otherwise the currency
	/// becomes the selected specialization, the building is sold, and the grabbed cell is replaced
	/// by a new block at the same position.
	/// </summary>
	public override bool OnGrab (Cell cell){
		if(IsLocked || IsLastBakery()) {
			return false;
		}
		BuildController.SelectedSpecialization = Currency;
		 Vector3Int pos = cell.Pos;
		 Sell();
		 cell.Delete();
		 new Block (pos, Type);
		 return true;
	}
	
	/// <summary>
	/// The old cell is removed even when the licence is denied. A new block is placed only when
	/// allowed, and player preferences choose the environment and animation steps.
	/// </summary>
	public override void OnMove (Cell cell, Vector3Int Pos, Licence licence)
	{
		if (cell != null) 
			cell.Delete();
		
		if(licence.IsAllowed) {
			Block newBlock = new Block (Pos, Type);

			PlayerPreferences playerPrefs = ProgressController.PlayerData.Prefs;
			if(playerPrefs.RoadsUpdateEnabled) {
				newBlock.storeEnvironmentAssets();
			}
			else {
				newBlock.storeEnvironmentAsset();
			}
			
			if(playerPrefs.BlockAnimationEnabled) {			
				newBlock.Anim.onBlockMoved();
			}
			}
	}
	/// <summary>
	/// The building and cell licences are combined. Success charges the price; failure removes the
	/// cell and publishes the deny reason.
	/// </summary>
	public override Licence OnRelease (Cell cell){
		var licence = Licence + cell.Licence;
			if (licence.IsAllowed) {
				Buy();
				cell.OnBuildSuccess();
			} else {
				cell.Delete();
				Events.BlockForbidden.Publish(licence.DenyReason);
			}
		return licence;
	}
	
	/// <summary>
	/// A tap collects when the dashboard is waiting and not automated, the building is unlocked,
	/// and the tutorial allows collection. Otherwise it opens the building window if permitted and
	/// the building screen is not empty.
	/// </summary>
	public override void OnTouch (Cell cell){
		if (Dashboard.State == BuildingDashboard.ResourceState.Wait && !Dashboard.IsAutomated && 
			!IsLocked &&  
			Singleton<TutorialModel>.Instance.IsResourceCollectionUnlocked) {
			Dashboard.OnBuildingPressed();
		}
		else if (Singleton<TutorialModel>.Instance.IsBuildingScreenUnlocked || IsLocked) {
			if (!BuildingScreenController.Instance.IsEmpty) {
				Opened.Publish();
				UiController.ShowWindow(WindowName.Building, this);
			}
		}
	}
	public override void OnLeave(){
		if (Cells.Count > 0) {
			BatchBlocks (BatchLog.Placemant.batchPrevBuildingWhileBuildMode);
		}
	}

	/// <summary>
	/// Gets a bakery. If it has only one block and there are no bakeries in the city - it's the only bakery
	/// </summary>
	/// <returns>If it's last bakery</returns>
	bool IsLastBakery() {
		if (Currency != Currency.Bread) {
			return false;
		}
		if (Cells.Count > 1) {
			return false;
		}
		if (BuildController.Buildings(Currency.Bread).Count > 1) {
			return false;
		}
		return true;
	}


	/// <summary>
	/// Soft buildings are priced in the currencies for their level, and others in one default
	/// Currency value. Each amount is the multiplier times this specialization's BaseSettingPrice,
	/// integer-divided by the paying currency's Units; for example, 14 * 10 / 4 = 35.
	/// </summary>
	public override List<Cash> GetPrice() {
		Currency[] priceCurrencies = Currency == Currency.Soft 
			? currenciesByFloor(Lvl) 
			: new Currency [1];

		int priceMultiplier = GetPriceMultiplier();	
		List<Cash> cash = new List<Cash>();
		foreach (Currency item in priceCurrencies) {
			cash.Add(new Cash(priceMultiplier * Specialization.SpecByCurrency[Currency].BaseSettingPrice / Specialization.SpecByCurrency [item].Units, item));
		}
        return cash;
	}

	public bool IsAllowedSpecialization() {
		if(!Singleton<TutorialModel>.Instance.HasLockedSpecializations) {
			return true;
		}
		return Currency == Singleton<TutorialModel>.Instance.AvailableSpecialization;
	}
}
