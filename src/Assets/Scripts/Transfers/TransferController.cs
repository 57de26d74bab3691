/*
 * Runs the money-transfer flow on the global map as a state machine. The player picks a currency,
 * a source city with funds, a destination and an amount, and then the cash travels on a timer
 * along the chain of nodes between them until it can be claimed at the destination. Most State
 * assignments publish a matching event. The path, its links, its total weight and the current link
 * are shared fields that sendTransfer fills and the timer callbacks read, and dispose clears them.
 * Initialize must run first, because it builds the node and link lists and resumes a saved
 * transfer, shortened by the offline time.
 */
using System.Collections.Generic;
using Transfer;
using UnityEngine;
using UnityEngine.UI;
using Singleton;
using System;
using System.Linq;
using System.Text;

public class TransferController : Singleton<TransferController>
{
    [SerializeField]
    List<GameObject> notificationCircles;
    [SerializeField]
    TransferHintView hintView;
	public CashView marker;    
    [SerializeField]
	GameObject cancellButton;
	/// <summary>
	/// Filled by Initialize from the children of nodesRoot and linksRoot.
	/// </summary>
	List<NodeController> nodes;
	List<LinkController> links;
    [SerializeField]
    GameObject nodesRoot;
    [SerializeField]
    GameObject linksRoot;
    public List<NodeController> currentPathNodes;
    public List<LinkController> currentPathLinks;
    public LinkController currentLink;
	/// <summary>
	/// Links already fully traversed; their summed weight is subtracted when placing the marker on
	/// the current link.
	/// </summary>
	public List<LinkController> completedLinks;
	TimerController currentTimer;
	TransferData currentTransfer;
	/// <summary>
	/// Sum of link weights along the current path; progress along the map is measured in this unit.
	/// </summary>
	float currentPathWeight;

	Transfer.TransferStates state;

	/// <summary>
	/// Every assignment publishes the event for the new state, even when the value is unchanged;
	/// Idle publishes nothing.
	/// </summary>
	public Transfer.TransferStates State
	{
		get
		{
			return state;
		}
		set
		{
			state = value;
			switch (value)
			{
				case TransferStates.Idle:
					break;
				case TransferStates.SetupCurrency:
					Events.Transfer.SetupCurrencyStarted.Publish();
					break;
				case TransferStates.SetupFrom:
					Events.Transfer.SetupFromStarted.Publish();
					break;
				case TransferStates.SetupTo:
					Events.Transfer.SetupToStarted.Publish();
					break;
				case TransferStates.SetupAmount:
					Events.Transfer.SetupAmountStarted.Publish();
					break;
				case TransferStates.Processing:
					Events.Transfer.Sent.Publish();
					break;
				case TransferStates.Finished:
					Events.Transfer.Delivered.Publish();
					break;
				default:
					break;
			}
		}
	}

    private PlayerData playerData => ProgressController.PlayerData;

    public void Initialize()
    {
        Events.GlobalMapGraphState.Subscribe(onGraphStateSelected);
        Events.GlobalMapSelectionState.Subscribe(onIdleStateSelected);

        nodes = new List<NodeController>();
        links = new List<LinkController>();
        // Each child gets a NodeController or LinkController added at runtime and registered in
        // these lists.
        Util.GetChildList(nodesRoot.transform).ForEach(x => setupNode(x));
        Util.GetChildList(linksRoot.transform).ForEach(x => setupLink(x));
        resetGraphState();

		//load current transfer
		var savedTransfer = ProgressController.PlayerData.Transfer;
        // A saved transfer with zero cash counts as none, so an empty TransferData left in the
        // save is ignored.
        if (savedTransfer != null && savedTransfer.Cash.Amount != 0)
            currentTransfer = savedTransfer;

		if (currentTransfer != null)
		{
            Debug.Log("currentTransfer is " + currentTransfer);
            float offlineTime = (float)Singleton<ProgressController>.Instance.GetOfflineTime().TotalSeconds;
			// If the offline time covers the remaining time, the transfer is delivered at once.
			// Otherwise the remaining seconds shrink by the offline time, so 300 left and 120
			// offline resumes with 180, and the graph is advanced to match.
			if (offlineTime > currentTransfer.CurrentTime)
			{
				onDeliver();
			}
			else
			{
                currentTransfer.CurrentTime -= (long)offlineTime;
				sendTransfer(currentTransfer);
				advanceGraph(currentTransfer.CurrentTime);
            }
		}
	}

