/*
 * Scene installer that adds nothing to the InstallerScene base behavior.
 */
using UnityEngine;

public class InstallerPreloader : InstallerScene
{
}
