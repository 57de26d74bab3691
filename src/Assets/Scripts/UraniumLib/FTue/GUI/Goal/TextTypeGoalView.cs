/*
 * Text-only goal view with a check mark that Initialize hides and SetCompleted shows.
 */
using UnityEngine;

public class TextTypeGoalView : GoalBaseView
{
    public GameObject Check;

    public void Initialize(string textContent)
    {
        Check.SetActive(false); 

        displayTextField(textContent);
    }
    
    public void SetCompleted(int currentProgress)
    {
        Check.SetActive(true);
    }
}
