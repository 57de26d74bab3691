/*
 * Maps old tutorial step names to new ones for saves made by older app versions. Resolve rebuilds
 * the map from every rename whose version is newer than the saved one. ResolveTutorialStep then
 * returns the new name, or returns the input unchanged.
 */
using System;
using System.Collections.Generic;
using Singleton;

public class VersionResolver : Singleton<VersionResolver>
{
    [Bind]
    private VersionModel _model;

    private readonly Dictionary<string, string> stepNames = new Dictionary<string, string>();

    public void Resolve(string appVersion)
    {
        stepNames.Clear();
        foreach (var rename in _model.StepRenames)
        {
            if (isOlder(appVersion, rename.Version))
            {
                stepNames[rename.OldName] = rename.NewName;
            }
        }
    }

    public string ResolveTutorialStep(string stepName)
    {
        string result;
        return stepName != null && stepNames.TryGetValue(stepName, out result) ? result : stepName;
    }

    private static bool isOlder(string version, string than)
    {
        Version saved, changed;
        if (!Version.TryParse(than, out changed))
        {
            // A rename with an unreadable version never applies.
            return false;
        }
        // An unreadable saved version counts as older, so every readable rename applies. Version
        // compares by number, so '1.2' is older than '1.10'.
        return !Version.TryParse(version, out saved) || saved < changed;
    }
}
