// The match-3 board is not part of this project: LevelManager and BoardManager are plain stand-ins that record the level loaded and play a board's start animation by calling back.
using System.Collections.Generic;
using FluxCore;
using Newtonsoft.Json;
using UnityEngine;

namespace Match3
{
    /// <summary>The levels from Resources/Data/Levels; records the level loaded.</summary>
    public class LevelManager : SingletonComponent<LevelManager>
    {
        private const string DataPath = "Data/Levels";

        private List<LevelInfo> _levels;

        public int LoadedLevel { get; private set; }

        public LevelInfo GetLevel(int levelNo)
        {
            if (_levels == null)
            {
                var text = Resources.Load<TextAsset>(DataPath);
                _levels = text == null ? new List<LevelInfo>() : JsonConvert.DeserializeObject<List<LevelInfo>>(text.text);
            }
            return _levels.Find(l => l.levelNo == levelNo);
        }

        public void LoadLevel(int levelNo, LevelType type)
        {
            LoadedLevel = levelNo;
            var info = GetLevel(levelNo);
            BoardManager.Instance.SetBoardCount(info != null ? info.boardCount : 1);
            Debug.Log("[Match3] level " + levelNo + " (" + type + ") loaded");
        }

        public void LoadNextLevel()
        {
            var next = GetLevel(LoadedLevel + 1);
            LoadLevel(LoadedLevel + 1, next != null ? next.type : LevelType.Normal);
        }
    }
}