    private void OnDestroy()
    {
        Events.GlobalMapGraphState.Unsubscribe(onGraphStateSelected);
        Events.GlobalMapSelectionState.Unsubscribe(onIdleStateSelected);
    }

    void setupNode(Transform nodeTr)
	{
		var node = nodeTr.gameObject.AddComponent<NodeController>();
		node.Initialize(this);
		nodes.Add(node);
	}

	void setupLink(Transform linkTr)
	{
		var link = linkTr.gameObject.AddComponent<LinkController>();
		link.Initialize(this);
		links.Add(link);
	}

    #region Reduce Delivering Time
    public void OnReduceButtonClick()
    {
        // The time is cut only through the callback that runs after the rewarded video.
        AdsService.ShowRewardedVideo(AdPlacement.Transfer, reduceDeliveringTime);
    }

    /// <summary>
    /// At or below MinReduceTime the whole remaining time is returned, so the reward skips straight
    /// to delivery. Above it, the reduction is time times TransferReduceRate, rounded down to a
    /// multiple of TransferRoundTimer but never below one TransferRoundTimer; with rate 0.5 and
    /// round 60, 1000 seconds gives 500 minus 500 % 60 = 20, so 480.
    /// </summary>
    long getReduceTime(float time)
    {
        if (time <= Settings.Data.MinReduceTime)
        {
            return (long)time;
        }
        else
        {
            var timerRest = (time * Settings.Data.TransferReduceRate) % Settings.Data.TransferRoundTimer;
            return (long)Math.Max(time * Settings.Data.TransferReduceRate - timerRest, Settings.Data.TransferRoundTimer);
        }
    }

    void reduceDeliveringTime()
    {
        float currentTime = currentTimer.GetCurrentTime();
        long timeToReduce = getReduceTime(currentTime);
        currentTimer.ReduceTime(timeToReduce, 2f);
        Events.Transfer.TimeReduced.Publish();
    }

    void displayTimeToReduce(float currentTime)
	{
        // A skip label replaces the reduction amount when the remaining time would be cut
        // entirely, matching the first branch of getReduceTime.
        hintView.DisplaySkip(currentTime <= Settings.Data.MinReduceTime);
        hintView.SetReduceTime(getReduceTime(currentTime));
	}
	#endregion

	#region Setup Transfer
	public void OnNodeSelected(NodeController node)
	{
        // Node clicks are ignored while idle or while cash is moving.
        if (State == TransferStates.Processing)
            return;
        if (State == TransferStates.Idle)
            return;

		if (State == TransferStates.SetupFrom)
		{
            Debug.Log("I Pressed 1");

            // A node can be the source only if its city holds more than zero of the chosen
            // currency; otherwise the click leaves the state unchanged.
            var hasMoney = city(node.model.Index).Bank.GetWallet(currentTransfer.Cash.Currency).Amount > 0;
            if(hasMoney)
            {
			    currentTransfer.From = node.model.Index;
			    State = TransferStates.SetupTo;
                node.SetAsFirstSelected();
                hintView.SetHint("GlobalMap.Transfer.Hint.Text.2");
            }
		}

		else if (State == TransferStates.SetupTo)
		{
            Debug.Log("I Pressed 2");
            // Clicking the source again while picking the destination deselects it and returns to
            // source selection.
            if (node.model.Index != currentTransfer.From)
			{
				currentTransfer.To = node.model.Index;
				// The path weight is computed here so the amount tab can show delivery times
				// before the transfer is sent.
				currentPathWeight = getOverallWeight(getLinks(getNodes(getPath(currentTransfer.From, currentTransfer.To))));
                Debug.Log("currentPathWeight is " + currentPathWeight);

                State = TransferStates.SetupAmount;
				UiController.ShowWindow(WindowName.TransferSetup, Transfer.SetupTabs.Amount, currentTransfer.Cash.Currency);
			}
			else
			{
				node.SetAsIdle();
				State = TransferStates.SetupFrom;
				hintView.SetHint("GlobalMap.Transfer.Hint.Text.1");
			}
		}
		// Published for every click that passes the early returns, including clicks that changed
		// nothing.
		Events.Transfer.NodeSelected.Publish();
	}

