// The match-3 board is not part of this project: LevelManager and BoardManager are plain stand-ins that record the level loaded and play a board's start animation by calling back.
using System;
using UnityEngine;

namespace Match3
{
    /// <summary>The boards of the loaded level.</summary>
    public class BoardManager
    {
        private static BoardManager _instance;
        public static BoardManager Instance => _instance ?? (_instance = new BoardManager());

        public int BoardCount { get; private set; } = 1;
        public int AnimationsPlayed { get; private set; }

        public void SetBoardCount(int count)
        {
            BoardCount = count;
        }

        public bool IsMultipleBoard()
        {
            return BoardCount > 1;
        }

        public void StartMultipleBoardAnimation(Action onComplete)
        {
            AnimationsPlayed++;
            Debug.Log("[Match3] multiple board animation (" + BoardCount + " boards)");
            onComplete?.Invoke();
        }
    }
}
