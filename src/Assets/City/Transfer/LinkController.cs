/*
 * Binds a Link edge to its LinkView. The line is dimmed unless both endpoint cities are unlocked,
 * and it shows the flow animation for a transfer along the edge. SetAsStarted, SetProgress and
 * SetDefaultState start, advance and reset that animation; PosByWeight turns progress into a world
 * position on the line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Transfer;
using Singleton;

public class LinkController : MonoBehaviour{
	TransferController transferController;

	public Link model;
	public LinkView view;

	public void Initialize(TransferController transferController) {
		this.transferController = transferController;

		// The Link and LinkView must sit on this same GameObject.
		model = GetComponent<Link>();
		view = GetComponent<LinkView>();

		view.Initialize();

		SetLockState();
	}

	public void SetLockState() {

		view.SetLockState( isUnlocked(model) );
	}

	public void SetAsStarted(bool direction) {
		view.SetDirection(direction);
		view.SetFillAmount( 0 );
		view.SetProcessing( true );
	}

	public void SetProgress(float amount) {
		view.SetFillAmount( amount );
	}

	public void SetDefaultState() {
		view.SetDirection(true);
		view.SetFillAmount( 0 );
		view.SetInactive();
	}

	public bool IsUnlocked() {
		// Each endpoint's city is looked up by that Node's Index.
		return City.GetByID( model.From.Index ).IsUnlocked && City.GetByID( model.To.Index ).IsUnlocked;
	}
	static bool isUnlocked( Link link) {
		return City.GetByID( link.From.Index ).IsUnlocked && City.GetByID( link.To.Index ).IsUnlocked;
	}

	public List<NodeController> Nodes {
		get {
			// Builds a new list on every read, with From first and To second.
			return new List<NodeController> {
				model.From.GetComponent<NodeController>(),
				model.To.GetComponent<NodeController>()
			};
		}
	}

	public Vector3 PosByWeight(float weihght, bool isForward) {
		// A weight of 0.25 forward lands a quarter of the way from the bottom centre to the top
		// centre; backward, it lands at 0.75.
		float lerp = isForward ? weihght : 1 - weihght;
		return Vector3.Lerp( view.GetBottomPos(), view.GetTopPos(), lerp );
	}
}
