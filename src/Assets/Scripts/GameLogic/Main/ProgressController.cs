/*
 * Saves and loads game progress. Player data and each city's data are turned into JSON, encrypted
 * and written as text files under rootPath. Start builds the world: it loads every city file,
 * picks the start city, opens it and runs the tutorial. Progress is then saved on a fixed interval
 * in Update, on pause and on quit, and player data is reloaded when the app resumes. ChangeCity
 * saves first, clears the scene's buildings and then opens the new city. The static PlayerData
 * property loads or creates data lazily.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;


public partial class ProgressController : Singleton<ProgressController>
{
    #region Rooms
    private SettingsData settings;
    
    [Bind]
    VersionResolver _versionResolver;

    [Bind]
    TutorialController _tutorialController;
    
    [Bind]
    WorldController _worldContoller;

    [Bind]
    PushNotificationsController _pushNotificationsController;

    #endregion

    #region Service fields

    private bool mayLoadAtAppFocus;
    

    private string cityDataPath;
    private bool hasCountryChanged;

    private float currentTime;
    private float saveDeltaTime;

    private PlayerData playerData;
    /// <summary>
    /// The editor uses a project folder and mobile uses persistentDataPath. Other platforms get
    /// null, so file paths reduce to bare file names.
    /// </summary>
    private static string rootPath
    {
        get
        {
            if (Application.isEditor)
            {
                return "Assets/[2]Content/Data/Saves/";
            }
            if (Application.isMobilePlatform)
            {
                return Application.persistentDataPath + "/";
            }
            return null;
        }
    }

    private string playerDataPath
    {
        get
        {
            return rootPath + "PlayerData.txt";
        }
    }

    /// <summary>
    /// Order of checks: saving disabled, then cached instance, then file on disk, then fresh
    /// defaults. With saving disabled, each call builds a new object, so nothing written to it is
    /// kept between calls.
    /// </summary>
    public static PlayerData PlayerData
    {
        get
        {
            if (!Settings.Data.CanSaveProgress)
            {
                return GetInitialPlayerData();
            }

            if (Instance.playerData != null)
            {
                return Instance.playerData;
            }

            if (File.Exists(Instance.playerDataPath))
            {
                Instance.playerData = Instance.loadPlayerData();
                return Instance.playerData;
            }

            Instance.playerData = GetInitialPlayerData();
            return Instance.playerData;
        }
    }
    #endregion

    #region Public API

    /// <summary>
    /// Deletes every file in the save folder, both the player file and all city files.
    /// </summary>
    public static void ClearData()
    {
        var files = Directory.GetFiles(rootPath);
        foreach (var file in files)
        {
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }
    }

    #endregion

    #region MonoBehaviour callbacks

    private void Awake()
    {
        hasCountryChanged = true;
        // Starts true so that the first resume after launch reloads player data.
        mayLoadAtAppFocus = true;
        settings = Settings.Data;
        // Interval in seconds between the automatic saves made in Update.
        saveDeltaTime = settings.SaveDataTime;
    }

    private void Start()
    {
        Specialization.Initialize();
        Launch();
    }

    private void Update()
    {
        currentTime += Time.deltaTime;
        if (currentTime >= saveDeltaTime)
        {
            currentTime = 0f;
            SaveProgress();
        }
    }

    #endregion

    #region Initializing

    /// <summary>
    /// The steps run in a fixed order. The version resolver sees the stored AppVersion first. Every
    /// city file is loaded before the world controller is initialized. World.CurrentCity must be
    /// set before OpenCurrentCity, which reads it.
    /// </summary>
    private void Launch()
    {
        StateController.CurrentState = State.init;
        _versionResolver.Resolve(PlayerData.AppVersion);
        UiController.Instance.DisplayForInitialization(true);

        // Analytics starts only when GDPR consent was given.
        if (NORBENIA.GDPR.Settings.Consent)
        {
            AnalyticsController.Initialize();
        }

        City startCity = GetStartCity();

        LoadWorldData();

        CreateWorld(World.Instance);
        World.CurrentCity = startCity;

        QualityInitializer.Initialize(PlayerData.Prefs);

        CleanupController.Instance.Initialize();

        World.Instance.GlobalBank.Initialize();

        GlobalMapController.Instance.Initialize();

        OpenCurrentCity();

        _tutorialController.Run();

        SP.Get<SubscriptionController>().Initialize();
        UiController.Instance.DisplayForInitialization(false);

        // Reports the block count summed over all cities, the global wallets and the units
        // revenue.
        Events.SessionStarted.Publish(
            getAllBlocksCount(),
            World.Instance.GlobalBank.Wallets,
            EconomyController.getUnitsRevenue()
        );
    }

    /// <summary>
    /// On a first run, or with saving off, the start city is the first city of the first country.
    /// After a push-notification entry it is the city with the push index. If neither applies, or
    /// the index matches no city, the last opened city is looked up by name.
    /// </summary>
    private City GetStartCity()
    {
        City result = null;

        if (IsFirstRun || !settings.CanSaveProgress)
        {
            result = World.Instance.Countries[0].Cities[0];
        }
        else if (_pushNotificationsController.EnteredViaPush)
        {
            result = City.GetByID(_pushNotificationsController.GetEnterIndex());
        }

        if (result == null)
        {
            result = City.GetByName(PlayerData.LastOpenedCityName);
        }

        return result;
    }

    private void CreateWorld(World world)
    {
        _worldContoller.Initialize(world);
    }

    public static bool IsFirstRun
    {
        get
        {
            // Stays true until savePlayerData first writes the player file.
            return !File.Exists(Instance.playerDataPath);
        }
    }
    /// <summary>
    /// Adds the saved block positions of every building in every city.
    /// </summary>
    int getAllBlocksCount()
    {
        int blocks = 0;

        foreach (var city in World.Instance.AllCities)
        {
            foreach (var building in city.Buildings)
            {
                blocks += building.BlockPositions.Count;
            }
        }
        return blocks;
    }


    /// <summary>
    /// Saving before Clear matters: SaveCityProgress reads the current city's buildings from the
    /// live BuildController lists, which Clear then deletes.
    /// </summary>
    public void ChangeCity(City city)
    {
        SaveProgress();
        Clear();

        World.CurrentCity = city;

        OpenCurrentCity();

        Events.CityChanged.Publish(city);
    }

    /// <summary>
    /// The state is init while houses, markets, environment, pools and market screen are torn down,
    /// and returns to idle afterwards.
    /// </summary>
    private void Clear()
    {

        StateController.CurrentState = State.init;
        ClearBuildings(BuildController.HouseBuildingList);
        ClearBuildings<MarketBuilding>(BuildController.MarketBuildingList);
        EnvironmentController.Instance.Display(false);
        PoolController.Instance.DestroyPools();
        MarketScreenController.Instance.Clear();
        Events.LevelCleared.Publish();
        StateController.CurrentState = State.idle;
    }

    /// <summary>
    /// The grid must be initialized before the clouds are scaled to GridX and GridZ.
    /// </summary>
    private void CreateEnvironment()
    {
        BuildController.Instance.Initialize(World.CurrentCity.GridSize);

        EnvironmentController.Instance.Display(true);

        CloudController.Instance.SetModelAndMaterialScale(BuildController.GridX, BuildController.GridZ);
    }

    #endregion

    #region Persistanse

    private void SaveProgress()
    {
        savePlayerData();
        SaveAllCitiesProgress();
    }

    /// <summary>
    /// save() first fills the session fields into playerData. The result is then turned into JSON,
    /// encrypted and written over the player file.
    /// </summary>
    private void savePlayerData()
    {
        if (!settings.CanSaveProgress)
        {
            return;
        }
        save(playerData);
        var playerJson = JsonUtility.ToJson(playerData);
        var encrypted = CryptographyService.Encrypt(playerJson);
        File.WriteAllText(playerDataPath, encrypted);
    }

    private void save(PlayerData data)
    {
        // Read before any field is written. With no player file yet, the install date becomes
        // today; otherwise the stored date is kept.
        var installDate = IsFirstRun ? TimeService.Today.Ticks : PlayerData.InstallDate;
        data.LastOpenedCityName = World.CurrentCity.Name;
        data.LastPlayDate = TimeService.Now.Ticks;
        data.AppVersion = Application.version;
        data.InstallDate = installDate;
        data.LearnedHints = HintModel.Instance.LearnedHints;
        data.Transfer = TransferController.Instance.GetCurrentTransfer();
        
        savePrefs(data.Prefs);
        saveTutorial(data.Tutorial);
    }

    private void savePrefs(PlayerPreferences prefs)
    {
    }

    private void saveTutorial(TutorialData tutorial)
    {
        // Stores both the step ID and the step object's name.
        tutorial.StepID = TutorialModel.Instance.CurrentStepModel.ID;
        tutorial.StepName = TutorialModel.Instance.CurrentStepModel.gameObject.name;
    }

    /// <summary>
    /// CachedGoals starts as an empty list so that AddCachedGoal can append to it.
    /// </summary>
    private static TutorialData GetInitialTutorial()
    {
        return new TutorialData()
        {
            StepID = 0,
            CachedGoals = new List<long>()
        };
    }

    /// <summary>
    /// Returns a new instance on every call, with the first city as the last opened city and today
    /// as the install date.
    /// </summary>
    private static PlayerData GetInitialPlayerData()
    {
        Debug.Log("Return Initial PlayerData");
        return new PlayerData()
        {
            LastOpenedCityName = World.Instance.Countries[0].Cities[0].Name,
            LastPlayDate = TimeService.Now.Ticks,
            Tutorial = GetInitialTutorial(),
            AppVersion = Application.version,
            InstallDate = TimeService.Today.Ticks,
            LearnedHints = new List<HintType>(),
            Prefs = GetInitialPrefs(),
            PlayerBonuses = new PlayerBonuses()
        };
    }

    /// <summary>
    /// Any read, decrypt or parse exception, or a null parse result, falls back to initial data.
    /// validate then fills sub-objects missing from the file, the session ID is updated, and
    /// PlayerDataLoaded is published.
    /// </summary>
    private PlayerData loadPlayerData()
    {
        PlayerData result;
        try
        {
            var encrypted = File.ReadAllText(playerDataPath);
            var json = CryptographyService.Decrypt(encrypted);
            result = JsonUtility.FromJson<PlayerData>(json) ?? GetInitialPlayerData();
        }
        catch (Exception e)
        {
            Debug.LogException(e);
            result = GetInitialPlayerData();
        }

        validate(result);

        UpdateSessionID(result);

        if (result != null)
        {
            Events.PlayerDataLoaded.Publish(result);
        }

        return result;
    }

    /// <summary>
    /// LastPlayDate is stamped on every save, so this measures the gap since the last save. With
    /// MinSessionLength 30 and a last save 45 minutes ago, SessionId goes up by one; at 20 minutes
    /// it stays.
    /// </summary>
    private static void UpdateSessionID(PlayerData data)
    {
        var dt = TimeSpan.FromTicks(TimeService.Now.Ticks - data.LastPlayDate);

        if (dt.TotalMinutes > Settings.Data.MinSessionLength)
        {
            data.SessionId++;
        }
    }

    /// <summary>
    /// Saves that lack these sub-objects get defaults, so later code can use them without null
    /// checks. Other fields keep whatever JsonUtility produced.
    /// </summary>
    private void validate(PlayerData data)
    {
        if (data == null)
        {
            return;
        }
        if (data.Tutorial == null)
        {
            data.Tutorial = GetInitialTutorial();
        }
        if (data.Prefs == null)
        {
            data.Prefs = GetInitialPrefs();
        }
        if (data.PlayerBonuses == null)
        {
            data.PlayerBonuses = new PlayerBonuses();
        }
        if (data.PurchasedIAPs == null)
        {
            data.PurchasedIAPs = new List<IAPnames>();
        }
    }

    /// <summary>
    /// Replaces the in-memory data with the file contents, so changes made after the last save are
    /// dropped.
    /// </summary>
    private void reloadPlayerData()
    {
        playerData = loadPlayerData();
    }

    /// <summary>
    /// Time since LastPlayDate, which save() stamps with the current time.
    /// </summary>
    public TimeSpan GetOfflineTime()
    {
        return TimeService.Now - new DateTime(PlayerData.LastPlayDate);
    }

    public int DaysSinceInstall
    {
        get
        {
            var today = TimeService.Today;
            var installDate = new DateTime(PlayerData.InstallDate);
            // Whole days only. An install at midnight three days ago gives 3.
            return (today - installDate).Days;
        }
    }

    /// <summary>
    /// Only the current city has its Buildings list rebuilt from the live scene, markets first and
    /// then houses. Other cities write the Buildings they loaded. Each city goes to its own file
    /// named after the city plus "Data.txt".
    /// </summary>
    public void SaveCityProgress(City city)
    {
        if (!settings.CanSaveProgress)
        {
            return;
        }

        if (city == World.CurrentCity)
        {
            city.Buildings = new List<BuildingData>();
            FillPositions(BuildController.MarketBuildingList, ref city.Buildings);
            FillPositions(BuildController.HouseBuildingList, ref city.Buildings);
            EconomyController.Instance.UpdateRevenue();
        }
        saveTimers(city);

        cityDataPath = rootPath + city.Name + "Data.txt";
        string json = JsonUtility.ToJson(city);
        File.WriteAllText(cityDataPath, CryptographyService.Encrypt(json));
    }

    /// <summary>
    /// Locked cities are not written.
    /// </summary>
    private void SaveAllCitiesProgress()
    {
        for (int i = 0; i < World.Instance.AllCities.Count; i++)
        {
            if (World.Instance.AllCities[i].IsUnlocked)
                SaveCityProgress(World.Instance.AllCities[i]);
        }
    }

    /// <summary>
    /// Pools are initialized before the environment. The environment sets up the grid before
    /// buildings are placed, and the camera is positioned after them.
    /// </summary>
    public void OpenCurrentCity()
    {
        StateController.CurrentState = State.init;
        PoolController.Instance.Initialize();

        CreateEnvironment();

        IngameController.Instance.Initialize();

        UiController.Instance.InitializeObjectItems();

        MarketScreenController.Instance.Initialize();

        PlaceBuidings();

        CameraController.Instance.PlaceCameraInInitialPos(World.CurrentCity.InitialCameraPosition);

        EconomyController.Instance.InvokeDailyDouble();

        Events.LevelLoaded.Publish();

        StateController.CurrentState = State.idle;
    }


    /// <summary>
    /// An existing file with saving on is decrypted into the existing City object field by field. A
    /// missing file, an empty file or a parse exception gives the default city setup instead.
    /// </summary>
    private void loadCityData(City city)
    {
        string filePath = rootPath + city.Name + "Data.txt";

        if (File.Exists(filePath) && settings.CanSaveProgress)
        {
            try
            {
                string encrypted = File.ReadAllText(filePath);
                if (encrypted != string.Empty)
                {
                    string json = CryptographyService.Decrypt(encrypted);
                    JsonUtility.FromJsonOverwrite(json, city);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogFormat("Exception while parsing {0} data file: {1} {2}", city.Name, Environment.NewLine, e.Message);
            }
        }
        initializeCity(city);
    }

    /// <summary>
    /// Fills the market with the city's specialization items and starts the daily-double clock now.
    /// </summary>
    private static void initializeCity(City city)
    {
        city.Market.FillSpecItems(city.Specializations);
        city.Bank.LastDailyDoubleDate = TimeService.Now.Ticks;
    }

    void LoadWorldData()
    {
        foreach (var item in World.Instance.AllCities)
        {
            loadCityData(item);
        }
    }

    void PlaceBuidings()
    {
        PlaceBuildings(World.CurrentCity);
    }

    /// <summary>
    /// Each building becomes one BuildingData holding its currency, the type of its first cell and
    /// the position of every cell. An empty list adds nothing.
    /// </summary>
    private void FillPositions<T>(List<T> buildingList, ref List<BuildingData> buildings) where T : Building
    {
        if(buildings == null)
        {
            buildings = new List<BuildingData>();
        }
        if (buildingList.Count != 0)
        {
            foreach (T building in buildingList)
            {
                var bData = new BuildingData(building.Currency, building.Cells[0].Type);

                foreach (Block block in building.Cells)
                {
                    bData.BlockPositions.Add(block.Pos);
                }

                buildings.Add(bData);
            }
        }
    }

    /// <summary>
    /// Walks buildings and cells from the end, so indices not yet visited stay valid if a Delete
    /// shrinks these lists. An exception on one cell is logged, and the loop goes on to the rest.
    /// </summary>
    private void ClearBuildings<T>(List<T> buildingList) where T : Building
    {
        if (buildingList.Count != 0)
        {
            for (int i = buildingList.Count - 1; i >= 0; i--)
            {
                for (int j = buildingList[i].Cells.Count - 1; j >= 0; j--)
                {
                    try
                    {
                        buildingList[i].Cells[j].Delete();
                    }
                    catch
                    {
                        Debug.LogErrorFormat(
                            "OutOfRange with building {0} and block {1}, blocks count is {2}",
                            i,
                            j,
                            buildingList[i].Cells.Count
                        );
                    }
                }
            }
        }
    }

    /// <summary>
    /// Positions are rounded to grid ints, and those outside the grid are skipped. Because j counts
    /// down, j == 0 is the last block of each building. Its currency, a random starting collect
    /// time in [0, MinResourceCollectTime) and specialization are applied after all other blocks
    /// exist. If that block lies outside the grid, these are not applied.
    /// </summary>
    private void PlaceBuildings(City city)
    {
        for (int i = city.Buildings.Count - 1; i >= 0; i--)
        {
            for (int j = city.Buildings[i].BlockPositions.Count - 1; j >= 0; j--)
            {
                if (!BuildController.isInsideGrid(Vector3Int.RoundToInt(city.Buildings[i].BlockPositions[j])))
                    continue;

                Cell cell = BuildController.Instance.CreateCell(city.Buildings[i].Type, Vector3Int.RoundToInt(city.Buildings[i].BlockPositions[j]));
                Block block = cell as Block;

                block.OnBuildSuccess();
                block.Building.ApproveHighPointShady();
                block.DashBoardGO.GetComponent<PoolObject>().Push();
                cell.storeEnvironmentAssets();

                if (j == 0)
                {
                    block.Building.Currency = city.Buildings[i].Currency;
                    block.Building.Dashboard.CurrentTime = Rand.NextFloat(0f, settings.MinResourceCollectTime);
                    block.Building.OnSpecializationChanged();
                }
            }
        }

        // Batches every house and then every market once all saved blocks are placed.
        for (int i = 0; i < BuildController.HouseBuildingList.Count; i++)
        {
            BuildController.HouseBuildingList[i].BatchBlocks(BatchLog.Placemant.Init);
        }
        for (int i = 0; i < BuildController.MarketBuildingList.Count; i++)
        {
            BuildController.MarketBuildingList[i].BatchBlocks(BatchLog.Placemant.Init);
        }
    }

    /// <summary>
    /// The bank's automation time is saved only when the bank is self-automated. Each area's timer
    /// is saved only while it is processing.
    /// </summary>
    void saveTimers(City city)
    {
        if (city.Bank.AutomatedSelf)
        {
            _worldContoller.GetCity(city).Bank.Automation.SaveTime();
        }
        foreach (var area in city.Areas)
        {
            if(area.Model.TimeState == TimeState.Proceccing)
            {
                area.Controller.SaveTimer();
            }
        }
    }
    
    #endregion

    #region MonoBehavior life cycle
    /// <summary>
    /// On pause, progress is saved, unless the state is externalActivity; then the next resume
    /// skips its reload and only resets the flag. A normal resume reloads player data, publishes
    /// the offline time, refreshes the economy and switches to the push city if one matches.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!World.IsInitialized)
        {
            return;
        }

        Events.OnApplicationFocus.Publish(pause);

        if (pause)
        {
            if (StateController.CurrentState == State.externalActivity)
            {
                mayLoadAtAppFocus = false;
            }
            else
            {
                SaveProgress();
            }
        }
        else
        {
            if (mayLoadAtAppFocus)
            {
                reloadPlayerData();
                Events.OnApplicationFocusIn.Publish(GetOfflineTime());
                EconomyController.Instance.Refresh();

                if (_pushNotificationsController.EnteredViaPush)
                {
                    var city = City.GetByID(_pushNotificationsController.GetEnterIndex());
                    if (city != null)
                    {
                        ChangeCity(city);
                    }
                }
            }
            else
            {
                mayLoadAtAppFocus = true;
            }
        }
    }
    
    /// <summary>
    /// Saves once more when the app quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        SaveProgress();
    }
    #endregion
}
