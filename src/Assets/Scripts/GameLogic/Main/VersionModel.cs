/*
 * Serialized list of step renames, each with the app version that brought NewName in place of
 * OldName.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VersionModel : MonoBehaviour
{
    public List<StepRename> StepRenames;

    [Serializable]
    public class StepRename
    {
        public string Version;
        public string OldName;
        public string NewName;
    }
}
