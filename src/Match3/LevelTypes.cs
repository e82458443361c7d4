using System;

namespace Match3
{
    public enum LevelType { Normal, Boss }

    public enum LevelDifficultyType { NormalLevel, HardLevel, SuperHardLevel }

    public enum TestGroup { ABCD }

    public enum BoosterType { Hammer, RainbowHammer, Rainbow, DoublePlanes, BombAndFirework }

    [Serializable]
    public class LevelInfo
    {
        public int levelNo;
        public string group;
        public LevelDifficultyType difficultyType;
        public LevelType type;
        public int boardCount = 1;
    }

    [Serializable]
    public class OutOfMovesOfferInfo
    {
        public int moveAmount;
        public int planeAmount;
        public int fireworkAmount;
        public int bombAmount;
        public int rainbowAmount;
    }

    /// <summary>One goal of a level: a drop type and how many of it are collected out of the goal.</summary>
    [Serializable]
    public class TargetModel
    {
        public string dropType;
        public int current;
        public int goal;
    }
}
