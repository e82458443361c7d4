/*
 * Shows the social inbox for the Facebook login. The tab switches between three containers: not
 * connected, empty, and a list of gift-request and gift items. Start gets the social API. If there
 * is none, all three containers are hidden and nothing else happens. Otherwise UpdateState runs
 * right away and again on every login success, and OnDestroy removes that handler.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using FluxCore.DataGenerator;
using Zenject;
using FluxCore.Social;
using FluxCore;

public class InboxTab : BaseTab
{
    [Inject] private FriendManager _friendManager;
    [Inject] private SocialApiManager _socialApiManager;
    [Inject] private SocialInteractionManager _socialInteractionManager;

    [SerializeField] protected Transform ListItemParent;

    [Header("Container")]
    [SerializeField] protected GameObject EmptyContainer;
    [SerializeField] protected GameObject NotConnectedContainer;
    [SerializeField] protected GameObject ListContainer;

    [Header("Prefabs")]
    [SerializeField] protected InboxItemLifeRequest LifeRequestPrefab;
    [SerializeField] protected InboxItemLifeReceived LifeReceivedPrefab;

    private SocialApi _socialApi;

    protected void Start()
    {
        _socialApi = _socialApiManager.getSocialApi(VendorType.FACEBOOK_LOGIN_TYPE);
        if (_socialApi == null)
        {
            LogManager.sendLogErrorEvent("Facebook is disabled!!!");
            NotConnectedContainer.SetActive(false);
            EmptyContainer.SetActive(false);
            ListContainer.SetActive(false);
            return;
        }
        _socialApi.OnLoginSuccess += UpdateState;
        UpdateState();
    }

    private void OnDestroy()
    {
        if (_socialApi != null)
        {
            _socialApi.OnLoginSuccess -= UpdateState;
        }
    }

    private void LoadGiftRequests(List<FluxMessageInfo> giftRequests)
    {
        if (giftRequests.Count == 0)
        {
            return;
        }

        // All gift requests go into a single item, while gifts are split across several items
        // below.
        var item = Instantiate(LifeRequestPrefab, ListItemParent);
        item.SetData(giftRequests);
    }

    private void LoadGifts(List<FluxMessageInfo> gifts)
    {
        if (gifts.Count == 0)
        {
            return;
        }

        var index = 0;
        // Gifts are grouped into pages of five by their running index; for example, 12 gifts give
        // index/5 values of 0, 1 and 2, which means three items holding 5, 5 and 2 gifts.
        var pagedGifts = gifts.GroupBy(g => index++ / 5);
        foreach (var page in pagedGifts)
        {
            var item = Instantiate(LifeReceivedPrefab, ListItemParent);
            item.SetData(page.ToList());
        }
    }

    void UpdateState()
    {
        EmptyContainer.SetActive(false);
        NotConnectedContainer.SetActive(false);
        ListContainer.SetActive(false);

        // A reconnect request counts as not connected even when the API is active.
        if (!_socialApi.IsActive || _socialApi.isReconnectNeeded)
        {
            NotConnectedContainer.SetActive(true);
        }
        else
        {
            // With no friends the empty container is shown, and messages are not loaded.
            if (_friendManager.LoadAllFriends().Count == 0)
            {
                EmptyContainer.SetActive(true);
            }
            else
            {
                // Items from an earlier call are removed first, so a later login does not add them
                // again.
                foreach (Transform child in ListItemParent)
                {
                    Destroy(child.gameObject);
                }
                // Destroy only takes effect at the end of the frame. Detaching the children clears
                // them at once, so the childCount check below counts only the items just added.
                ListItemParent.DetachChildren();
                var giftRequests = _socialInteractionManager.GetGiftRequestMessages();
                var gifts = _socialInteractionManager.GetGiftMessages();
                LoadGiftRequests(giftRequests);
                LoadGifts(gifts);

                var isContentEmpty = ListItemParent.childCount == 0;
                EmptyContainer.SetActive(isContentEmpty);
                ListContainer.SetActive(!isContentEmpty);
            }
        }
    }
}