	/// <summary>
	/// The slider's 0..1 value becomes an amount of the source wallet, and from it come a delivery
	/// time, an amount/max label and the apply button state, which is disabled at zero.
	/// </summary>
	public void OnAmountSliderChange(Text amountField, Text timeField, float sliderAmount, Button button)
	{
		var selectedAmount = validate(sliderAmount);
		var time = getTime(selectedAmount);
		var timeString = time > 0 ? SecondsToString.GetShortString(time,2) : "0";
		var cashString = new StringBuilder().AppendFormat("{0}/{1}", BigNumber.Get(selectedAmount), BigNumber.Get(getMaxAmount())).ToString();
        Debug.Log("On Change selectedAmount is " + selectedAmount);
        button.interactable = selectedAmount != 0;
        amountField.text = cashString;
		timeField.text = timeString;
	}

    /// <summary>
    /// Delivery seconds grow with the amount, the currency's Units and the path weight, and shrink
    /// with transfer speed, which the boost bonus raises; 100 cash, 2 units, weight 3 and speed 10
    /// give 60. A result at or below MinTransferTime becomes MinTransferTime times the path weight;
    /// any other result goes through Util.RoundUp.
    /// </summary>
    long getTime(long selectedAmount)
    {
        float transferSpeed = Settings.Data.TransferSpeed;
		if(playerData.PlayerBonuses.TransferBooseted)
            transferSpeed *= Settings.Data.TransferSpeedBoost;

        long time = (long)((selectedAmount * Specialization.SpecByCurrency[currentTransfer.Cash.Currency].Units * currentPathWeight) / transferSpeed);
        time = time <= Settings.Data.MinTransferTime ? (long)(Settings.Data.MinTransferTime * currentPathWeight) : Util.RoundUp(time);
        return time;
        
    }

	public void OnAmountSelected(float sliderAmount)
	{
		var selectedAmount = validate(sliderAmount);
		// Amount and duration are set before sendTransfer, which builds the timer from the amount;
		// the cash is then taken from the source city.
		currentTransfer.Cash.Amount = selectedAmount;
		currentTransfer.Duration = getTime(selectedAmount);
		sendTransfer(currentTransfer);
		Singleton<EconomyController>.Instance.Sub(currentTransfer.Cash, city(currentTransfer.From));
        UiController.Instance.CloseCurrentWindow();
        Debug.Log("Result amount is " + selectedAmount);
	}

	/// <summary>
	/// Truncates the slider fraction times the source balance, and a nonzero slider that truncates
	/// to 0 gives 1: max 3 at 0.2 gives 0.6, so 1.
	/// </summary>
	long validate(float sliderAmount)
	{
		var result = (long)(getMaxAmount() * sliderAmount);
		return result == 0 && sliderAmount > 0 ? 1 : result;
	}

	public void OnCurrencySelected(Currency currency)
	{
		currentTransfer.Cash.Currency = currency;
		// Nodes are told the currency before source selection starts.
		nodes.ForEach(x => x.OnCurrencySelected(currency));
		UiController.Instance.CloseCurrentWindow();
		hintView.Display(true).DisplayTimer(false).SetHint("GlobalMap.Transfer.Hint.Text.1");
		State = Transfer.TransferStates.SetupFrom;
	}
    #endregion


