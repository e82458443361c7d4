// Stand-in for the maker's FluxCore player data (kept as JSON in PlayerPrefs; no cloud server).
using System;
using System.Collections.Generic;
using FluxCore.DataGenerator;
using Newtonsoft.Json;
using UnityEngine;

namespace FluxCore.DataGenerator
{
    [Serializable]
    public class SerializableData { }

    [Serializable]
    public class FluxCommonData : SerializableData
    {
        public string Name = "";
        public string PetName = "";
        public int Level = 1;
    }

    /// <summary>Score by ScoreType number: "1" coins, "2" diamonds, "3" lives.</summary>
    [Serializable]
    public class FluxInventoryData : SerializableData
    {
        public Dictionary<string, int> Score = new Dictionary<string, int> { { "1", 0 }, { "2", 0 }, { "3", 5 } };
    }
}

namespace FluxCore
{
    public class DataManager : SingletonComponent<DataManager>
    {
        private const string KeyPrefix = "FluxData.";
        public bool enableSendData = true;
        private readonly Dictionary<string, SerializableData> _data = new Dictionary<string, SerializableData>();

        public T GetFluxData<T>(string name) where T : SerializableData, new()
        {
            if (_data.TryGetValue(name, out SerializableData cached) && cached is T hit)
                return hit;
            string json = PlayerPrefs.GetString(KeyPrefix + name, "");
            T data = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<T>(json);
            data = data ?? new T();
            _data[name] = data;
            return data;
        }

        /// <summary>Writes every loaded data object to PlayerPrefs and saves them.</summary>
        public void Save()
        {
            foreach (KeyValuePair<string, SerializableData> pair in _data)
                PlayerPrefs.SetString(KeyPrefix + pair.Key, JsonConvert.SerializeObject(pair.Value));
            PlayerPrefs.Save();
            if (enableSendData)
                Debug.Log("[DataManager] saved " + string.Join(",", _data.Keys) + " (sent to the local server stand-in)");
        }

        internal int GetScore(int scoreType)
        {
            return GetFluxData<FluxInventoryData>("Inventory").Score.TryGetValue(scoreType.ToString(), out int v) ? v : 0;
        }

        internal void AddScore(int scoreType, int amount)
        {
            FluxInventoryData inventory = GetFluxData<FluxInventoryData>("Inventory");
            inventory.Score[scoreType.ToString()] = GetScore(scoreType) + amount;
            Save();
        }
    }
}
