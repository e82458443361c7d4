/*
 * Shows incoming life requests in the inbox and answers them all at once. SetData keeps the
 * requests, looks up each sender and drops those not found. It then shows the count of all
 * requests and up to DisplayAvatarCount avatars of the known senders. The send button accepts
 * every request and removes the item.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class InboxItemLifeRequest : MonoBehaviour
{
    [SerializeField]
    protected Text CountLabel;

    [SerializeField]
    protected SocialFriendNameLabel MessageLabel;

    [SerializeField]
    protected Button SendButton;

    [SerializeField]
    protected Transform AvatarContainer;

    [SerializeField]
    protected int DisplayAvatarCount;

    [Header("Prefabs")]
    [SerializeField]
    protected SocialFriendAvatar AvatarPrefab;

    private List<FluxMessageInfo> _giftRequestMessages;
    private List<FriendInfo> _giftFriendInfos;

    protected void Start()
    {
        SendButton.onClick.AddListener(OnSendButtonClicked);
    }

    private void OnSendButtonClicked()
    {
        SingletonComponent<SocialInteractionManager>.Instance.AcceptAllGiftRequests(_giftRequestMessages);
        Destroy(gameObject);
    }

    public void SetData(List<FluxMessageInfo> giftRequestMessages)
    {
        _giftRequestMessages = giftRequestMessages;
        _giftFriendInfos = _giftRequestMessages.Select(g => SingletonComponent<FriendManager>.Instance.GetFriend(g.senderId)).Where(f => !(f is null)).ToList();

        // Counts every request, including those whose sender was not found.
        CountLabel.text = _giftRequestMessages.Count.ToString();

        // Names the first known friend; with none, the label names no one.
        MessageLabel.SetData(_giftFriendInfos.FirstOrDefault());

        // With DisplayAvatarCount 4 and 6 known senders, 4 avatars are made; with 2 known senders,
        // only 2 are made.
        var maxAvatars = Mathf.Min(DisplayAvatarCount, _giftFriendInfos.Count);
        for(int i = 0; i < maxAvatars; i++)
        {
            FriendInfo friendInfo = _giftFriendInfos[i];
            SocialFriendAvatar friendAvatar = Instantiate(AvatarPrefab, AvatarContainer);
            friendAvatar.SetData(friendInfo);
        }
    }
}
