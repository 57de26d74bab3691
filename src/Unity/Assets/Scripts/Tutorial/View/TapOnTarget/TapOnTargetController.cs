/*
 * Runs a step in which the player taps a UI target. It resolves the target, sets up the shared
 * TapOnTargetView with an arrow and a click handler, and ends the step on click.
 */
using Tutorial;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TapOnTargetController : StepController
{
	public static TapOnTargetController Instance;

	private TapOnTargetModel model;
	private TapOnTargetView view;

	private void OnTargetClick()
	{
		EndStep();
	}

	public override void Dispose()
	{
		view.Display(false);
		view.Dispose();
		base.Dispose();
	}

	private void initialize()
	{
		Instance = this;
		view = TutorialView.Instance.GetComponentInChildren<TapOnTargetView>();
	}

	public override void StartStep(StepModel stepModel)
	{
		initialize();
		model = stepModel as TapOnTargetModel;

		// find TargetGO with special finder (not in component fields)
		TargetFinder finder = model.GetComponent<TargetFinder>();
		if (finder != null)
		{
			// A TargetFinder on the model overwrites TargetGO, replacing any object assigned to
			// it.
			model.TargetGO = finder.Find();
		}


		// HasUnderlayTint selects the input-lock overlay path.
		view
			.Initialize(OnTargetClick, model.TargetGO, model.HasUnderlayTint)
			.Setup(model.ArrowPos, model.ArrowRot, model.isFlipped);
		view.Display(true);
	}
}
