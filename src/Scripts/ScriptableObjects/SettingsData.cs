/*
 * ScriptableObject holding the tunable game settings. Settings.Data calls Initialize once; it
 * caches selected values in a static key lookup, hooks Remote Settings updates, and applies the
 * frame rate, cryptography mode and logging. InitializeRemotely pulls economy overrides in debug
 * builds and defers specialization overrides until Specialization invokes its OnInitialize
 * callback. Editor buttons save the asset as numbered JSON backups and load one back by
 * SettingsVersion.
 */
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections.Generic;
using Homebrew;
using Kilosoft.Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "New Settings", menuName = "Settings")]
public class SettingsData : ScriptableObject
{
	public static object GetObjectByKey(string key)
	{
		// Throws KeyNotFoundException for any key not cached; only AutomationDuration is cached,
		// and only after Initialize has run.
		return SettingsData.objectByKey[key];
	}

	private void cacheDict()
	{
		// The static flag fills the shared dictionary once. A second instance's Initialize
		// therefore keeps the first values, and Add never sees a duplicate key.
		if (SettingsData.isDictCached)
		{
			return;
		}
		// The float is boxed at call time, so later changes to AutomationDuration do not reach the
		// dictionary.
		SettingsData.objectByKey.Add("AutomationDuration", this.AutomationDuration);
		SettingsData.isDictCached = true;
	}

	public void Initialize()
	{
		this.cacheDict();
		// From here on, each Remote Settings update runs InitializeRemotely.
		RemoteSettings.Updated += InitializeRemotely;
		Application.targetFrameRate = this.TargetFrameRate;
		// The flag is inverted: with cryptography disabled the service switches to passthrough and
		// strings pass through unchanged.
		CryptographyService.SetPassthrough(!this.IsCryptographyEnabled);
		this.SetDebuging();
	}

	private void SetDebuging()
	{
		// MayDebugRemotely alone switches all Unity logging on or off, in release builds too.
		if (this.MayDebugRemotely)
		{
			Debug.unityLogger.logEnabled = true;
		}
		else
		{
			Debug.unityLogger.logEnabled = false;
		}
	}

	public void InitializeRemotely()
	{
		// Runs on each Remote Settings update and on UpdateRemoteValuesButton clicks, but changes
		// nothing unless MayLoadRemotes is set.
		if (!this.MayLoadRemotes)
		{
			return;
		}
		// Remote economy values apply only in debug builds, while OnDataFetched fires in both
		// kinds of build.
		if (Debug.isDebugBuild)
		{
			this.BuildingsCountWeight = RemoteSettings.GetFloat("_BuildingsCountWeight");
			this.BuildingPower = RemoteSettings.GetFloat("_BuildingPower");
			// Replaces any callback already set; the specialization overrides apply only when
			// Specialization invokes it.
			Specialization.OnInitialize = new Action(delegate ()
			{
				SettingsData.RemoteSpecializations();
			});
		}
		if (this.OnDataFetched != null)
		{
			this.OnDataFetched();
		}
	}

	private static void RemoteSpecializations()
	{
		// A key missing from the remote config reads as 0 and overwrites the local value.
		Specialization.SpecByCurrency[Currency.Wood].Units = RemoteSettings.GetInt("Units_Wood");
		Specialization.SpecByCurrency[Currency.Stone].Units = RemoteSettings.GetInt("Units_Stone");
		Specialization.SpecByCurrency[Currency.Bread].ProductionSpeedMultiplier = RemoteSettings.GetFloat("ProductionSpeed_Bread");
		Specialization.SpecByCurrency[Currency.Wood].ProductionSpeedMultiplier = RemoteSettings.GetFloat("ProductionSpeed_Wood");
		Specialization.SpecByCurrency[Currency.Stone].ProductionSpeedMultiplier = RemoteSettings.GetFloat("ProductionSpeed_Stone");
		Specialization.SpecByCurrency[Currency.Bread].BaseSettingPrice = RemoteSettings.GetInt("BuildPrice_Bread");
		Specialization.SpecByCurrency[Currency.Wood].BaseSettingPrice = RemoteSettings.GetInt("BuildPrice_Wood");
		Specialization.SpecByCurrency[Currency.Stone].BaseSettingPrice = RemoteSettings.GetInt("BuildPrice_Stone");
		Specialization.SpecByCurrency[Currency.Bread].BaseRevenue = RemoteSettings.GetInt("Revenue_Bread");
		Specialization.SpecByCurrency[Currency.Wood].BaseRevenue = RemoteSettings.GetInt("Revenue_Wood");
		Specialization.SpecByCurrency[Currency.Stone].BaseRevenue = RemoteSettings.GetInt("Revenue_Stone");
	}

