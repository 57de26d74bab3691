using System;

[Serializable]
public class LocalizationContainer
{
    public LocalizedObject[] Objects;
}