	#region Sending Transfer
	/// <summary>
	/// Entering the graph map starts a new setup when idle, or puts the marker back at the
	/// destination when a delivered transfer is waiting to be claimed.
	/// </summary>
	void onGraphStateSelected()
	{
		if (State == TransferStates.Idle)
			setupNewTransfer();

		if (State == TransferStates.Finished)
			setGraphDeliveredState();

		hintView.Display(true);
	}

	void onIdleStateSelected()
	{
		if (State == TransferStates.Processing)
		{
			hintView.Display(true);
		}
	}

	/// <summary>
	/// During setup states the cross cancels the transfer. While idle, sending or delivered it only
	/// returns the map to normal and leaves a moving or unclaimed transfer in place. After a cancel
	/// the state is Idle, so the second check also runs.
	/// </summary>
	public void OnCrossButtobClick()
	{
		if (State != TransferStates.Idle && State != TransferStates.Processing && State != TransferStates.Finished)
			resetCurrentTransfer();

		if (State == TransferStates.Idle || State == TransferStates.Processing || State == TransferStates.Finished)
			GlobalMapController.Instance.State = GlobalMapController.GlobalMapStates.Normal;
	}
	#endregion


	#region Cancell Transfer
	public void OnCancellButtonClick()
	{
		var model = new SharedPopupModel
		{
			Button = new ButtonModel
			{
				Callback = OnCancellApproved,
				IsDefault = true,
				Text = "GlobalMap.Transfer.Cancel.ButtonText"
			},
			TitleText = "GlobalMap.Transfer.Cancel.Title",
			UpperContentText = "GlobalMap.Transfer.Cancel.ContentText",
			CrossVisible = true
		};
		UiController.ShowWindow(WindowName.TransferCancel, model);

	}

    void OnCancellApproved()
	{
		// The refund goes to the source city before resetCurrentTransfer discards currentTransfer.
		sendCashBack();
		resetCurrentTransfer();
		UiController.Instance.CloseCurrentWindow();
	}

	void onDeliver()
	{
		State = TransferStates.Finished;
		// Zero remaining time marks the transfer as delivered for GetCurrentTransfer and for
		// saving.
		currentTransfer.CurrentTime = 0;
		hintView.DisplayTimer(false).SetHint("GlobalMap.Transfer.Hint.Text.5");
        // The graph is reset first so that only the destination ends up marked as completed.
        resetGraphState();
        setGraphDeliveredState();
        notificationCircles.ForEach(x => x.SetActive(true));
	}

    void setGraphDeliveredState()
    {
        var node = NodeByIndex(currentTransfer.To);
        marker.gameObject.SetActive(true);
        // With no path, as when Initialize finds a saved transfer already delivered, the marker is
        // set up and placed directly; otherwise it tweens over 0.65 s from where it is.
        if (currentPathNodes == null || currentPathNodes.Count == 0)
        {
            marker.Initialize(currentTransfer.Cash.Currency);
            marker.UpdateField(currentTransfer.Cash.Amount);
            marker.gameObject.transform.position = node.transform.position;
        }
        else
        {
            LeanTween.move(marker.gameObject, node.transform, 0.65f).
            setEase(LeanTweenType.easeInOutQuint);
        }
        node.SetAsCompleted();
    }

    public void onMarkerSelect()
    {
		if (State == TransferStates.Finished)
			ClaimTransfer();
    }
  
    /// <summary>
    /// The saved transfer is cleared and the cash credited to the destination before dispose drops
    /// currentTransfer.
    /// </summary>
    void ClaimTransfer()
	{
		ProgressController.PlayerData.Transfer = null;
        Singleton<EconomyController>.Instance.Add(currentTransfer.Cash, city(currentTransfer.To));
        GlobalMapController.Instance.State = GlobalMapController.GlobalMapStates.Normal;
        dispose();
        Events.Transfer.Claimed.Publish();
	}

