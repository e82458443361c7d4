/*
 * Looks up episodes by id from a JSON text asset. The first lookup reads and parses the asset, and
 * every later call reuses the cached list.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class EpisodeData
{
    public int id;
    public string name;
}

/// <summary>The episodes from Resources/Data/Episodes: id and name key.</summary>
public class EpisodeDataManager
{
    private const string DataPath = "Data/Episodes";

    private List<EpisodeData> _episodes;

    public EpisodeData GetEpisodeById(int id)
    {
        // A missing asset leaves an empty list, so every lookup then returns null.
        if (_episodes == null)
        {
            var text = Resources.Load<TextAsset>(DataPath);
            _episodes = text == null ? new List<EpisodeData>() : JsonConvert.DeserializeObject<List<EpisodeData>>(text.text);
        }
        // Find returns the first episode with a matching id, so any later duplicates are never
        // returned.
        return _episodes.Find(e => e.id == id);
    }
}
