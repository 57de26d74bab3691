/*
 * Tutorial step that walks the player through a currency transfer by polling TransferController's
 * state on a timer from TimerService. Each tick works out the UI object to point at for that state
 * and the open window. Whenever the target or the state changes, the tap hint moves there and the
 * goal is checked. The step ends on Processing for Send, Finished for Deliver and Idle for Claim.
 * Dispose releases the hint view and the timer.
 */
using UnityEngine;

public class MakeTransferController : StepController
{
    private MakeTransferModel model;

    private TapOnTargetView tapOnTargetView;

    private TimerController timer;

    private GameObject currentTarget;

    /// <summary>
    /// Both start unset (null target, default state), so the first tick handles the state unless it
    /// is the default state and has no link.
    /// </summary>
    private Transfer.TransferStates currentState;

    public override void StartStep(StepModel stepModel)
    {
        model = stepModel as MakeTransferModel;

        tapOnTargetView = TutorialController.Instance.View.GetComponentInChildren<TapOnTargetView>();

        timer = TimerService.New;
        timer.Initialize(0.25f, OnTimerTick, true, 0.25f, 0f, null);
    }

    private void OnTimerTick()
    {
        var state = TransferController.Instance.State;

        var link = GetLink(state);

        // Comparing both re-places the hint when the window changes within one state. For example,
        // opening the global map while Idle swaps the map button for the transfer button.
        if (link != currentTarget || state != currentState)
        {
            currentTarget = link;
            currentState = state;
            handleState(state);
        }
    }

    public override void Dispose()
    {
        tapOnTargetView.Dispose();
        timer.Dispose();
    }

    private void handleState(Transfer.TransferStates state)
    {
        DisplayPointerAtState(state);

        switch (model.TransferGoalType)
        {
            case MakeTransferModel.TransferGoalTypes.Send:
                if (state == Transfer.TransferStates.Processing)
                {
                    EndStep();
                }
                break;

            case MakeTransferModel.TransferGoalTypes.Deliver:
                if (state == Transfer.TransferStates.Finished)
                {
                    EndStep();
                }
                break;

            case MakeTransferModel.TransferGoalTypes.Claim:
                if (state == Transfer.TransferStates.Idle)
                {
                    EndStep();
                }
                break;
        }
    }

    private void DisplayPointerAtState(Transfer.TransferStates state)
    {
        var link = GetLink(state);

        Debug.Log("state is " + state);

        // States with no link, such as Processing or an unhandled window, leave the hint where it
        // was.
        if (link != null)
        {
            tapOnTargetView.Display(true);
            tapOnTargetView.Initialize(null, link, model.LockInput).Setup(Vector3.zero, 0f, false);
        }
    }

    private GameObject GetLink(Transfer.TransferStates state)
    {
        switch (state)
        {
            case Transfer.TransferStates.Idle:
                return GetIdleStateLink();

            case Transfer.TransferStates.SetupCurrency:
                return GetSetupCurrencyLink();

            case Transfer.TransferStates.SetupFrom:
                return GetSetupFromLink();

            case Transfer.TransferStates.SetupTo:
                return GetSetupToLink();

            case Transfer.TransferStates.SetupAmount:
                return GetSetupAmountLink();

            case Transfer.TransferStates.Processing:
                return GetProcessingLink();

            case Transfer.TransferStates.Finished:
                return GetFinishedLink();

            default:
                return null;
        }
    }

    private GameObject GetFinishedLink()
    {
        switch (UiController.Instance.CurrentWindowName)
        {
            case WindowName.None:
                return IngameController.Instance.ingameView.GlobalMapBtn.gameObject;

            case WindowName.Global:
                // On the global map, the graph view points at the transfer marker; otherwise the
                // hint points at the transfer button.
                if (UiController.GetWindow<GlobalMapController>().State == GlobalMapController.GlobalMapStates.Graph)
                {
                    return TransferController.Instance.marker.gameObject;
                }

                return UiController.GetWindowView<GlobalMapView>().TransferButton;

            default:
                return null;
        }
    }

    private GameObject GetProcessingLink()
    {
        return null;
    }

    private GameObject GetSetupAmountLink()
    {
        return UiController.GetWindowView<TransferSetupScreenView>().applyAmountButton.gameObject;
    }

    private GameObject GetSetupFromLink()
    {
        Debug.Log("Model.From is " + model.From);
        // From and To are node IDs resolved through TransferController.GetNode.
        return TransferController.Instance.GetNode(model.From).gameObject;
    }

    private GameObject GetSetupToLink()
    {
        Debug.Log("Model.To is " + model.To);
        return TransferController.Instance.GetNode(model.To).gameObject;
    }

    private GameObject GetSetupCurrencyLink()
    {
        return UiController.GetWindowView<TransferSetupScreenView>().GetCurrencyItem(model.ResourceToTransfer).gameObject;
    }

    private GameObject GetIdleStateLink()
    {
        if (UiController.Instance.CurrentWindowName == WindowName.None)
        {
            return IngameController.Instance.ingameView.GlobalMapBtn.gameObject;
        }

        if (UiController.Instance.CurrentWindowName == WindowName.Global)
        {
            return UiController.GetWindowView<GlobalMapView>().TransferButton;
        }

        return null;
    }
}
