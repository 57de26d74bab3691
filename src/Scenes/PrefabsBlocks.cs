/*
 * Registers procedurally built block tiles and citizens for every country in the world data,
 * pairing each path with a lambda that builds the object. RegisterBlocks and RegisterCharacters
 * each walk Countries(), which reloads the world JSON on every call.
 */
using UnityEngine;

public static partial class Prefabs
{
    /// <summary>
    /// BlockTile stores its empty clip under this name, so the clip can be looked up by it.
    /// </summary>
    public const string BlockAnimation = "Take 001";
    public const int CitizensCount = 4;

    /// <summary>
    /// Each house tag gets all the wall tiles and the market folder gets only MarketBlocks, so each
    /// country registers 7 × 8 + 2 = 58 block tiles.
    /// </summary>
    static readonly string[] HouseTags = { "Hovel", "Wooden", "Stone", "Castle", "Bakery", "Bark", "Smithy" };
    static readonly string[] Walls =
    {
        "Wall_Singleton", "Wall_OneSided_Corner", "Wall_OneSided_Straight", "Wall_OneSided_Straight_Narrow",
        "Wall_BothSided_Straight", "Wall_BothSided_Straight_Narrow", "Wall_BothSided_TShape", "Wall_BothSided_End"
    };
    static readonly string[] MarketBlocks = { "Block_Def", "Block_Corner" };

    static void RegisterBlocks()
    {
        foreach (var country in Countries())
        {
            foreach (var tag in HouseTags)
                RegisterBlockTiles(BlockFolder(country.Name, tag), Walls);
            RegisterBlockTiles(BlockFolder(country.Name, "Market"), MarketBlocks);
        }
    }

    static void RegisterCharacters()
    {
        foreach (var country in Countries())
            for (int i = 1; i <= CitizensCount; i++)
            {
                // name is declared inside the loop body, so each lambda captures its own string.
                // Capturing i instead would give every lambda the value after the loop ends, which
                // is 5.
                var name = "Citizen" + i;
                Engine.RegisterPrefab("Prefabs/Objects/" + country.Name + "/Characters/" + name, () => Citizen(name));
            }
    }

    public static string BlockFolder(string country, string tag)
    {
        // For example, country Foo and tag Hovel give Prefabs/Objects/Foo/Block/Hovel_Material/,
        // to which the tile name is appended.
        return "Prefabs/Objects/" + country + "/Block/" + tag + "_Material/";
    }

    static void RegisterBlockTiles(string folder, string[] names)
    {
        foreach (var name in names)
        {
            // Copying the name into tile keeps each lambda bound to its own name.
            var tile = name;
            Engine.RegisterPrefab(folder + tile, () => BlockTile(tile));
        }
    }

    static GameObject BlockTile(string name)
    {
        // The root carries Block_Anim_Script and an empty DashboardRoot. The Model child is tagged
        // as a block, gets a collider and holds the named clip.
        var go = new GameObject(name, typeof(Block_Anim_Script));
        Child(go, "DashboardRoot");
        var model = MeshChild(go, "Model", Vector3.zero);
        model.tag = Settings.T_Block;
        model.AddComponent<BoxCollider>();
        var animation = model.AddComponent<Animation>();
        animation.clip = new AnimationClip { name = BlockAnimation };
        animation.AddClip(animation.clip, BlockAnimation);
        return go;
    }

    static GameObject Citizen(string name)
    {
        var go = new GameObject(name, typeof(ManAI));
        // Citizens sit on the Ignore Raycast layer, which default physics raycasts skip.
        go.layer = LayerMask.NameToLayer("Ignore Raycast");
        MeshChild(go, "Model", Vector3.zero).AddComponent<Animator>();
        return go;
    }
}
