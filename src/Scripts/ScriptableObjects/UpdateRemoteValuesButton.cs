/*
 * Button that reapplies remote settings on click, while asking Remote Settings for fresh values
 * every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateRemoteValuesButton : MonoBehaviour
{
    private Button button;

    private void Start()
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(onClick);
    }

    private void onClick()
    {
        Settings.Data.InitializeRemotely();
    }

    private void Update()
    {
        RemoteSettings.CallOnUpdate();
    }
}
