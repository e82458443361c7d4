/*
 * Shows received life gifts in the inbox and turns them into lives. SetData builds one avatar per
 * gift message. On accept, gifts are taken up to the number of lives that can still be gained, and
 * each one commits a life exchange at once and submits it when its flying tween lands. Exchanges
 * not yet submitted are submitted on destroy, and the item removes itself once no gift is left.
 */
using System.Collections;
using System.Collections.Generic;

using DG.Tweening;

using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;

using com.calnero.managers.exchangeManager;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

public class InboxItemLifeReceived : MonoBehaviour
{
    [Inject]
    private ExchangeManager _exchangeManager;

    [Inject]
    private LifeManager _lifeManager;

    [Inject]
    private PopupManager _popupManager;

    [SerializeField]
    protected Text CountLabel;

    [SerializeField]
    protected SocialFriendNameLabel MessageLabel;

    [SerializeField]
    protected Button AcceptButton;

    [SerializeField]
    public float TweenInterval = 0.2f;

    [SerializeField]
    public float TweenDuration = 1f;

    [SerializeField]
    protected Transform AvatarContainer;

    [Header("Prefabs")]
    [SerializeField]
    protected SocialFriendAvatar AvatarPrefab;

    [SerializeField]
    protected GameObject LifeTweenPrefab;

    /// <summary>
    /// Holds exchanges that are committed but not yet submitted; the tween callbacks empty it, and
    /// whatever is left is submitted in OnDestroy.
    /// </summary>
    private readonly List<ExchangeData> _exchanges = new List<ExchangeData>();
    private readonly Dictionary<FluxMessageInfo, SocialFriendAvatar> _socialFriendAvatars = new Dictionary<FluxMessageInfo, SocialFriendAvatar>();
    private List<FluxMessageInfo> _giftMessages;

    protected void Start()
    {
        AcceptButton.onClick.AddListener(OnAcceptButtonClicked);
    }

    private void OnAcceptButtonClicked()
    {
        // With no room for more lives, a popup is shown and no gift is accepted.
        if(_lifeManager.IsLimitless || _lifeManager.GetMaxGainAmount() <= 0)
        {
            _popupManager.Show<LifeFullPopup>();
            return;
        }

        AcceptButton.enabled = false;

        // Only the first gifts up to the gain limit are taken: with 5 gifts and room for 3, gifts
        // 0 to 2 are accepted and 2 stay.
        for(int i = 0, ii = Mathf.Min(_giftMessages.Count, _lifeManager.GetMaxGainAmount()); i < ii; i++)
        {
            SingletonComponent<SocialInteractionManager>.Instance.AcceptGift(_giftMessages[i]);
            var e = new ExchangeData(ExchangeType.Up, (int)ScoreType.Life, 1);
            _exchanges.Add(e);
            _exchangeManager.CommitExchange(e);
        }
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        var remainingGift = _exchanges.Count;
        // Walks from the last exchange down, so each callback removes the highest index still in
        // the list and the lower indices stay valid; the tweens share one duration, so they land
        // in the order they started.
        for(int i = _exchanges.Count - 1; i >= 0; i--)
        {
            var lifeTween = Instantiate(LifeTweenPrefab, transform);

            var index = i;

            // Counts the label down as each gift flies: with 5 gifts and 3 exchanges, i = 2, 1, 0
            // gives 4, 3, 2.
            remainingGift = _giftMessages.Count - (_exchanges.Count - index);
            CountLabel.text = remainingGift.ToString();

            Destroy(_socialFriendAvatars[_giftMessages[index]].gameObject);
            
            lifeTween.transform.DOJumpVertical(DropFloatController.Terminals[DropFloatTerminalType.Life].transform.position, 1f, 1, TweenDuration, false, false).OnComplete(() =>
            {
                _exchangeManager.SubmitExchange(_exchanges[index]);
                _exchanges.RemoveAt(index);
                Destroy(lifeTween.gameObject);
            });
            yield return new WaitForSeconds(TweenInterval);
        }
        // Drops the accepted gifts, the first 3 in that example, so the next round starts at index
        // 0.
        _giftMessages.RemoveRange(0, _giftMessages.Count - remainingGift);

        // Waits one tween length so the last tween has landed and _exchanges is empty before the
        // button comes back.
        yield return new WaitForSeconds(TweenDuration);
        
        if(remainingGift > 0)
        {
            AcceptButton.enabled = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        _exchanges.ForEach(e =>
        {
            _exchangeManager.SubmitExchange(e);
        });
    }

    /// <summary>
    /// Needs a non-empty list, since the label names the sender of the first gift; adding the same
    /// message twice makes the dictionary throw.
    /// </summary>
    public void SetData(List<FluxMessageInfo> giftMessages)
    {
        _giftMessages = giftMessages;

        foreach(var message in giftMessages)
        {
            var friendInfo = SingletonComponent<FriendManager>.Instance.GetFriend(message.senderId);
            SocialFriendAvatar friendAvatar = Instantiate(AvatarPrefab, AvatarContainer);
            friendAvatar.SetData(friendInfo);
            _socialFriendAvatars.Add(message, friendAvatar);
        }

        CountLabel.text = _giftMessages.Count.ToString();

        MessageLabel.SetData(_socialFriendAvatars[_giftMessages[0]].GetData());
    }

    /// <summary>
    /// Editor menu entry that commits five lives and plays the tweens without any gift message,
    /// then hides the item.
    /// </summary>
    [ContextMenu("TestTween")]
    void DebugTestTween()
    {
        for(int i = 0; i < 5; i++)
        {
            var e = new ExchangeData(ExchangeType.Up, (int)ScoreType.Life, 1);
            _exchangeManager.CommitExchange(e);
            _exchanges.Add(e);
        }
        StartCoroutine(DebugPlayAnimation());
    }

    public IEnumerator DebugPlayAnimation()
    {
        var dropTweens = new List<GameObject>();
        for(int i = _exchanges.Count - 1; i >= 0; i--)
        {
            var lifeTween = Instantiate(LifeTweenPrefab, transform);

            var index = i;
            lifeTween.transform.DOJumpVertical(DropFloatController.Terminals[DropFloatTerminalType.Life].transform.position, 1f, 1, TweenDuration, false, false).OnComplete(() =>
            {
                _exchangeManager.SubmitExchange(_exchanges[index]);
                _exchanges.RemoveAt(index);
                Destroy(lifeTween.gameObject);
            });
            yield return new WaitForSeconds(TweenInterval);
        }

        yield return new WaitForSeconds(TweenDuration);
        gameObject.SetActive(false);
    }
}
