// Stand-in for the NORBENIA GDPR consent dialog (NORBENIA.GDPR): an Accept/Decline dialog whose answer is kept in PlayerPrefs.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace NORBENIA.GDPR
{
    public static class Settings
    {
        internal const string ConsentKey = "GDPR_SETTINGS_CONSENT";
        internal const string FirstKey = "GDPR_SETTINGS_FIRST";

        public static bool Consent => PlayerPrefs.GetInt(ConsentKey, 0) == 1;
    }

    public class GDPRCanvas : MonoBehaviour
    {
        static GDPRCanvas _instance;

        GameObject dialog;
        Action onPassed;

        public static GDPRCanvas instance
        {
            get
            {
                if (_instance == null)
                    _instance = FindObjectOfType<GDPRCanvas>();
                if (_instance == null)
                {
                    var go = new GameObject("GDPRCanvas");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<GDPRCanvas>();
                }
                return _instance;
            }
        }

        public void Init()
        {
            if (dialog != null)
                return;
            dialog = new GameObject("GDPRDialog");
            dialog.transform.SetParent(transform, false);
            dialog.AddComponent<Canvas>();
            AddText(dialog, "Question", "We use your data for analytics and personalised ads. Do you agree?");
            AddButton("Accept", true);
            AddButton("Decline", false);
            dialog.SetActive(false);
        }

        public void Show(bool force, Action onPassed)
        {
            if (!force && PlayerPrefs.HasKey(Settings.FirstKey))
            {
                onPassed?.Invoke();
                return;
            }
            Init();
            this.onPassed = onPassed;
            dialog.SetActive(true);
        }

        void Answer(bool consent)
        {
            PlayerPrefs.SetInt(Settings.ConsentKey, consent ? 1 : 0);
            PlayerPrefs.SetInt(Settings.FirstKey, 1);
            PlayerPrefs.Save();
            Debug.Log("GDPR: consent " + (consent ? "given" : "declined"));
            dialog.SetActive(false);
            var passed = onPassed;
            onPassed = null;
            passed?.Invoke();
        }

        void AddButton(string name, bool consent)
        {
            var go = new GameObject(name);
            go.transform.SetParent(dialog.transform, false);
            go.AddComponent<Button>().onClick.AddListener(() => Answer(consent));
            AddText(go, "Text", name);
        }

        static void AddText(GameObject parent, string name, string text)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<Text>().text = text;
        }
    }
}
