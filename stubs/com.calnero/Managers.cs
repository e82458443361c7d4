// Stand-in for the maker's com.calnero managers: base manager, timers, exchanges and inventory.
using System;
using System.Collections;
using System.Collections.Generic;
using com.calnero.core.assetloader.AssetLoaderService;
using FluxCore;
using Newtonsoft.Json;
using UnityEngine;

namespace com.calnero.managers
{
    internal interface IManagerReadiness
    {
        bool IsManagerReady();
    }

    public abstract class BaseManager<T> : SingletonComponent<T>, IManagerReadiness where T : MonoBehaviour
    {
        private bool _ready;

        public abstract void AddDelegate(ISubscriber subscriber);
        public abstract void RemoveDelegate(ISubscriber subscriber);
        protected abstract IEnumerator InitializeManager();

        protected void Start()
        {
            StartCoroutine(InitializeManager());
        }

        /// <summary>Waits one frame, so the scene's injection and every Awake have run.</summary>
        protected IEnumerator WaitForActivation()
        {
            yield return null;
        }

        public bool IsWaitingAnyAsset()
        {
            return AssetLoader.PendingCount > 0;
        }

        protected void SetManagerReady()
        {
            _ready = true;
            Debug.Log("[Manager] " + typeof(T).Name + " ready");
        }

        public bool IsManagerReady() => _ready;

        /// <summary>True when every other manager in the scene is ready.</summary>
        protected bool OtherManagersReady()
        {
            foreach (MonoBehaviour behaviour in FindObjectsOfType<MonoBehaviour>())
                if (behaviour != this && behaviour is IManagerReadiness manager && !manager.IsManagerReady())
                    return false;
            return true;
        }
    }

    public class ActiveTimeEntry
    {
        public string ownerName;
        public string key;
        public DateTime beginDate;
        public double durationSeconds;
    }

    public interface ITimeRegister
    {
        void onTimeFinish(string subscribeKey, int callTimes = 1);
    }

    /// <summary>Timer entries on the server clock, kept in PlayerPrefs under the owner's name; the clock is saved on quit.</summary>
    public class TimeManager : SingletonComponent<TimeManager>
    {
        private const string EntriesKey = "TimeManager.Entries";
        private List<ActiveTimeEntry> _loaded;
        private readonly List<ISubscriber> _subscribers = new List<ISubscriber>();

        private List<ActiveTimeEntry> Entries => _loaded ?? (_loaded = JsonConvert.DeserializeObject<List<ActiveTimeEntry>>(PlayerPrefs.GetString(EntriesKey, "[]")));

        public void AddDelegate(ISubscriber subscriber)
        {
            if (!_subscribers.Contains(subscriber))
                _subscribers.Add(subscriber);
        }

        public void RemoveDelegate(ISubscriber subscriber)
        {
            _subscribers.Remove(subscriber);
        }

        public void startTimeEntry(GameObject owner, string key, float seconds)
        {
            Entries.RemoveAll(e => e.ownerName == owner.name && e.key == key);
            Entries.Add(new ActiveTimeEntry { ownerName = owner.name, key = key, beginDate = Timestamp.GetServerDateTime(), durationSeconds = seconds });
            Save();
        }

        public ActiveTimeEntry getActiveEntry(GameObject owner, string key)
        {
            return Entries.Find(e => e.ownerName == owner.name && e.key == key);
        }

        public bool activeEntryExists(GameObject owner, string key)
        {
            return getActiveEntry(owner, key) != null;
        }

        private void Save()
        {
            PlayerPrefs.SetString(EntriesKey, JsonConvert.SerializeObject(Entries));
            PlayerPrefs.Save();
        }

        private void Update()
        {
            DateTime now = Timestamp.GetServerDateTime();
            List<ActiveTimeEntry> due = Entries.FindAll(e => e.beginDate.AddSeconds(e.durationSeconds) <= now);
            foreach (ActiveTimeEntry entry in due)
            {
                Entries.Remove(entry);
                Save();
                Debug.Log("[TimeManager] time up: " + entry.key);
                foreach (ISubscriber subscriber in _subscribers.ToArray())
                    if (subscriber is ITimeRegister register && !(subscriber is UnityEngine.Object o && o == null))
                        register.onTimeFinish(entry.key);
            }
        }

        private void OnApplicationQuit()
        {
            Timestamp.SaveForNextRun();
        }
    }
}

namespace com.calnero.managers.exchangeManager
{
    /// <summary>An amount of one Inventory score (ScoreType number; 3 = lives).</summary>
    [Serializable]
    public class ExchangeData
    {
        public ExchangeType Type;
        public int ScoreId;
        public int Amount;

        public ExchangeData() { }

        public ExchangeData(ExchangeType type, int scoreId, int amount)
        {
            Type = type;
            ScoreId = scoreId;
            Amount = amount;
        }
    }

    public class ExchangeManager
    {
        /// <summary>Exchanges reserved by CommitExchange and not yet submitted.</summary>
        public readonly List<ExchangeData> Committed = new List<ExchangeData>();

        public void CommitExchange(ExchangeData exchange)
        {
            Committed.Add(exchange);
            Debug.Log("[Exchange] committed " + exchange.Type + " score " + exchange.ScoreId + " " + exchange.Amount);
        }

        public void SubmitExchange(ExchangeData exchange)
        {
            Committed.Remove(exchange);
            DataManager.Instance.AddScore(exchange.ScoreId, exchange.Amount);
            Debug.Log("[Exchange] submitted " + exchange.Type + " score " + exchange.ScoreId + " " + exchange.Amount);
        }
    }

    [Serializable]
    public class SpinPackage
    {
        public Sprite Sprite;
        public string Text;
        public List<ExchangeData> Rewards = new List<ExchangeData>();
    }
}

namespace com.calnero.managers.inventoryManager
{
    public class InventoryManager
    {
        public int GetValue(ExchangeType type, ScoreType score)
        {
            return DataManager.Instance.GetScore((int)score);
        }
    }
}