    /// <summary>
    /// currentTime is the remaining time; progress is 1 minus remaining over Duration, and weight
    /// is how far along the path the cash is, so 25 of 100 seconds left on a path of weight 8 gives
    /// 6.
    /// </summary>
    void onTimerTick(float currentTime)
	{
		float progress = 1 - currentTime / currentTransfer.Duration;

		float weight = currentPathWeight * progress;
		// The first tick after a fresh send finds the starting link and starts an empty completed
		// list.
		if (currentLink == null)
		{
			currentLink = getCurrentLinkByWeight(weight);
			completedLinks = new List<LinkController>();
		}

		// While the cash is still inside the current link, the link's fill and the marker position
		// come from the weight past the completed links, with the direction taken from whether
		// From is below To.
		if (weight < currentLink.model.Weight + completedLinksWeight)
		{
			currentLink.SetProgress((weight - completedLinksWeight) / currentLink.model.Weight);
			marker.transform.position = currentLink.PosByWeight(weight - completedLinksWeight, currentTransfer.From < currentTransfer.To);
		}
		else
		{
			// The link is finished: its far node, which depends on the travel direction, is marked
			// completed and the next path link becomes current; on the last link it stays current.
			completedLinks.Add(currentLink);

            var node = (currentTransfer.From > currentTransfer.To) ? currentLink.model.From : currentLink.model.To;
			Debug.Log("node indes is " + node.Index);
			node.GetComponent<NodeController>().SetAsCompleted();

			var currentLinkIndex = currentPathLinks.IndexOf(currentLink);			
			if (currentLinkIndex != currentPathLinks.Count - 1)
				currentLink = currentPathLinks[currentLinkIndex + 1];
		}
        hintView.SetTime(currentTime);
        displayTimeToReduce(currentTime);
	}

    /// <summary>
    /// Rebuilds progress from the remaining time after a resume or a focus return. It finds the
    /// link the weight falls on, fills every earlier link, marks their nodes completed and records
    /// those links as completed, so later ticks measure from the right offset.
    /// </summary>
    void advanceGraph(float currentTime)
	{
        Debug.Log("Advance");
		float progress = 1 - currentTime / currentTransfer.Duration;
		float weight = currentPathWeight * progress;

		currentLink = getCurrentLinkByWeight(weight);
		completedLinks = new List<LinkController>();

		if (currentLink != currentPathLinks.First())
		{
			List<LinkController> links = getPreviousLinks(currentLink);
			List<NodeController> nodes = getNodesOfLinks(links);
			links.ForEach(x => x.SetProgress(1));
			nodes.ForEach(x => x.SetAsCompleted());
			completedLinks.AddRange(links);
		}
	}

    void onFocusBack(float currentTime)
	{
		advanceGraph(currentTime);
	}

    /// <summary>
    /// Sums weights along the path and returns the first link whose running total reaches the
    /// weight; weights 3 and 5 with weight 4 give the second link, and a weight past the total
    /// gives the first link.
    /// </summary>
    LinkController getCurrentLinkByWeight(float currentWeight)
    {
        float length = 0f;
        foreach (var link in currentPathLinks)
        {
            length += link.model.Weight;
            if (length >= currentWeight)
            {
                return link;
            }
        }
        return currentPathLinks.FirstOrDefault();
    }

	/// <summary>
	/// Returns the links before currentLink in path order; the loop stops at the first link that is
	/// not.
	/// </summary>
	List<LinkController> getPreviousLinks(LinkController currentLink)
	{
		var result = new List<LinkController>();
		var currentLinkIndex = currentPathLinks.IndexOf(currentLink);
		foreach (var item in currentPathLinks)
		{
			if (currentPathLinks.IndexOf(item) < currentLinkIndex)
			{
				result.Add(item);
			}
			else
				break;
		}
		return result;
	}
	
	/// <summary>
	/// Returns the endpoints of the given links, each one once.
	/// </summary>
	List<NodeController> getNodesOfLinks(List<LinkController> links)
	{
		var result = new List<NodeController>();
		foreach (var link in links)
		{
			foreach (var node in link.Nodes)
			{
				if (!result.Contains(node))
                {
                    result.Add(node);
                }
			}
		}
		return result;
	}
    #endregion
    
