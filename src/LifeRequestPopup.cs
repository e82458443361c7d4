/*
 * Popup for sending lives to friends or asking friends for lives, chosen by IsSend in its
 * LifeRequestPopupData. Start wires the buttons and sets the title. If a Facebook social API
 * exists, Start also subscribes to its login success and calls UpdateState. UpdateState shows one
 * of three views: not connected with a connect button, no friends with an OK button, or the friend
 * list with every friend preselected. Row selection switches the send or ask button between its
 * active and passive look, and the active button passes the checked friends to the social
 * interaction manager before hiding the popup.
 */
using com.calnero.winway;
using System;
using System.Collections.Generic;
using System.Linq;
using FluxCore;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;

public class LifeRequestPopup : BasePopup
{

    [SerializeField]
    protected Button CloseButton;

    [SerializeField]
    protected com.calnero.localization.ui.LocalizedLabelUI TitleLabel;

    [SerializeField]
    protected Transform ItemParent;

    [Header("Container")]
    [SerializeField]
    protected GameObject NotConnectedContainer;

    [SerializeField]
    protected GameObject NoFriendContainer;

    [SerializeField]
    protected GameObject FriendListContainer;

    [Header("Select All")]
    [SerializeField]
    protected Button SelectAllButton;
    [SerializeField]
    protected Toggle SelectAllToggle;

    [Header("Buttons")]
    [SerializeField]
    protected Button SendButton;

    [SerializeField]
    protected Button SendButtonPassive;

    [SerializeField]
    protected Button AskButton;

    [SerializeField]
    protected Button AskButtonPassive;

    [SerializeField]
    protected Button OkButton;

    [SerializeField]
    protected VendorConnectionButton ConnectButton;

    [Header("Prefabs")]
    [SerializeField]
    protected LifeRequestFriendItem FriendItemPrefab;

    private LifeRequestPopupData _popupData;

    /// <summary>
    /// True for send mode and false for ask mode. It stays false when no LifeRequestPopupData is
    /// given.
    /// </summary>
    private bool _isSend;

    /// <summary>
    /// Mirrors the rows currently under ItemParent and is rebuilt by LoadFriends.
    /// </summary>
    private List<LifeRequestFriendItem> _friendItems = new List<LifeRequestFriendItem>();

    private SocialApi _socialApi;

    protected void Start()
    {
        AskButton.onClick.AddListener(OnAskClicked);
        SendButton.onClick.AddListener(OnSendClicked);
        CloseButton.onClick.AddListener(OnCloseButtonClicked);
        OkButton.onClick.AddListener(OnCloseButtonClicked);
        SelectAllButton.onClick.AddListener(OnSelectAllButtonClicked);
        SelectAllToggle.onValueChanged.AddListener(OnSelectAllToggleChanged);

        // Without popup data the popup falls back to ask mode.
        _popupData = Data as LifeRequestPopupData;
        if (_popupData != null)
        {
            _isSend = _popupData.IsSend;
        }

        if (_isSend)
        {
            TitleLabel.SetLocalizationTextKey("ui.popup.liferequest.send.title");
        }
        else
        {
            TitleLabel.SetLocalizationTextKey("ui.popup.liferequest.ask.title");
        }

        _socialApi = SingletonComponent<SocialApiManager>.Instance.getSocialApi(VendorType.facebook);
        // With no API every container stays hidden and no login subscription is made, so OnClose
        // skips the unsubscribe.
        if (_socialApi == null)
        {
            LogManager.sendLogErrorEvent("Facebook is disabled!!!");
            NotConnectedContainer.SetActive(false);
            NoFriendContainer.SetActive(false);
            FriendListContainer.SetActive(false);
            return;
        }
        // Rebuilds the view whenever a login succeeds while the popup is open.
        _socialApi.OnLoginSuccess += UpdateState;
        UpdateState();
    }

    public override void OnClose()
    {
        base.OnClose();
        if (_socialApi != null)
        {
            _socialApi.OnLoginSuccess -= UpdateState;
        }

    }

