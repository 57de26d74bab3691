/*
 * Passes any object's ToString text to the DebugConsoleController from SP.
 */
using UnityEngine;

public static class Deb
{
    public static void Log(object obj)
    {
        SP.Get<DebugConsoleController>().Log(obj.ToString());
    }
}
