using System;
using UnityEngine;

[Serializable]
public class LanguageData
{
    public SystemLanguage Name;
    public Sprite FlagSprite;
}
