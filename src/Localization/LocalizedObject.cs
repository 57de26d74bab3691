using System;

[Serializable]
public class LocalizedObject
{
    public string Key;
    public string Value;
}
