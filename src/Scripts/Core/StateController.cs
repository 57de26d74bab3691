/*
 * Global game-state holder. On each change it publishes an ended event for the state being left,
 * then a started event for the new one.
 */
using UnityEngine;

public static class StateController
{
	private static State state;
	private static State prevState;

	public static State CurrentState  {
		get{return state;}
		// Assigning the current state again logs a warning and publishes nothing. Entering
		// externalActivity publishes no event, while leaving it publishes
		// OnFocusFromExternalActivity.
		set{
			if (value == state){
				Debug.LogWarning ("Warning, trying to assign the Same state as a Current: " + state);
				return;
			}
				
			prevState = state;
			state = value;

			switch (prevState) {
			case State.init:
				Events.InitStateEnded.Publish ();
					break;
			case State.idle:
				Events.IdleStateEnded.Publish ();
					break;
			case State.build:
				Events.BuildStateEnded.Publish ();
					break;
			case State.ui:
				Events.UiStateEnded.Publish ();
					break;
				case State.externalActivity:
					Events.OnFocusFromExternalActivity.Publish();
					break; 
			}

			switch (value) {
			case State.init:
				Events.InitStateStarted.Publish ();
					break;
			case State.idle:
				Events.IdleStateStarted.Publish ();
					break;
			case State.build:				
				Events.BuildStateStarted.Publish ();
					break;
			case State.ui:
				Events.UiStateStarted.Publish ();
					break;
				case State.externalActivity: 
					
					break;
				
				default: 
					Debug.LogWarning("Unknown State");
					break;
			}
		}
	}

	/// <summary>
	/// Because the setter also records the replaced state, repeated calls toggle between the last
	/// two states.
	/// </summary>
	public static void SetPrevState(){
		
		Debug.Log ("CurrentState is " + CurrentState);
		Debug.Log ("prevState is " + prevState);
		CurrentState = prevState;
	}

}
