/*
 * Drives the cloud layer. It shows or hides the clouds from the saved preference and from the
 * toggle event, scrolls the texture every frame, and sizes the cloud plane and its tiling to the
 * grid.
 */
using UnityEngine;

public class CloudController : MonoBehaviour
{
    public static CloudController Instance ;

    private Renderer cloudRenderer;
    public GameObject CloudsGO;
    public float scrollSpeed;
    private Vector2 offset;
    
    private const float TextureScaleFactor = 0.054f;
    const int CloudBorderOffset= 25;
    private const float cloudHeight = 3.75f;

    private PlayerPreferences prefs
    {
        get
        {
            return ProgressController.PlayerData.Prefs;
        }
    }

    void Awake()
    {    
        // Instance is set here so other code can reach the controller before Start runs.
        Instance = this;
        Events.CloudsToggleSwithed.Subscribe(onCloudsToggleSwithed);
        cloudRenderer = CloudsGO.GetComponent<Renderer>();
    }

    private void onCloudsToggleSwithed(object[] p)
    {
        var isEnabled = (bool)p[0];
        displayClouds(isEnabled);
    }

    void Start()
    {
        displayClouds(prefs.CloudsEnabled);
    }

    private void displayClouds(bool value)
    {
        CloudsGO.SetActive(value);
    }

    void Update()
    {
        // The offset is computed from the total elapsed time rather than added up per frame, so
        // the scroll position depends only on Time.time.
        var scroll = Time.time * scrollSpeed;
        cloudRenderer.material.SetTextureOffset("_MainTex", new Vector2(0, scroll));
    }

    public void SetModelAndMaterialScale(int gridX, int gridZ)
    {
        // The plane is 25 units larger than the grid on each axis, so it covers the edges.
        CloudsGO.transform.localScale = new Vector3(gridX + CloudBorderOffset, 1, gridZ + CloudBorderOffset);
        // Uses integer division, so a 15-wide grid is centred at 7.
        CloudsGO.transform.position = new Vector3(gridX / 2, cloudHeight, gridZ / 2);
        // Tiling grows with the plane size; a 40-wide grid gives 65 * 0.054 = 3.51 repeats.
        cloudRenderer.material.SetTextureScale("_MainTex", new Vector2(TextureScaleFactor * (gridX + CloudBorderOffset), TextureScaleFactor * (gridZ + CloudBorderOffset)));
    }
}
