using UnityEngine;

/// <summary>
/// Empty component that CoroutineUtils adds to its host object to run coroutines on.
/// </summary>
public class CoroutineUtilsHost : MonoBehaviour
{
}
