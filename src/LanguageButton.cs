/*
 * Shows one language choice in the settings list. Create loads the prefab once, instantiates it
 * under a parent and calls Fill. Fill sets the flag, draws the selected or unselected state and
 * registers the button with the localization manager. A click asks the manager to switch to this
 * button's language, and the manager's LanguageChanged callback then redraws each subscribed
 * button. OnDestroy removes the registration.
 */
using com.calnero.localization;
using UnityEngine;
using UnityEngine.UI;
using FluxCore;

public class LanguageButton : MonoBehaviour, ILocalizationSubscriber
{
    /// <summary>
    /// Set by Fill. Refresh and the click handler both read it, so Fill must run before either of
    /// them.
    /// </summary>
    private Language lang;

    public Text SelectedText;
    public Text UnselectedText;
    public GameObject SelectedIcon;
    public Image Flag;
    public Button _button;

    /// <summary>
    /// Loaded on the first Create and reused by every later one, so the prefab is read from
    /// Resources once.
    /// </summary>
    private static LanguageButton Template;

    public void Fill(Language _lang)
    {
        lang = _lang;
        Flag.sprite = lang.GetBigIcon();

        Refresh();

        Subscribe();

        _button.onClick.AddListener(() =>
        {
            SingletonComponent<LocalizationManager>.Instance.ChangeLanguage(lang.LanguageCode);
        });
    }
    /// <summary>
    /// Exactly one of the two labels is visible. The active language gets the selected label and
    /// icon, and every other language gets the unselected label.
    /// </summary>
    public void Refresh()
    {
        if (lang.LanguageCode == SingletonComponent<LocalizationManager>.Instance.ActiveLanguage)
        {
            SelectedIcon.SetActive(true);
            SelectedText.gameObject.SetActive(true);
            SelectedText.text = lang.Name;
            UnselectedText.gameObject.SetActive(false);
        }
        else
        {
            UnselectedText.gameObject.SetActive(true);
            UnselectedText.text = lang.Name;
            SelectedIcon.SetActive(false);
            SelectedText.gameObject.SetActive(false);
        }
    }

    public static LanguageButton Create(Language _lang, GameObject parent)
    {
        if(Template==null)
        {
            Template = Resources.Load<LanguageButton>("Prefabs/MainUI/SettingsPopup/LanguageButton");
        }
        LanguageButton b = Instantiate(Template, parent.transform);

        b.Fill(_lang);

        return b;
    }

    public void LanguageChanged(string languageCode)
    {
        Refresh();
    }

    public void Subscribe()
    {
        SingletonComponent<LocalizationManager>.Instance.AddDelegate(this);
    }
    public void CancelSubscription()
    {
        SingletonComponent<LocalizationManager>.Instance.RemoveDelegate(this);
    }
    
    void OnDestroy()
    {
        CancelSubscription();
    }
}
