// Stand-in for the maker's localization: languages and flat key/text tables from Resources, "{Name}" placeholders.
using System;
using System.Collections.Generic;
using FluxCore;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace com.calnero.localization
{
    [Serializable]
    public class Language
    {
        public string LanguageCode;
        public string Name;
    }

    public interface ILocalizationSubscriber : ISubscriber
    {
        void LanguageChanged(string languageCode);
    }

    public class LocalizationManager : SingletonComponent<LocalizationManager>
    {
        public const string LanguageKey = "Localization.Language";
        private List<Language> _languages;
        private Dictionary<string, string> _strings = new Dictionary<string, string>();
        private string _active;
        private readonly List<ISubscriber> _subscribers = new List<ISubscriber>();

        public string ActiveLanguage
        {
            get { Load(); return _active; }
        }

        public List<Language> GetLanguages()
        {
            Load();
            return new List<Language>(_languages);
        }

        public void ChangeLanguage(string languageCode)
        {
            Load();
            ReadStrings(languageCode);
            PlayerPrefs.SetString(LanguageKey, languageCode);
            PlayerPrefs.Save();
            Debug.Log("[Localization] language " + languageCode);
            foreach (ISubscriber subscriber in _subscribers.ToArray())
                if (subscriber is ILocalizationSubscriber s && !(subscriber is UnityEngine.Object o && o == null))
                    s.LanguageChanged(languageCode);
        }

        /// <summary>The key's text in the active language, or the key itself.</summary>
        public string GetLocalizedString(string key)
        {
            Load();
            if (key == null)
                return "";
            return _strings.TryGetValue(key, out string text) ? text : key;
        }

        /// <summary>Fills "{name}" with value for each (name, value) pair; a value that is a key gives its text.</summary>
        public string GetLocalizedString(string key, string[] replacements)
        {
            string text = GetLocalizedString(key);
            if (replacements == null)
                return text;
            for (int i = 0; i + 1 < replacements.Length; i += 2)
            {
                string value = replacements[i + 1] ?? "";
                if (_strings.TryGetValue(value, out string localized))
                    value = localized;
                text = text.Replace("{" + replacements[i] + "}", value);
            }
            return text;
        }

        public void AddDelegate(ISubscriber subscriber)
        {
            if (!_subscribers.Contains(subscriber))
                _subscribers.Add(subscriber);
        }

        public void RemoveDelegate(ISubscriber subscriber)
        {
            _subscribers.Remove(subscriber);
        }

        private void Load()
        {
            if (_languages != null)
                return;
            TextAsset list = Resources.Load<TextAsset>("Localization/Languages");
            _languages = list == null ? new List<Language>() : JsonConvert.DeserializeObject<List<Language>>(list.text);
            string code = PlayerPrefs.GetString(LanguageKey, "");
            if (!_languages.Exists(l => l.LanguageCode == code))
                code = _languages.Count > 0 ? _languages[0].LanguageCode : "en";
            ReadStrings(code);
        }

        private void ReadStrings(string code)
        {
            TextAsset table = Resources.Load<TextAsset>("Localization/" + code);
            if (table == null)
                Debug.LogWarning("[Localization] no strings for " + code);
            _strings = table == null ? new Dictionary<string, string>() : JsonConvert.DeserializeObject<Dictionary<string, string>>(table.text);
            _active = code;
        }

    }
}

namespace com.calnero.localization.ui
{
    /// <summary>Shows its key's localized text in the Text on its object.</summary>
    public class LocalizedLabelUI : MonoBehaviour, ILocalizationSubscriber
    {
        public string localizationKey;
        private string[] _replacements;
        private string _shownKey;

        private void OnEnable()
        {
            Subscribe();
            Refresh();
        }

        private void OnDisable()
        {
            CancelSubscription();
        }

        /// <summary>A key set straight on the field shows from the next frame.</summary>
        private void Update()
        {
            if (localizationKey != _shownKey)
                Refresh();
        }

        public void SetLocalizationTextKey(string key)
        {
            localizationKey = key;
            Refresh();
        }

        public void SetLocalizationTextKey(string key, string[] replacements)
        {
            localizationKey = key;
            _replacements = replacements;
            Refresh();
        }

        public void SetReplacementList(params string[] replacements)
        {
            _replacements = replacements;
            Refresh();
        }

        public void LanguageChanged(string languageCode)
        {
            Refresh();
        }

        public void Subscribe()
        {
            LocalizationManager.Instance.AddDelegate(this);
        }

        public void CancelSubscription()
        {
            if (LocalizationManager.HasInstance)
                LocalizationManager.Instance.RemoveDelegate(this);
        }

        private void Refresh()
        {
            _shownKey = localizationKey;
            if (string.IsNullOrEmpty(localizationKey))
                return;
            Text text = GetComponent<Text>();
            if (text == null)
                text = gameObject.AddComponent<Text>();
            text.text = LocalizationManager.Instance.GetLocalizedString(localizationKey, _replacements);
        }
    }
}
