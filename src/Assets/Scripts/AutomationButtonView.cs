/*
 * Opens the automation window when the serialized automate button is clicked; the listener is
 * added in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutomationButtonView : MonoBehaviour {
    Button automateButton;

    [SerializeField]
    Button automateButtonGO;

    [SerializeField]
    Button extendButton;

    [SerializeField]
    Text automateTextField;

	
    void Awake(){
        automateButton = automateButtonGO.GetComponent <Button>();
        automateButton.onClick.AddListener(onClick);
    }

    void onClick() { 
        UiController.ShowWindow(WindowName.Automation);
    }
}
