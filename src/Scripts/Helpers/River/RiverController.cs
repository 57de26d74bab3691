/*
 * Scrolls a river's detail texture along V at a constant speed.
 */
using UnityEngine;

public class RiverController : MonoBehaviour
{
    private Material riverMaterial;
    [SerializeField]
    private float flowSpeed;
    private Vector2 vectorUp;

    private void Awake()
    {
        vectorUp = Vector2.up;
        
        riverMaterial = GetComponent<Renderer>().material;
    }

    private void Update()
    {
        // The offset grows with time: a flowSpeed of 0.2 gives (0, 2) after ten seconds.
        riverMaterial.SetTextureOffset("_Detail", vectorUp * Time.time * flowSpeed);
    }
}