	[ContextMenu("Save To File")]
	[EditorButton("Save To File", "")]
	public void SaveLoFile()
	{
		// Finds the largest integer among the file-name pieces split on '_' and '.', then writes
		// the JSON one version above it. For example, with Settigns_v_3.txt and Settigns_v_7.txt
		// present the new file is Settigns_v_8.txt, and an empty folder gives version 1.
		string[] files = Directory.GetFiles("Assets/[2]Content/Resources/PermanentData/Settings/SerializedAssets/", "*.txt");

		int maxIndex = 0;

		Debug.Log(files.Length);

		foreach (string file in files)
		{
			string[] splitted = file.Split(new char[] { '_', '.' });

			foreach (string part in splitted)
			{
				Debug.Log("part is " + part);

				int current;

				if (Int32.TryParse(part, out current))
				{
					Debug.Log("current index is  " + current);
					if (current > maxIndex)
					{
						maxIndex = current;
						Debug.Log("maxIndex is " + maxIndex);
					}
				}
			}
		}

		var fileNumber = maxIndex + 1;

		// Writes the asset's serialized fields, SettingsVersion included; static fields are not
		// part of the JSON.
		string json = JsonUtility.ToJson(this);
		string path = "Assets/[2]Content/Resources/PermanentData/Settings/SerializedAssets/Settigns_v_" + fileNumber + ".txt";

		System.IO.File.WriteAllText(path, json);
	}

	[ContextMenu("Load From File")]
	[EditorButton("Load From File", "")]
	public void Load()
	{
		// Reads the backup numbered by the serialized SettingsVersion and overwrites this asset's
		// fields in place; a missing file makes ReadAllText throw.
		string path = "Assets/[2]Content/Resources/PermanentData/Settings/SerializedAssets/Settigns_v_" + SettingsVersion + ".txt";

		string json = System.IO.File.ReadAllText(path);

		JsonUtility.FromJsonOverwrite(json, this);
	}

	[Foldout("Graphics", true)]
	public int StackSpawnWeight;
	/// <summary>
	/// Applied to Application.targetFrameRate in Initialize.
	/// </summary>
	public int TargetFrameRate;
	public Color32 ProgressFillColor;
	public Color32 AutomatedProgressFillColor;
	[Tooltip("Offset of the grid borders")]
	public int GridBordersOffset;

	/// <summary>
	/// When false, TrafficController spawns no citizens.
	/// </summary>
	public bool ArePeopleAllowed;

	[Foldout("Game", true)] public bool MayDebugRemotely;
	public bool MayLoadRemotes;
	public bool IsCryptographyEnabled;
	[Tooltip("The Time rate in seconds after Data automaticly saves")]
	public float SaveDataTime;
	public float MinSessionLength;
	public float maxPreloaderWaitTime;
	public bool MayShowAds;
	public float MaxVideoWaitTime;
	public float WindowShowupLockTime;

	public int ImplementedCitiesCount;

	public bool ClearPlayerPrefsAtStart;

	[Foldout("Hints", true)] public int SkipsToWarn;
	public int MinBlocksToWarn;

	[Foldout("Transfer", true)] public int TransferSpeed;
	public int MinTransferTime;
	public int MinReduceTime;
	public float TransferReduceRate;
	public int TransferRoundTimer;
	public float TransferSpeedBoost;

	/// <summary>
	/// Together with BuildingPower, overwritten from Remote Settings in debug builds when
	/// MayLoadRemotes is set.
	/// </summary>
	[Foldout("Economy", true)] public float BuildingsCountWeight;
	public float BuildingPower;
	public float BlocksCountWeight;
	public float BlockPower;
	[Tooltip("base time for building to collect resourse in Seconds")]
	public float MinResourceCollectTime;

	public float ResourceCollectMultiplier;
	public float ResourceCollectRootNumber;
	public float MarketBoosterWeight;

	public float AwayFactor;

	[Tooltip("Duration of the automation bonus in hours")]
	public float AutomationDuration;
	public float AutomationExtendDuration;
	public float AutomationMaxDuration;

	[Foldout("Input", true)]
	[Tooltip("Delay-time before LongTap starts")]
	public float HoldDelayTime;
	[Tooltip("Long Tap Duration in seconds")]
	public float HoldTime;
	[Tooltip("Radius in pixels for the noice reduction while taping")]
	public float TapRadiusThreshold;
	[Tooltip("Factor of camera speed decreasing after releasing the drag")]
	[Range(0.93f, 1)]
	public float DragReduceFactor;
	[Tooltip("Factor of camera speed while draging")]
	[Range(5, 20)]
	public float DragSensitivity;
	public float PerspectiveZoomSpeed;
	public float RotateSpeed;

	[Foldout("Debug", true)]
	public bool CanSaveProgress;
	public bool canDebugRayCast;
	public int DebugTutorialStepID;

	[Foldout("GDPR", true)] public bool ForceGDPRScreen;

	[Foldout("Notifications", true)]
	public Color NotificationColor;
	public float NotifySuggestionTime;

	[Foldout("Logs", true)]
	public bool LogsEnabled;
	public bool LogToConsole;
	public bool LogToFile;

	[Foldout("IAPS", true)]
	public bool IAPSEnabled;
	public bool IAPSIsRestorable;
	public long SubscriptionSuggestionTime;

	[Foldout("Services", true)]
	public ServicesLinks ServicesLinks;

	/// <summary>
	/// Static, so it is shared by every SettingsData instance and filled only by cacheDict.
	/// </summary>
	private static Dictionary<string, object> objectByKey = new Dictionary<string, object>();
	private static bool isDictCached;

	/// <summary>
	/// Invoked after each remote update while MayLoadRemotes is on.
	/// </summary>
	public Action OnDataFetched;
	/// <summary>
	/// Chooses which numbered backup Load reads.
	/// </summary>
	[SerializeField] [Foldout("Backup", true)] private int SettingsVersion;
}
