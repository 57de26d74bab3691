/*
 * Spawns and removes a city's ground and environment prefabs from Resources, and restyles an area
 * for its locked or unlocked state. The area objects inside the spawned ground prefab are tagged,
 * layered and registered with EnvironmentController. SetAreaActive then swaps shared materials on
 * the area's ground and assets, and shows the entrance wall only while the area is locked.
 */
using UnityEngine;

public class EnvironmentView : MonoBehaviour
{
    [SerializeField] GameObject AssetsRoot;
    GameObject environmentPrefab;
    GameObject groundPrefab;
    [SerializeField]
    Material unlockedGroundMaterial;
    [SerializeField]
    Material lockedGroundMaterial;
    [SerializeField]
    Material unlockedAssetsMaterial;
    [SerializeField]
    Material lockedAssetsMaterial;
    [SerializeField]
    Material unlockedDecalsMaterial;
    [SerializeField]
    Material lockedDecalsMaterial;
    [SerializeField]
    GameObject inputAggregatorGO;


    private GameObject groundRoot {
        get
        {
            return transform.Find("Ground").gameObject;
        }
    }

    void Awake(){
        displayGroundCollider();

    }    

    void displayGroundCollider() {
        inputAggregatorGO.SetActive(true);
    }

    public void ShowGround(City city)
	{
        // The prefab path is built from the city's name, and the ground is placed 0.4 units up
        // under the Ground child.
        groundPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/EnvironmentPrefabs/GroundAreas/" + city.Name + "Ground", typeof(GameObject)),
        new Vector3(0, 0.4f, 0), Quaternion.identity, groundRoot.transform);
        foreach (Transform ground in groundPrefab.transform)
        {
            GameObject groundParentGO = ground.gameObject;
            // Each area object's first child gets the Ground tag and layer. The area object itself
            // is what gets registered, so it must carry the MeshRenderer and have a collider among
            // its children.
            GameObject groundGO = groundParentGO.transform.GetChild(0).gameObject;

            groundGO.tag = "Ground";
            groundGO.layer = LayerMask.NameToLayer("Ground");

            // The initial area is tagged but not registered with any area.
            if (groundParentGO.name == "Ground_InitialArea") continue;


            EnvironmentController.Instance.AddGroundToArea(groundParentGO);

            
        }

	}

    public void SetAreaActive(AreaModel areaModel,bool value) {


        Material assetsMaterial;
        Material groundMaterial;
        Material decalsMaterial;

        if (value){

            assetsMaterial =  unlockedAssetsMaterial;
            groundMaterial = unlockedGroundMaterial;
            decalsMaterial = unlockedDecalsMaterial;
        }else{
            assetsMaterial = lockedAssetsMaterial;
            groundMaterial = lockedGroundMaterial;
            decalsMaterial = lockedDecalsMaterial;

        }

        areaModel.EntranceWall.SetActive(!value);

        // Setting sharedMaterial swaps the material asset itself without creating per-renderer
        // copies.
        areaModel.GroundGO.GetComponent<MeshRenderer>().sharedMaterial = groundMaterial;


        foreach (EnvironmentAsset asset in areaModel.EnvironmentAssets) {
            Material assetMaterial = asset.gameObject.GetComponent<MeshRenderer>().sharedMaterial;

            // Assets currently on either asset material get the asset material, and anything else
            // is treated as a decal; a locked decal, for example, becomes the unlocked decal
            // material when the area opens.
            if(assetMaterial == unlockedAssetsMaterial || assetMaterial == lockedAssetsMaterial)
            {
                asset.gameObject.GetComponent<MeshRenderer>().sharedMaterial = assetsMaterial;
            }
            else
            {
                asset.gameObject.GetComponent<MeshRenderer>().sharedMaterial = decalsMaterial;
            }
        }


    }

    public void ShowEnvironmentAssets(City city) {
        environmentPrefab = (GameObject)Instantiate(Resources.Load("Prefabs/EnvironmentPrefabs/" + city.Name + "Environment", typeof(GameObject)),
        new Vector3(0, 0, 0), Quaternion.identity, AssetsRoot.transform);
        environmentPrefab.name = "LevelEnvironment";

    }

    public void ClearGround()
	{
        GameObject.Destroy(groundPrefab);
    }

    public void ClearEnvironmentAssets()
	{
        // DestroyImmediate removes the environment at once, whereas the ground's Destroy waits
        // until the end of the frame.
        GameObject.DestroyImmediate(environmentPrefab);
    }
}
