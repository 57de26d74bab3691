/*
 * Runs the global map window, switching between a Normal selection mode and a Graph transfer mode.
 * Setting State changes the view's layers and publishes GlobalMapSelectionState or
 * GlobalMapGraphState, which each city thumbnail uses to show or hide itself. Invoke builds the
 * wallet dashboard from World's GlobalBank, announces the open and enters Normal. Close tears the
 * dashboard down and announces the close. Initialize wires up the child selection and transfer
 * controllers.
 */
using UnityEngine;

public class GlobalMapController : WindowController {
	public static GlobalMapController Instance;
	CashListController cashListController;

	GlobalBank globaBank;


	public enum GlobalMapStates {
		Normal,
		Graph
	}

	private SelectionController selectionController;
	private TransferController transferController;


	private GlobalMapStates state;
	public GlobalMapStates State { get { return state; }
		// The handler runs even when the value is unchanged, so assigning the same state publishes
		// its event again.
		set {
			state = value;

			switch (value) {
				case GlobalMapStates.Normal:
					onNormalStateSelected();
					break;
				case GlobalMapStates.Graph:
					onGraphStateSelected();
					break;
			}
		}
	}


	void onGraphStateSelected() {
		(view as GlobalMapView).SwitchLayer( false );
		Events.GlobalMapGraphState.Publish();
	}
	void onNormalStateSelected() {
		(view as GlobalMapView).SwitchLayer( true );
		Events.GlobalMapSelectionState.Publish();
	}


	public void Initialize() {

		selectionController = GetComponentInChildren<SelectionController>();
		transferController = GetComponentInChildren<TransferController>();

		selectionController.Initialize();
		// Must run before a cross press in Graph state, which calls transferController.
		transferController.Initialize();

	}


	void Awake() {
		Instance = this;
	}



	#region Actions

	public void OnGlobalMapButtonPressed() {
		UiController.ShowWindow(WindowName.Global);
	}

	public void OnTransferButtonClick() {
		State = GlobalMapStates.Graph;

	}

	#endregion

	#region WindowController Class Members

	public override void Invoke() {
		base.Invoke();

		globaBank = Singleton.Singleton<World>.Instance.GlobalBank;
		InitializeDashboard(globaBank);
		// Published before State is set, so thumbnails receive both a window-opened event and a
		// selection-state event on each open.
		Events.WindowOpened(WindowName.Global).Publish();


		State = GlobalMapStates.Normal;
	}

	public override void Close() {
		// cashListController is created in Invoke, so Close assumes Invoke ran first.
		cashListController.unsubscribeControllers();
		Events.WindowClosed( WindowName.Global ).Publish();
		base.Close();
	}

	private void InitializeDashboard(GlobalBank globalBank) {
		CashListView cashViewGroup = View.GetComponent<CashListView>();
		cashListController = new CashListController(globaBank.Wallets, cashViewGroup);
		cashListController.subscribeControllers();
	}

	public void OnCrossButtonClick() {
		// In Graph state the cross is handed to the transfer controller instead of closing the
		// window.
		if (State == GlobalMapStates.Graph)
			transferController.OnCrossButtobClick();
		else
			UiController.Instance.CloseCurrentWindow();
	}


	#endregion


}
