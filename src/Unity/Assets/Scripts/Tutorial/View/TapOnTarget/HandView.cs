/*
 * Calls Play on the animator each time this object is enabled.
 */
using UnityEngine;

public class HandView : MonoBehaviour
{
	[SerializeField]
	private Animator animator;

	void OnEnable()
	{
		animator.Play(0);
	}

	void OnDisable()
	{
	}
}
