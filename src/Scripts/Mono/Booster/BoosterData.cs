/*
 * Component holding a float Range and an integer Radius, set per object.
 */
using UnityEngine;

public class BoosterData : MonoBehaviour
{
    public float Range;
    public int Radius;
}
