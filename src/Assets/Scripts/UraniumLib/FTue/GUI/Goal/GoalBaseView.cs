/*
 * Base goal view that holds the TextMeshPro label whose text every goal view rewrites.
 */
using TMPro;
using UnityEngine;

public class GoalBaseView : MonoBehaviour
{ 
    public TextMeshProUGUI Text;

    public void displayTextField(string value)
    {
        Text.text = value;
    }
}
