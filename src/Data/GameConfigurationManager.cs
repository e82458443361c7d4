/*
 * Serves integer settings from one JSON object that maps keys to integers. The first call loads
 * and parses the asset, and later calls read the cached dictionary; a missing asset gives an empty
 * one.
 */
using System.Collections.Generic;
using FluxCore;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>Integer settings from Resources/Configurations/GameConfiguration; a missing key gives the default.</summary>
public class GameConfigurationManager : SingletonComponent<GameConfigurationManager>
{
    private const string ConfigPath = "Configurations/GameConfiguration";

    private Dictionary<string, int> _config;

    public int GetIntConfiguration(string key, int defaultValue = 0)
    {
        if (_config == null)
        {
            var text = Resources.Load<TextAsset>(ConfigPath);
            _config = text == null ? new Dictionary<string, int>() : JsonConvert.DeserializeObject<Dictionary<string, int>>(text.text);
        }
        // An absent key returns the caller's default: GetIntConfiguration("MaxLevel") gives 0 when
        // the configuration has no MaxLevel entry.
        return _config.TryGetValue(key, out var value) ? value : defaultValue;
    }
}
