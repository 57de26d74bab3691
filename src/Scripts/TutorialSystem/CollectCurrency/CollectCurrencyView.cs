/*
 * Tutorial hand that points at a world position. Initialize moves the camera there, and Update
 * keeps the hand at that point's screen position every frame. Display toggles the component,
 * animator and hand together, and cancels pending timers when hiding. HideForSeconds plays the
 * exit clip and re-shows the hand after the given delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CollectCurrencyView : View
{
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private GameObject handContainerGO;

	private Vector3 pos;


    public void Initialize(Vector3 pos)
	{
		this.pos = pos;

        CameraController.Instance.MoveCameraToTarget(pos);

        handContainerGO.transform.localPosition = UiModel.Instance.GetScreenPosition(pos, true);
	}

    public override void Display(bool value)
    {
		Debug.Log("Display Hand " + value);
        enabled = value;
        animator.enabled = value;
        handContainerGO.SetActive(value);

		if (!value)
		{
			StopAllCoroutines();
		}
    }

    private void OnEnable()
    {
        // Enabling the component replays ShowUp, so each Display(true) animates in.
        animator.Play("ShowUp");
    }

    private void OnDisable()
    {
    }

    

    void Update () 
	{
        handContainerGO.transform.localPosition = UiModel.Instance.GetScreenPosition(pos, true);
    }

    public void HideForSeconds(float seconds)
    {
		Debug.Log("HideForSeconds " + seconds);
		// Restarting cancels any earlier pending re-show, so only the latest delay applies.
		StopAllCoroutines();
        StartCoroutine(displayHand(seconds));
    }

    IEnumerator displayHand(float seconds, bool value = true)
    {
		// HideForSeconds always passes true, which plays Exit first and shows the hand once the
		// wait ends.
		var clip = value ? "Exit" : "ShowUp";
        animator.Play(clip);
        yield return new WaitForSeconds(seconds);
        Display(value);
    }

    public void Hide()
    {
        enabled = false;
        animator.enabled = false;
        handContainerGO.SetActive(false);
    }
}
