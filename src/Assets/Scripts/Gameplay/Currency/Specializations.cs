/*
 * Scene component holding the inspector array that Specialization.Initialize turns into its
 * Currency lookup.
 */
using UnityEngine;

public class Specializations : MonoBehaviour {

	public Specialization[] PlayerSpecializations;
	
}
