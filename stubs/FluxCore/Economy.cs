// Stand-in for the maker's FluxCore economy helpers: exchange and score kinds, lives, store link, server time.
using System;
using System.Globalization;
using UnityEngine;

namespace FluxCore
{
    public enum ExchangeType { Up, GameCurrency }

    /// <summary>The Inventory Score key of each kind.</summary>
    public enum ScoreType { Coin = 1, Diamond = 2, Life = 3 }

    /// <summary>Lives are the Inventory score "3".</summary>
    public class LifeManager
    {
        public int MaxLives = 5;
        public bool IsLimitless;

        public int Lives => DataManager.Instance.GetScore((int)ScoreType.Life);

        public int GetMaxGainAmount()
        {
            return Math.Max(0, MaxLives - Lives);
        }
    }

    public static class StoreHelper
    {
        public const string StoreUrl = "market://details?id=com.example.game";

        public static void OpenStoreLink()
        {
            Application.OpenURL(StoreUrl);
        }
    }

    /// <summary>Server time follows the engine clock from where the last run left it (saved on quit), from a fixed start date.</summary>
    public static class Timestamp
    {
        public static readonly DateTime StartDate = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private const string SavedKey = "Timestamp.ServerSeconds";

        private static double SavedSeconds => double.Parse(PlayerPrefs.GetString(SavedKey, "0"), CultureInfo.InvariantCulture);

        public static DateTime GetServerDateTime()
        {
            return StartDate.AddSeconds(SavedSeconds + Time.time);
        }

        /// <summary>Keeps the clock for the next run; the run ends after it.</summary>
        public static void SaveForNextRun()
        {
            PlayerPrefs.SetString(SavedKey, (SavedSeconds + Time.time).ToString("R", CultureInfo.InvariantCulture));
        }
    }
}

namespace FluxCore.Adaptors
{
    public class TimeSpanUI : MonoBehaviour
    {
        public void SetTimeSpan(TimeSpan span)
        {
            UnityEngine.UI.Text text = GetComponent<UnityEngine.UI.Text>();
            if (text == null)
                text = gameObject.AddComponent<UnityEngine.UI.Text>();
            if (span < TimeSpan.Zero)
                span = TimeSpan.Zero;
            text.text = string.Format("{0:00}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds);
        }
    }
}

namespace FluxCore.Dependency
{
    /// <summary>Scene helper whose Factory makes GameObjects through the container.</summary>
    public class GameObjectInjector : MonoBehaviour
    {
        public class Factory : Zenject.Factory<GameObject> { }
    }
}
