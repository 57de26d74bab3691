/*
 * Keeps a stack of open windows and publishes window events. Windows are found once by a scene
 * search and keyed by name. ShowWindow sets a window's parameters, pushes it and invokes it. An
 * already open copy is closed first, so each name appears at most once. Closing removes a window,
 * closes its view and refocuses the new top. Actions given to AddUIAction wait until no window is
 * open, then run in order. Static members rely on Instance, which is set in Awake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UiController : MonoBehaviour
{
    public static UiController Instance;

    [SerializeField] private Canvas canvas;
    [SerializeField] private Transform popupsRoot;
    [SerializeField] private GameObject currentCityBankViewGO;

    /// <summary>
    /// The last entry is the top window; entries are in showing order.
    /// </summary>
    public readonly List<WindowController> WindowsQueue = new List<WindowController>();

    private Dictionary<WindowName, WindowController> windows;
    /// <summary>
    /// Deferred actions that run when the window stack becomes empty.
    /// </summary>
    private readonly List<Action> uiActions = new List<Action>();

    public Canvas Canvas { get { return canvas; } }
    public Transform PopupsRoot { get { return popupsRoot; } }
    public GameObject CurrentCityBankViewGO { get { return currentCityBankViewGO; } }

    private Dictionary<WindowName, WindowController> Windows
    {
        get
        {
            if (windows == null)
            {
                windows = new Dictionary<WindowName, WindowController>();
                // FindObjectsOfType returns only active objects, so only windows active at the
                // first read are registered. If two controllers share a name, the one found later
                // wins. None entries are skipped.
                foreach (var window in FindObjectsOfType<WindowController>())
                {
                    if (window.Name != WindowName.None)
                        windows[window.Name] = window;
                }
            }
            return windows;
        }
    }

    public static WindowController CurrentWindow
    {
        get
        {
            var queue = Instance.WindowsQueue;
            return queue.Count > 0 ? queue[queue.Count - 1] : null;
        }
    }

    public WindowName CurrentWindowName
    {
        get { return WindowsQueue.Count > 0 ? CurrentWindow.Name : WindowName.None; }
    }

    private void Awake()
    {
        Instance = this;
    }

    public static void ShowWindow(WindowName name, params object[] parameters)
    {
        WindowController window;
        if (!Instance.Windows.TryGetValue(name, out window))
        {
            Debug.LogError("Window " + name + " is not found");
            return;
        }

        // Reopening a shown window closes it first and moves it to the top. That close publishes
        // its own closed and focus events. If it was the only window, the close also runs any
        // queued actions.
        if (IsShowing(name))
            Instance.CloseWindow(name);

        window.InitialParameters = parameters;
        Instance.WindowsQueue.Add(window);
        window.Invoke();

        // Global gets only the generic opened and focused events, not a per-name one.
        if (name != WindowName.Global)
            Events.WindowOpened(name).Publish();
        Events.WindowOpenedAny.Publish(name);
        Events.WindowFocused.Publish(name);
    }

    public static bool IsShowing(WindowName name)
    {
        return Instance.WindowsQueue.Exists(x => x.Name == name);
    }

    public static T GetWindow<T>() where T : WindowController
    {
        foreach (var window in Instance.Windows.Values)
        {
            var result = window as T;
            if (result != null) return result;
        }
        return null;
    }

    public static T GetWindowView<T>() where T : WindowView
    {
        foreach (var window in Instance.Windows.Values)
        {
            var result = window.View as T;
            if (result != null) return result;
        }
        return null;
    }

    public void CloseCurrentWindow()
    {
        if (WindowsQueue.Count > 0)
            closeWindow(CurrentWindow);
    }

    public void CloseWindow(WindowName name)
    {
        // FindLast takes the topmost entry with that name. A name that is not open is ignored.
        var window = WindowsQueue.FindLast(x => x.Name == name);
        if (window != null)
            closeWindow(window);
    }

    public void CloseWindows(int count = int.MaxValue)
    {
        // Closes from the top down. With three windows open, CloseWindows(2) leaves the bottom
        // one; the default closes all.
        for (int i = 0; i < count && WindowsQueue.Count > 0; i++)
            CloseCurrentWindow();
    }

    private void closeWindow(WindowController window)
    {
        WindowsQueue.Remove(window);
        window.Close();

        if (window.Name != WindowName.Global)
            Events.WindowClosed(window.Name).Publish();
        Events.WindowClosedAny.Publish(window.Name);
        // Focus moves to the new top, or to None when the stack is empty.
        Events.WindowFocused.Publish(CurrentWindowName);

        if (WindowsQueue.Count == 0)
            runUIActions();
    }

    public GameObject GetCloseBtn()
    {
        var popup = CurrentWindow != null ? CurrentWindow.View as PopupView : null;
        return popup != null ? popup.CrossButtonGO : null;
    }

    public void AddUIAction(Action action)
    {
        uiActions.Add(action);
        if (WindowsQueue.Count == 0)
            runUIActions();
    }

    private void runUIActions()
    {
        // Copying and clearing first means each queued action runs once. Actions added during the
        // run are kept for the next run or run at once by the usual rule.
        var actions = uiActions.ToArray();
        uiActions.Clear();
        foreach (var action in actions)
            action();
    }

    public void OnProcessingFocus(bool value)
    {
        // When focus returns, republishes focus for the top window, if any window is open.
        if (value && WindowsQueue.Count > 0)
            Events.WindowFocused.Publish(CurrentWindowName);
    }

    public void DisplayForInitialization(bool value)
    {
        foreach (var window in Windows.Values)
        {
            // Turning on activates every window view. Turning off hides only views whose windows
            // are not open, so open windows stay visible.
            if (value || !WindowsQueue.Contains(window))
                window.View.gameObject.SetActive(value);
        }
    }

    public void InitializeObjectItems()
    {
        foreach (var objectItem in FindObjectsOfType<ObjectItemController>())
            objectItem.Initialize();
    }

    public void DisplayBin()
    {
        foreach (var objectItem in FindObjectsOfType<ObjectItemController>())
            objectItem.OnThisTypeObjectSelected();
    }
}
