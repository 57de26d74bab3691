/*
 * Description of a scheduled notification (ID, text, delay, type and an entry ID) that converts to
 * and from JSON with JsonUtility.
 */
using System;
using UnityEngine;

public class NotifData
{
    public const int EnterIDEmpty = -1;
    public string GUID;
    public int ID;
    public string Body;
    /// <summary>
    /// JsonUtility serializes fields, not properties, so Delay is stored here as ticks and rebuilt
    /// by the property.
    /// </summary>
    [SerializeField] private long delayTicks;
    public TimeSpan Delay { get { return new TimeSpan(delayTicks); } set { delayTicks = value.Ticks; } }
    public NotifType Type;
    public int EnterID;

    public NotifData(int id, string body, TimeSpan delay, NotifType type, int enterID = EnterIDEmpty)
    {
        ID = id;
        Body = body;
        Delay = delay;
        Type = type;
        EnterID = enterID;
        // Each notification built by this constructor gets a new GUID; the parameterless Empty one
        // has none.
        GUID = Guid.NewGuid().ToString();
    }

    public NotifData()
    {
        Type = NotifType.Empty;
    }

    public static NotifData Empty
    {
        get { return new NotifData(); }
    }

    public string ToJson()
    {
        return JsonUtility.ToJson(this);
    }

    public static NotifData FromJson(string json)
    {
        return JsonUtility.FromJson<NotifData>(json);
    }
}
