/*
 * Declares an empty behavior type that adds nothing to BaseBehavior.
 */
using UnityEngine;

public class BehaviorProduce : BaseBehavior {	
}
