/*
 * Step model whose Condition is the Condition component on the same GameObject, fetched on first
 * use and then cached.
 */
using UnityEngine;

public class DoConditionModel : StepModel
{
    private Condition _condition;
    public Condition Condition
    {
        get
        {
            if (_condition == null)
            {
                _condition = GetComponent<Condition>();
            }
            return _condition;
        }
    }
}