    /// <summary>
    /// Hiding everything first means each call shows only the parts of one state, whatever the
    /// previous call showed.
    /// </summary>
    private void UpdateState()
    {
        NotConnectedContainer.SetActive(false);
        NoFriendContainer.SetActive(false);
        FriendListContainer.SetActive(false);
        SelectAllButton.gameObject.SetActive(false);
        SendButton.gameObject.SetActive(false);
        SendButtonPassive.gameObject.SetActive(false);
        AskButton.gameObject.SetActive(false);
        AskButtonPassive.gameObject.SetActive(false);
        OkButton.gameObject.SetActive(false);
        ConnectButton.gameObject.SetActive(false);
        // An inactive API, or one that needs a reconnection, counts as not connected.
        if (!_socialApi.IsActive || _socialApi.isReconnectNeeded)
        {
            NotConnectedContainer.SetActive(true);
            ConnectButton.gameObject.SetActive(true);
        }
        else
        {
            // Send mode lists friends who can receive a gift; ask mode lists friends who can be
            // asked.
            List<FriendInfo> friendInfos = _isSend
                ? SingletonComponent<SocialInteractionManager>.Instance.GetGiftSendableFriends()
                : SingletonComponent<SocialInteractionManager>.Instance.GetGiftAskableFriends();

            LoadFriends(friendInfos);

            bool hasFriend = _friendItems.Count > 0;
            if (hasFriend)
            {
                SelectAllButton.gameObject.SetActive(true);
                // The active button is shown straight away because every friend starts selected.
                UpdateButton(true);
                FriendListContainer.SetActive(true);
                // When this turns the toggle on, OnSelectAllToggleChanged checks every row.
                SelectAllToggle.isOn = true;
            }
            else
            {
                NoFriendContainer.SetActive(true);
                OkButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Replaces all rows: it empties the list, destroys the existing children, then creates and
    /// subscribes one prefab instance per friend.
    /// </summary>
    private void LoadFriends(List<FriendInfo> friendInfos)
    {
        _friendItems.Clear();
        // Unity's Destroy takes effect at the end of the frame, so the children stay countable
        // during this loop.
        for (int i = ItemParent.childCount - 1; i >= 0; i--)
        {
            Destroy(ItemParent.GetChild(i).gameObject);
        }
        foreach (FriendInfo friendInfo in friendInfos)
        {
            LifeRequestFriendItem friendItem = Instantiate(FriendItemPrefab, ItemParent);
            friendItem.SetData(friendInfo);
            friendItem.OnSelect += OnFriendItemSelect;
            _friendItems.Add(friendItem);
        }
    }

    private void OnFriendItemSelect(FriendInfo info, bool isSelected)
    {
        // One checked row is enough to activate the send or ask button. With none checked, the
        // passive button shows.
        bool isSelectedAny = _friendItems.Where(f=>f.IsSelected()).Count() > 0;
        UpdateButton(isSelectedAny);
    }

    private void UpdateButton(bool isSelectedAny)
    {
        if (_isSend)
        {
            SendButton.gameObject.SetActive(isSelectedAny);
            SendButtonPassive.gameObject.SetActive(!isSelectedAny);
        }
        else
        {
            AskButton.gameObject.SetActive(isSelectedAny);
            AskButtonPassive.gameObject.SetActive(!isSelectedAny);
        }
    }

    /// <summary>
    /// The button only flips the toggle, and the toggle's change handler does the rest.
    /// </summary>
    private void OnSelectAllButtonClicked()
    {
        SelectAllToggle.isOn = !SelectAllToggle.isOn;
    }

    private void OnSelectAllToggleChanged(bool isOn)
    {
        foreach (LifeRequestFriendItem friendItem in _friendItems)
        {
            friendItem.SetState(isOn);
        }
    }

    private void OnSendClicked()
    {
        // Only checked rows are sent, and the popup closes right after the call.
        List<FriendInfo> friends = _friendItems.Where(f => f.IsSelected()).Select(f => f.GetFriendInfo()).ToList();
        SingletonComponent<SocialInteractionManager>.Instance.SendGiftToAll(friends);
        OnCloseButtonClicked();
    }

    private void OnAskClicked()
    {
        List<FriendInfo> friends = _friendItems.Where(f => f.IsSelected()).Select(f => f.GetFriendInfo()).ToList();
        SingletonComponent<SocialInteractionManager>.Instance.SendGiftRequestToAll(friends);
        OnCloseButtonClicked();
    }

    private void OnCloseButtonClicked()
    {
        PopupManager.Hide<LifeRequestPopup>();
    }
}
