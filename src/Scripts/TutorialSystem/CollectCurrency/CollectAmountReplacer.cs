using UnityEngine;

/// <summary>
/// Supplies a replacement collect goal: SpecItem.GetPrice for Spec with argument 1.
/// </summary>
public class CollectAmountReplacer : MonoBehaviour 
{
	public Currency Spec;

    public long Value
    {
        get { return SpecItem.GetPrice(Spec, 1); }
    }
}
