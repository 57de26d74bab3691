/*
 * Publishes the most recently awakened view in the static Instance field, which TutorialController
 * reads.
 */
using UnityEngine;

public class TutorialView : MonoBehaviour
{
	public static TutorialView Instance;

	private void Awake()
	{
		Instance = this;
	}
}
