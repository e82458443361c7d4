// Stand-in for the maker's FluxCore social layer: sign-in, friends and gift messages from a local file, sends recorded.
using System;
using System.Collections.Generic;
using FluxCore.DataGenerator;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace FluxCore.Social
{
    [Serializable]
    public class FluxMessageInfo
    {
        public string senderId;
    }

    [Serializable]
    public class FriendInfo
    {
        public string Id;
        public FluxCommonData CommonData = new FluxCommonData();
    }

    /// <summary>Resources/Social/SocialData.json.</summary>
    internal class SocialData
    {
        public bool SignedIn;
        public bool ReconnectNeeded;
        public List<FriendInfo> Friends = new List<FriendInfo>();
        public List<FluxMessageInfo> GiftRequests = new List<FluxMessageInfo>();
        public List<FluxMessageInfo> Gifts = new List<FluxMessageInfo>();

        public static SocialData Load()
        {
            TextAsset asset = Resources.Load<TextAsset>("Social/SocialData");
            return asset == null ? new SocialData() : JsonConvert.DeserializeObject<SocialData>(asset.text) ?? new SocialData();
        }
    }

    public class SocialApi
    {
        public VendorType Vendor;
        public bool IsActive;
        public bool isReconnectNeeded;
        public event Action OnLoginSuccess;

        /// <summary>Signs in at once (the sign-in service is a local stand-in).</summary>
        public void Login()
        {
            IsActive = true;
            isReconnectNeeded = false;
            Debug.Log("[Social] signed in with " + Vendor);
            OnLoginSuccess?.Invoke();
        }
    }

    public class SocialApiManager : SingletonComponent<SocialApiManager>
    {
        private SocialApi _facebook;

        /// <summary>Both facebook vendor ids give the same sign-in.</summary>
        public SocialApi getSocialApi(VendorType vendorType)
        {
            if (_facebook == null)
            {
                SocialData data = SocialData.Load();
                _facebook = new SocialApi { Vendor = VendorType.facebook, IsActive = data.SignedIn, isReconnectNeeded = data.ReconnectNeeded };
            }
            return _facebook;
        }
    }

    public class FriendManager : SingletonComponent<FriendManager>
    {
        private List<FriendInfo> _friends;

        public List<FriendInfo> Friends => _friends ?? (_friends = SocialData.Load().Friends);

        public FriendInfo GetFriend(string id)
        {
            return Friends.Find(f => f.Id == id);
        }

        public List<FriendInfo> LoadAllFriends()
        {
            return new List<FriendInfo>(Friends);
        }
    }

    public class SocialInteractionManager : SingletonComponent<SocialInteractionManager>
    {
        private SocialData _data;
        public readonly List<string> SentGifts = new List<string>();
        public readonly List<string> SentGiftRequests = new List<string>();
        public readonly List<FluxMessageInfo> AcceptedGifts = new List<FluxMessageInfo>();

        private SocialData Data => _data ?? (_data = SocialData.Load());
        public List<FluxMessageInfo> GiftRequests => Data.GiftRequests;
        public List<FluxMessageInfo> Gifts => Data.Gifts;

        public List<FluxMessageInfo> GetGiftRequestMessages() => new List<FluxMessageInfo>(GiftRequests);
        public List<FluxMessageInfo> GetGiftMessages() => new List<FluxMessageInfo>(Gifts);
        public List<FriendInfo> GetGiftSendableFriends() => FriendManager.Instance.LoadAllFriends();
        public List<FriendInfo> GetGiftAskableFriends() => FriendManager.Instance.LoadAllFriends();

        public void AcceptGift(FluxMessageInfo message)
        {
            Gifts.Remove(message);
            AcceptedGifts.Add(message);
            Debug.Log("[Social] accepted gift from " + message.senderId);
        }

        /// <summary>Answers each request with a gift to its sender.</summary>
        public void AcceptAllGiftRequests(List<FluxMessageInfo> messages)
        {
            foreach (FluxMessageInfo message in messages)
            {
                GiftRequests.Remove(message);
                SentGifts.Add(message.senderId);
                Debug.Log("[Social] sent gift to " + message.senderId);
            }
        }

        public void SendGiftToAll(List<FriendInfo> friends)
        {
            foreach (FriendInfo friend in friends)
            {
                SentGifts.Add(friend.Id);
                Debug.Log("[Social] sent gift to " + friend.Id);
            }
        }

        public void SendGiftRequestToAll(List<FriendInfo> friends)
        {
            foreach (FriendInfo friend in friends)
            {
                SentGiftRequests.Add(friend.Id);
                Debug.Log("[Social] sent gift request to " + friend.Id);
            }
        }
    }

    public class SocialFriendAvatar : MonoBehaviour
    {
        private FriendInfo _friend;

        public void SetData(FriendInfo friend)
        {
            _friend = friend;
        }

        public FriendInfo GetData() => _friend;
    }

    public class SocialFriendNameLabel : MonoBehaviour
    {
        public void SetData(FriendInfo friend)
        {
            Text text = GetComponent<Text>();
            if (text == null)
                text = gameObject.AddComponent<Text>();
            text.text = friend == null || friend.CommonData == null ? "" : friend.CommonData.Name;
        }
    }
}