    #region Common
    City city(int index)
    {
        return City.GetByID(index);
    }


    /// <summary>
    /// Recomputed on each read by summing completedLinks.
    /// </summary>
    float completedLinksWeight
    {
        get
        {
            float result = 0f;
            foreach (var link in completedLinks)
            {
                result += link.model.Weight;
            }
            return result;
        }
    }

    /// <summary>
    /// Returns to Idle, hides the transfer UI and clears the path, link and transfer fields;
    /// currentTransfer is null afterwards, so anything that needs it must run first.
    /// </summary>
    void dispose()
    {
        hintView.Display(false).DisplayTimer(false);
        notificationCircles.ForEach(x => x.SetActive(false));
        cancellButton.SetActive(false);
        marker.gameObject.SetActive(false);
        State = TransferStates.Idle;
        currentLink = null;
        completedLinks = null;
        currentPathLinks = null;
        currentPathNodes = null;
        currentTransfer = null;
		resetGraphState();
    }

    /// <summary>
    /// Node indexes are taken as consecutive along one chain: the path is every index between the
    /// two, inclusive, in travel order, so from 5 to 2 gives 5, 4, 3, 2.
    /// </summary>
    List<int> getPath(int from, int to)
	{
		var result = new List<int>();
		bool reverse = from > to;
		if (reverse)
			swap(ref from, ref to);
		for (int i = from; i <= to; ++i)
		{
			result.Add(i);
		}
		if (reverse)
			result.Reverse();
		result.ForEach(x => Debug.Log(string.Format("node id is {0}", x)));
		return result;
	}

	float getOverallWeight(List<LinkController> links)
	{
		float result = 0;
		links.ForEach(x => result += x.model.Weight);
		return result;
	}

	/// <summary>
	/// Keeps only links whose two endpoints are both in the node list, each link once.
	/// </summary>
	List<LinkController> getLinks(List<NodeController> nodes)
	{
		var result = new List<LinkController>();
		foreach (var node in nodes)
		{
			foreach (var link in node.model.Links)
			{
				if (!result.Contains(link.GetComponent<LinkController>()) && nodes.Contains(link.From.GetComponent<NodeController>()) && nodes.Contains(link.To.GetComponent<NodeController>()))
				{
					result.Add(link.GetComponent<LinkController>());
				}
			}
		}
		Debug.Log("getLinks.Count is " + result.Count);
		return result;
	}

	List<NodeController> getNodes(List<int> indexes)
	{
		var result = new List<NodeController>();
		foreach (int id in indexes)
		{
			result.Add(nodes.Find(x => x.model.Index == id));
		}
		return result;
	}

	NodeController NodeByIndex(int index)
	{
		return nodes.Find(x => x.model.Index == index);
	}

	void swap(ref int a, ref int b)
	{
		var buffer = a;
		a = b;
		b = buffer;
	}

	/// <summary>
	/// The timer's remaining time is stored in CurrentTime first so the returned data is current.
	/// </summary>
	public TransferData GetCurrentTransfer()
	{ 
		saveTimer();
		return currentTransfer;
	}

	public NodeController GetFromNode()
	{
		return nodes.Find(x => x.model.Index == currentTransfer.From);
	}

	public NodeController GetToNode()
	{
		return nodes.Find(x => x.model.Index == currentTransfer.To);
	}

    public NodeController GetNode(int index)
    {
        return nodes.Find(x => x.model.Index == index);
    }

	void saveTimer()
	{
		if (currentTimer != null)
		{
			currentTransfer.CurrentTime = (long)currentTimer.GetCurrentTime();
		}
	}

	void setupNewTransfer()
	{
		currentTransfer = new TransferData();
		resetGraphState();
		UiController.ShowWindow(WindowName.TransferSetup, Transfer.SetupTabs.Currency);
		State = Transfer.TransferStates.SetupCurrency;
	}

