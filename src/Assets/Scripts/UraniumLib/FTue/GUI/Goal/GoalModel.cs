/*
 * Inspector-set holder for the length of the pause that follows a completed goal.
 */
using UnityEngine;

public class GoalModel : MonoBehaviour
{
    public float CompletedPauseLength;
}
