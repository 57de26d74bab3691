using UnityEngine;

public class ProcessingController : MonoBehaviour
{
    [SerializeField]
    ProcessingView view;

    void Start()
    {
        // Each subscription has a matching Unsubscribe in OnDestroy; keep the two lists paired.
        Events.ProcessingStarted.Subscribe(onStarted);
        Events.ProcessingEnded.Subscribe(onEnded);

        Events.RequestFailedDueAdProviderTroubles.Subscribe(onRequestFailedDueAdProviderTroubles);
        Events.RequestFailedDueConnectionTrouble.Subscribe(onRequestFailedDueConnectionTrouble);

        Events.RequestTimeIsOut.Subscribe(onRequestTimeIsOut);
    }

    private void OnDestroy()
    {
        Events.ProcessingStarted.Unsubscribe(onStarted);
        Events.ProcessingEnded.Unsubscribe(onEnded);

        Events.RequestFailedDueAdProviderTroubles.Unsubscribe(onRequestFailedDueAdProviderTroubles);
        Events.RequestFailedDueConnectionTrouble.Unsubscribe(onRequestFailedDueConnectionTrouble);

        Events.RequestTimeIsOut.Unsubscribe(onRequestTimeIsOut);
    }


    void onStarted()
    {
        displayProcessing(true);
    }

    void onEnded()
    {
        displayProcessing(false);
    }

    void displayProcessing(bool value)
    {
        Debug.Log("Display Processing");
        view.Display(value);
        // Focus is withdrawn while the processing view shows and returned when it hides.
        UiController.Instance.OnProcessingFocus(!value);
    }


    void onRequestFailedDueAdProviderTroubles()
    {
        UiController.ShowWindow(WindowName.AdsFailed);
    }

    void onRequestFailedDueConnectionTrouble()
    {
        UiController.ShowWindow(WindowName.NoInternetConnection);
    }

    void onRequestTimeIsOut(object[] p)
    {
        if (UiController.IsShowing(WindowName.RequestTimeIsOut)) // время вышло
            return; // добавляю потому, что получил краш, когда показывалось окно получить награду, в течении секунды появилась это окно, в котором была кнопка настроек, при нажатии на которую было открыто окно настроек под этим окном и в этот при нажатии на кнопку закрытия окна в настройках ожидавший закрытия обработчик закрытия вызвался для настроек

        // p[0] is the action run by the popup button; any other type leaves the callback null.
        System.Action callback = p[0] as System.Action;
        SharedPopupModel model = new SharedPopupModel()
        {
            Button = new ButtonModel()
            {
                Callback = callback,
                IsDefault = true,
                Text = "RequestTimeIsOut.Button"
            },
            TitleText = "RequestTimeIsOut.Title",
            UpperContentText = "RequestTimeIsOut.Text",
            CrossVisible = true
        };

        UiController.ShowWindow(WindowName.RequestTimeIsOut, model);
    }
}
