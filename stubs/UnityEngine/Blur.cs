// Stand-in for the Standard Assets Blur image effect (UnityStandardAssets.ImageEffects): a component that renders nothing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
    }
}
