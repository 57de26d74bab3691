/*
 * Click handler that opens a not-implemented popup built from localization keys, whose one default
 * button closes the current window.
 */
using UnityEngine;

public class NotImplemented : MonoBehaviour {

    public void onClick() {
        var model = new SharedPopupModel
        {
            Button = new ButtonModel
            {
                Callback = UiController.Instance.CloseCurrentWindow,
                IsDefault = true,
                Text = "Common.GotIt"
            },
            TitleText = "NotImplementedScreen.Title",
            UpperContentText = "NotImplementedScreen.Main.Text",
        };
        UiController.ShowWindow(WindowName.NotImplemented, model);
    }
}
