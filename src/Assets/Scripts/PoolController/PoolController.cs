/*
 * Owns one ObjectPool per Resources prefab path and hands out instances by path. Awake sets the
 * singleton and the table, and Start finds the scene root for pooled objects. Initialize then
 * joins the UI prefab list with the current country's list, read from an XML TextAsset, and builds
 * a pool for each entry. GenerateAllLists works on project folders on disk. It scans them for
 * .prefab files and writes one comma-separated XML list per country into Resources/PrefabsList. It
 * also rebuilds the UI list.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml;

public class PoolController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start and used as parent by every pool, so pools can only be built after Start
    /// has run.
    /// </summary>
    public static GameObject RootGO;
    public List<string> CurrentPrefabList;
    public List<string> UiPrefabList;
    public Dictionary<string, ObjectPool> PoolTable;
    public int MinPoolSize;

    public static PoolController Instance;

    /// <summary>
    /// Scratch list reset by each GetPrefabList call and extended by AddSubDirs.
    /// </summary>
    private List<DirectoryInfo> subDirs;

    private void Awake()
    {
        Instance = this;
        PoolTable = new Dictionary<string, ObjectPool>();
    }

    void Start()
    {
        RootGO = GameObject.Find("ObjectPools");   
    }

    #region CreatorPools
    public void DestroyPools() 
    {
        ClearPools();
    }

    public void Initialize()
    {
        CurrentPrefabList = GetCurrentPrefabList();
        PoolTable.Clear();
        CreatePools();
    }

 
    public List<string> GetCurrentPrefabList()
    {
        List<string> result = new List<string>(UiPrefabList);
        // A country without a PrefabsList asset contributes nothing, leaving only the UI prefabs.
        List<string> countryPrefabs = GetCountryPrefabsFromXML(World.CurrentCountry);

        result.AddRange(countryPrefabs);

        return result;
    }
#endregion

#region XMLPrefabList
    /// <summary>
    /// Paths are relative to the process working directory, so this only works where the project's
    /// Assets folder is reachable on disk.
    /// </summary>
    public void GenerateAllLists()
    {
        // удаляем старые ресурсы, создаем новую папку Prefab List.
        Directory.Delete(@"Assets/[2]Content/Resources/PrefabsList/", true);
        Directory.CreateDirectory(@"Assets/[2]Content/Resources/PrefabsList/");

        // создаем списки для каждой из стран, записываем в локальную xml базу
        foreach (Country country in World.Instance.Countries)
        {
           WriteCountryPrefabsInXML(country);
        }

        //создаем список для ui приложения
        UiPrefabList = GetPrefabList(@"Assets/[2]Content/Resources/Prefabs/Objects/UiObjects/");
    }

    void WriteCountryPrefabsInXML(Country country)
    {
        List<string> cityPrefabs = GetPrefabList(@"Assets/[2]Content/Resources/Prefabs/Objects/" + country.Name + "/");
        string list = string.Empty;

        foreach (string element in cityPrefabs)
        {
            list += element;
            list += ",";
        }
        // Removes the separator after the last entry: "a,b," becomes "a,b".
        list = list.TrimEnd(',');

        XmlDocument xmlDoc = new XmlDocument();
        XmlNode rootNode = xmlDoc.CreateElement("CitiesPrefabs");
        xmlDoc.AppendChild(rootNode);

        XmlNode childNode = xmlDoc.CreateElement("prefabs");
        childNode.InnerText = list;
        rootNode.AppendChild(childNode);

        string path = @"Assets/[2]Content/Resources/PrefabsList/" + country.Name + ".xml";

        xmlDoc.Save(path);
    }

    List<string> GetCountryPrefabsFromXML(Country country) 
    {
        // The first Load is used only as an existence test through Unity Object's bool conversion.
        if (Resources.Load("PrefabsList/" + country.Name, typeof(TextAsset)))
        {
            TextAsset myFile = Resources.Load("PrefabsList/" + country.Name, typeof(TextAsset)) as TextAsset;
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops the document from resolving external resources.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(myFile.text);
            return parseString(xmlDoc.SelectSingleNode("//prefabs").InnerText);
        }

        return new List<string>();
    }

    /// <summary>
    /// An empty string yields a list with one empty entry, because Split always returns at least
    /// one element.
    /// </summary>
    List<string> parseString(string input) 
    {
        return new List<string>(input.Split(','));
    }
#endregion

    List<string> GetPrefabList(string ObjectsDirPath)
    {
        // Its full path is stripped from each file so results are Resources-relative paths
        // loadable with Resources.Load.
        DirectoryInfo resourceDir = new DirectoryInfo(@"Assets/[2]Content/Resources/");
        DirectoryInfo objectsDir = new DirectoryInfo(ObjectsDirPath);

        subDirs = new List<DirectoryInfo>();
        // The root and its direct children are added here, and AddSubDirs adds every deeper level,
        // so each directory appears once.
        subDirs.Add(objectsDir);
        subDirs.AddRange(objectsDir.GetDirectories());
        AddSubDirs(objectsDir);

        FileInfo[] files;
        List<string> result = new List<string>();

        foreach (DirectoryInfo dir in subDirs)
        {
            files = dir.GetFiles("*.prefab");
            foreach (FileInfo file in files)
            {
                string filePath = file.FullName;
                // Example: ".../Assets/[2]Content/Resources/Prefabs/Objects/X/Road_Hor.prefab"
                // becomes "Prefabs/Objects/X/Road_Hor", with backslashes turned into forward
                // slashes.
                filePath = filePath.Remove(filePath.Length - ".prefab".Length);
                filePath = filePath.Remove(0, resourceDir.FullName.Length);
                filePath = filePath.Replace(@"\", "/");
                result.Add(filePath);
            }
        }

        return result;
    }

    void AddSubDirs(DirectoryInfo dir) 
    {
        List<DirectoryInfo> dirContent = new List<DirectoryInfo>();
        dirContent.AddRange(dir.GetDirectories());

        foreach (DirectoryInfo subDir in dirContent)
        {
            if (subDir.GetDirectories() != null)
            {
                subDirs.AddRange(subDir.GetDirectories());
                AddSubDirs(subDir);
            }
        }
    }


    /// <summary>
    /// A pool whose constructor throws is logged and stored as null. A repeated path makes Add
    /// throw, which is swallowed, so the first pool stays.
    /// </summary>
    void CreatePools() 
    {
        PoolTable.Clear();

        foreach (string prefabPath in CurrentPrefabList)
        {
            ObjectPool newObjectPool = null;

            try
            {
                newObjectPool = new ObjectPool(prefabPath);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }

            try
            {
                PoolTable.Add(prefabPath, newObjectPool);
            }
            catch { }
        }
    }

    /// <summary>
    /// Destroys all instances still in each pool's stack plus its sample, skips null entries, then
    /// empties the table.
    /// </summary>
    void ClearPools() 
    {
        foreach (string prefabPath in CurrentPrefabList)
        {
            if (PoolTable[prefabPath] != null)
                PoolTable[prefabPath].clearThisPool();
        }

        PoolTable.Clear();
    }

    /// <summary>
    /// A missing key is logged before the indexer throws KeyNotFoundException; a path whose pool
    /// failed to build maps to null.
    /// </summary>
    public GameObject GetObject(string prefabPath) 
    {
        if (!PoolTable.ContainsKey(prefabPath))
        {
            Debug.Log("PoolTable does not contain this PrefabPath as a Key: " + prefabPath);
        }

        return PoolTable[prefabPath].GetObject();
    }
}
