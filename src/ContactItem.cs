/*
 * Shows one character in the contacts list, with its picture, or a locked picture while the
 * character is not unlocked, and opens that character's bio on click. ContactsTab creates each
 * item and calls Init, which wires the button and reads the unlock state once.
 */
using com.calnero.localization.ui;

using UnityEngine;
using UnityEngine.UI;

public class ContactItem : MonoBehaviour
{
    [SerializeField]
    protected Image ContactImage;

    [SerializeField]
    protected Image ContactLockedImage;

    [SerializeField]
    protected GameObject NameContainer;

    [SerializeField]
    protected LocalizedLabelUI NameLabel;

    [SerializeField]
    protected Button Button;

    private CharacterInfo _characterInfo;
    private CharacterInfoManager _characterInfoManager;
    private ContactsTab _contactsTab;
    private bool _isUnlocked;

    /// <summary>
    /// Must run before any click, since OnClick uses the stored tab and character.
    /// </summary>
    public void Init(CharacterInfo characterInfo, CharacterInfoManager characterInfoManager, ContactsTab contactsTab)
    {
        _characterInfo = characterInfo;
        _characterInfoManager = characterInfoManager;
        _contactsTab = contactsTab;

        NameLabel.SetLocalizationTextKey(characterInfo.Name);
        ContactImage.sprite = _characterInfoManager.GetSprite(_characterInfo, false);
        ContactLockedImage.sprite = _characterInfoManager.GetSprite(_characterInfo, true);
        Button.onClick.AddListener(OnClick);

        CheckLocked();
    }

    private void OnClick()
    {
        if(_isUnlocked)
            _contactsTab.OnCharacterClick(_characterInfo);
    }

    /// <summary>
    /// The unlock state is read only here, during Init, so a later unlock is not shown by this
    /// item.
    /// </summary>
    private void CheckLocked()
    {
        _isUnlocked = _characterInfoManager.IsUnlocked(_characterInfo.Id);
        SetLocked(_isUnlocked);
    }

    /// <summary>
    /// True shows the name and the normal picture and hides the locked picture; false does the
    /// reverse.
    /// </summary>
    private void SetLocked(bool isUnlocked)
    {
        NameContainer.SetActive(isUnlocked);
        ContactImage.gameObject.SetActive(isUnlocked);
        ContactLockedImage.gameObject.SetActive(!isUnlocked);
    }
}
