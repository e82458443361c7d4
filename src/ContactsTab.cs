/*
 * Builds the contacts list and switches between it and a single character's bio. Start makes one
 * item per unlockable character that has a template name, in Order. An item's click calls
 * OnCharacterClick, which fills the bio and hides the list, and going back or disabling the tab
 * shows the list again.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class ContactsTab : BaseTab
{
    [Inject] private CharacterInfoManager _characterInfoManager;

    [SerializeField]
    protected ScrollRect ListItemRect;

    [SerializeField]
    protected ContactBio ContactsBio;

    [SerializeField]
    [Header("Prefabs")]
    protected ContactItem ContactItemPrefab;

    protected void Start()
    {
        IOrderedEnumerable<CharacterInfo> characters = _characterInfoManager.GetCharacters().Where((CharacterInfo c) => c.IsUnlockable).OrderBy((CharacterInfo c) => c.Order);
        foreach(CharacterInfo characterInfo  in characters)
        {
            if (string.IsNullOrEmpty(characterInfo.TemplateName)) continue;

            var contactItem = Instantiate(ContactItemPrefab, ListItemRect.content);
            contactItem.Init(characterInfo, _characterInfoManager, this);
		}
    }

    public void OnContactsBioBackClick()
    {
        ListItemRect.gameObject.SetActive(true);
        ContactsBio.gameObject.SetActive(false);
    }

    public void OnCharacterClick(CharacterInfo characterInfo)
    {
        ContactsBio.SetCharacterData(characterInfo);
        ListItemRect.gameObject.SetActive(false);
        ContactsBio.gameObject.SetActive(true);
	}

    /// <summary>
    /// Resets to the list, so the tab reopens on the list rather than on the last bio.
    /// </summary>
    private void OnDisable()
    {
        OnContactsBioBackClick();
    }
}
