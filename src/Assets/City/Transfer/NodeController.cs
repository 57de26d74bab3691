/*
 * Controls one city node on the transfer graph. Initialize adds a NodeView with a click button,
 * tints it by lock state and spawns a hidden InfoHint child that shows currency amounts. Clicks on
 * unlocked cities go to TransferController.OnNodeSelected. The SetAs methods set the sprite,
 * colour and scale for each transfer stage, and OnCurrencySelected shows or hides the amount hint.
 */
using System;
using UnityEngine;
using Transfer;
using UnityEngine.UI;
using UnityEngine.Events;
using Singleton;

public class NodeController : MonoBehaviour {
	TransferController transferController;

	public Node model;
	public NodeView view;

	CashView hintView;
	Transform hintBack;



	City city {
		get {
			// Looked up on every read rather than cached.
			return City.GetByID( model.Index );
		}
	}

	public void Initialize(TransferController transferController) {
		this.transferController = transferController;

		model = GetComponent<Node>();

		view = gameObject.AddComponent<NodeView>();
		// NodeView.Initialize returns the view, so its new Button can be wired here in one line.
		view.Initialize().Button.onClick.AddListener(onNodeClick);

		SetLockState();


		// Loaded from Resources on each Initialize; the hint starts hidden.
		hintView = Instantiate( Resources.Load( "Prefabs/Ui/Transfer/InfoHint" ) as GameObject, transform ).GetComponentInChildren<CashView>();

		hintBack = hintView.transform.GetChild( 0 );
		hintView.gameObject.SetActive( false );

		// Mirrors the hint backing horizontally when isHintFlipped is set.
		hintBack.transform.localScale = view.isHintFlipped ? new Vector3(-1, 1, 1) : Vector3.one;

	}


	public void SetLockState() {
		view.SetLockState( city.IsUnlocked );
	}

	void onNodeClick() {
		if (city.IsUnlocked) {
			Debug.Log( "I Pressed!" );
			transferController.OnNodeSelected( this );
		}
	}

	public void SetAsFirstSelected() {
		view.SetFill(true);
		view.SetCompleteState( true );
	}

	public void SetAsCompleted() {
		Debug.Log( "Set As Completed" );
		view.SetFill( true );
		view.SetCompleteState( true );
	}

	public void SetAsProcessing() {
		view.SetFill( true );
		view.SetCompleteState( false );
	}

	public void SetAsIdle() {
		// The lock colour is restored first, replacing any accent or processing colour.
		SetLockState();
		view.ResetScale();
		view.SetFill( false );
	}

	public void OnCurrencySelected( Currency cur ) {
		var isHintShown = false;

		// Short-circuit evaluation means GetWallet is only called for implemented, unlocked
		// cities. With a count of 4, an unlocked city 2 holding 0 of this currency hides the hint.
		if ( city.ID < Settings.Data.ImplementedCitiesCount && city.IsUnlocked && city.Bank.GetWallet( cur ).Amount != 0)
			isHintShown = true;

		if (isHintShown) {
			displayAmountHint( cur );
		} else {
			hintView.gameObject.SetActive( false );
			// The node takes the locked colour even when its city is unlocked.
			view.SetLockState( false );
		}

	}

	void displayAmountHint( Currency cur ) {
		// The hint is activated before Initialize and UpdateField run on it.
		hintView.gameObject.SetActive( true );
		hintView.Initialize( cur );
		hintView.DisplayBigIcon = true;
		hintView.UpdateField( city.Bank.GetWallet( cur ).Amount );
	}
	public void DisplaAmountHint(bool value) {
		// Changes visibility only; the content stays from the last displayAmountHint.
		hintView.gameObject.SetActive( value );
	}


	void OnDestroy() {
		view.Button.onClick.RemoveListener( onNodeClick );
	}

}