	/// <summary>
	/// Used both for new sends and for resuming a saved transfer, where data.CurrentTime carries
	/// the remaining time into the timer. The path weight is set before the timer starts because
	/// the tick callback uses it to place the marker.
	/// </summary>
	void sendTransfer(TransferData data)
	{
		State = Transfer.TransferStates.Processing;
		data.SendDate = TimeService.Now.Ticks;
		currentPathNodes = getNodes(getPath(currentTransfer.From, currentTransfer.To));
		currentPathNodes.ForEach(x => setNodeState(x));
		currentPathLinks = getLinks(currentPathNodes);
		currentPathWeight = getOverallWeight(currentPathLinks);
		currentPathLinks.ForEach(x => setLinkState(x));
		currentTimer = TimerService.New;
		currentTimer.Initialize(getTime(currentTransfer.Cash.Amount), onDeliver, false, updateRate:1, currentTime:data.CurrentTime);
		// Every-frame ticks drive onTimerTick, and onFocusBack advances the graph again from the
		// time it is given.
		currentTimer.SetOnTick(onTimerTick).UpdateEveryFrame().SetOnFocusBack(onFocusBack);
        hintView.DisplayTimer(true);
        displayTimeToReduce(data.CurrentTime);
        cancellButton.SetActive(true);
        iniitlizeMarker(currentTransfer.Cash);
	}

    void iniitlizeMarker(Cash cash)
    {
        marker.Initialize(currentTransfer.Cash.Currency);
        marker.UpdateField(currentTransfer.Cash.Amount);
        marker.gameObject.SetActive(true);
        // The marker starts on the first path node, which is the source because getPath lists
        // nodes in travel order.
        marker.transform.position = currentPathNodes.First().transform.position;
    }

	void sendCashBack()
	{
		Singleton<EconomyController>.Instance.Add(currentTransfer.Cash, city(currentTransfer.From));
	}

	void setNodeState(NodeController node)
	{
        node.DisplaAmountHint(false);
		node.SetAsProcessing();
		// The source node also gets its first-selected look.
		if (node.model.Index == currentTransfer.From)
		{
			node.SetAsFirstSelected();
		}
	}

	void setLinkState(LinkController link)
	{
		// Links are given the travel direction: true when moving from a lower to a higher index.
		link.SetAsStarted(currentTransfer.From < currentTransfer.To);
	}

    void resetGraphState()
	{
		nodes.ForEach(x => x.SetAsIdle());
		links.ForEach(x => x.SetDefaultState());
	}

    void resetCurrentTransfer()
    {
		//close Setup windows
		if(State == TransferStates.SetupAmount || State == TransferStates.SetupCurrency)
			UiController.Instance.CloseCurrentWindow();

		// A running timer is disposed so it cannot fire onDeliver after the cancel.
		if (State == TransferStates.Processing)
			currentTimer.Dispose();

		dispose();
		Events.Transfer.Cancelled.Publish();
        GlobalMapController.Instance.State = GlobalMapController.GlobalMapStates.Normal;
    }

	/// <summary>
	/// The source city's balance in the chosen currency sets the slider's full range.
	/// </summary>
	long getMaxAmount()
	{
		return City.GetByID(currentTransfer.From).Bank.GetWallet(currentTransfer.Cash.Currency).Amount;
	}
	#endregion
}

/// <summary>
/// Transfer state saved in PlayerData: CurrentTime is the remaining seconds, Duration the total and
/// SendDate the send moment in ticks. A new instance holds zero soft cash, which Initialize treats
/// as no transfer.
/// </summary>
[System.Serializable]
public class TransferData
{
	public int From;
	public int To;
	public Cash Cash;
	public long SendDate;
	public long Duration;
	public long CurrentTime;
	public bool IsBoosted;
	public TransferData()
	{
		Cash = new Cash(0, Currency.Soft);
	}

	public City CityTo => City.GetByID(To);

	public City CityFrom => City.GetByID(From);

}
