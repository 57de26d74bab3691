/*
 * Runs the loading screen. It scales the popup root, shows the GDPR consent screen and only then
 * enables Update. Update counts time until remote settings are fetched, local settings may be
 * used, or the maximum wait is reached, and then loads the "Ingame" scene. The consent answer
 * decides whether data-collection service prefabs are instantiated, and it is passed to the ads
 * SDK as metadata.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Advertisements;
using NORBENIA.GDPR;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public partial class Preloader : MonoBehaviour
{
    [SerializeField]
    private Text HintText;
    [SerializeField]
    private GameObject PreloaderScreenRoot;

    /// <summary>
    /// Prefabs that are instantiated only when the player gives GDPR consent.
    /// </summary>
    [SerializeField]
    private List<GameObject> DataCollectionServices;

    private bool hasMaxTimeGained;
    private bool areRemoteSettingsFetched;
    private bool mayUseLocalSettings;
    
    private float maxWaitingTime;
    private float currentTime;

    private SettingsData settings;

    private Dictionary<string, string> localization;

    /// <summary>
    /// Any one of the three conditions is enough. When remote loading is off, mayUseLocalSettings
    /// is already true, so the first enabled Update loads the scene.
    /// </summary>
    private bool hasToLoadScene
    {
        get
        {
            return hasMaxTimeGained || areRemoteSettingsFetched || mayUseLocalSettings;
        }
    }

    private void Awake()
    {
        Initizalize();
    }

    private void Initizalize()
    {
        // Clamped to 0..1, so the root can only shrink.
        PreloaderScreenRoot.transform.localScale *= PopupsScaleFactor;
        settings = Settings.Data;

        currentTime = 0f;
        maxWaitingTime = settings.maxPreloaderWaitTime;

        if (settings.MayLoadRemotes)
        {
            // The settings object raises this callback when its remote fetch finishes, which ends
            // the wait early.
            settings.OnDataFetched = () => { areRemoteSettingsFetched = true; };
        }
        else
        {
            mayUseLocalSettings = true;
        }

        SetupLocalization();

        // Keeps Update, and so the wait timer, from running until OnGDPRScreenPassed sets enabled
        // again.
        enabled = false;

        // Deleting these keys resets the stored GDPR choice, so the consent screen is shown again.
        if(settings.ClearPlayerPrefsAtStart)
        {
            PlayerPrefs.DeleteKey("GDPR_SETTINGS_CONSENT");
            PlayerPrefs.DeleteKey("GDPR_SETTINGS_EU");
            PlayerPrefs.DeleteKey("GDPR_SETTINGS_FIRST");
        }

        StartCoroutine(gdprCheckRoutine());
    }

    private IEnumerator gdprCheckRoutine()
    {
        GDPRCanvas.instance.Init();
        // Waits 2 seconds after Init before the screen is shown.
        yield return new WaitForSeconds(2f);
        GDPRCanvas.instance.Show(settings.ForceGDPRScreen, OnGDPRScreenPassed);
    }
    private void OnGDPRScreenPassed()
    {
        enabled = true;
        var consent = NORBENIA.GDPR.Settings.Consent;
        if (consent)
        {
            foreach (var service in DataCollectionServices)
            {
                Instantiate(service);
            }
        }
        var metaData = new MetaData("gdpr");
        // Writes "true" or "false" in lower case.
        metaData.Set("consent", consent.ToString().ToLower());
        Advertisement.SetMetaData(metaData);
    }

    /// <summary>
    /// This is the screen's height/width ratio divided by the canvas reference ratio. With a
    /// 720x1280 reference (1.78), a 1536x2048 screen (1.33) gives 0.75. Taller screens clamp to 1.
    /// </summary>
    private float PopupsScaleFactor
    {
        get
        {
            var height = Screen.height;
            var width = Screen.width;
            var screenAspectRatio = (float)height / width;
            var flagmanPopupsScaleFactor = screenAspectRatio / FlagmanAspectRatio;
            return Mathf.Clamp01(flagmanPopupsScaleFactor);
        }
    }

    private float FlagmanAspectRatio
    {
        get
        {
            var refR = PreloaderScreenRoot.GetComponentInParent<CanvasScaler>().referenceResolution;
            return refR.y / refR.x;
        }
    }

    private void Update()
    {
        // Once currentTime reaches maxWaitingTime, the timeout flag is set and stays set.
        if (currentTime < maxWaitingTime)
        {
            currentTime += Time.deltaTime;
        }
        else
        {
            Debug.Log("Max waiting time gained");
            hasMaxTimeGained = true;
        }

        if (hasToLoadScene)
        {
            loadIngameScene();
            // Disabling the component stops LoadScene from being requested again on later frames.
            enabled = false;
        }
    }

    private void loadIngameScene()
    {
        SceneManager.LoadScene("Ingame");
    }

    /// <summary>
    /// Loads the scene asynchronously but holds activation. With activation held, progress stops
    /// near 0.9, so this loop waits for that point before allowing activation.
    /// </summary>
    private IEnumerator loadScene()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("Ingame");
        async.allowSceneActivation = false;
        while (async.progress <= 0.89f) yield return null;
        async.allowSceneActivation = true;
    }
}
