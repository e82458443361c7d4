/*
 * Fills a contact page from a CharacterInfo: the name and description are set as localization
 * keys, and the portrait comes from the injected CharacterInfoManager. The back button is wired
 * once in Awake to the owning ContactsTab.
 */
using com.calnero.localization.ui;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>A character's page in the contacts tab: name, portrait and bio; back returns to the list.</summary>
public class ContactBio : MonoBehaviour
{
    [Inject] private CharacterInfoManager _characterInfoManager;

    [SerializeField] private ContactsTab ContactsTab;
    [SerializeField] private LocalizedLabelUI NameLabel;
    [SerializeField] private LocalizedLabelUI DescriptionLabel;
    [SerializeField] private Image Portrait;
    [SerializeField] private Button BackButton;

    private void Awake()
    {
        // Added in Awake, so the listener is registered once per instance, however often
        // SetCharacterData runs.
        BackButton.onClick.AddListener(ContactsTab.OnContactsBioBackClick);
    }

    public void SetCharacterData(CharacterInfo characterInfo)
    {
        NameLabel.SetLocalizationTextKey(characterInfo.Name);
        DescriptionLabel.SetLocalizationTextKey(characterInfo.Description);
        Portrait.sprite = _characterInfoManager.GetSprite(characterInfo, false);
    }
}
