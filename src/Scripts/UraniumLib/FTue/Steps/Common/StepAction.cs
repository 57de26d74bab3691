using UnityEngine;

/// <summary>
/// Степ экшн это модуль действия, который в начале и конце туториалСтепа может выполнять заданные действия.
/// Например показывать лэйаут или блокировать окно или еще что то гениальное!
/// </summary>
public abstract class StepAction : MonoBehaviour
{
    public enum ActionTypes
    {
        DoAtStart,
        UndoAtEnd,
        Both
    }

    public ActionTypes ActionType;

    public abstract void OnStepStart();
    public abstract void OnStepEnd();

    public void onStartBase()
    {
        // DoAtStart and Both run the start action, and UndoAtEnd skips it.
        if (ActionType != ActionTypes.UndoAtEnd)
        {
            OnStepStart();
        }
    }

    public void onEndBase()
    {
        // UndoAtEnd and Both run the end action, and DoAtStart skips it.
        if (ActionType != ActionTypes.DoAtStart)
        {
            OnStepEnd();
        }
    }
}
