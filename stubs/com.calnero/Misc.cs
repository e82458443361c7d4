// Stand-in for the maker's small com.calnero helpers: sounds, cursor, sprite paths, vendor connect button.
using System;
using System.Collections.Generic;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;

namespace com.calnero.sounds
{
    /// <summary>No audio device: a played sound is logged and recorded.</summary>
    public class SoundManager
    {
        public readonly List<string> Played = new List<string>();

        public void PlaySound(string soundId)
        {
            Played.Add(soundId);
            Debug.Log("[Sound] " + soundId);
        }
    }
}

namespace com.calnero.utils
{
    public static class Utils
    {
        public static Vector3 GetCursorPos() => Input.mousePosition;
    }
}

namespace com.calnero.IL2CPPUtils
{
    [Serializable]
    public class SpritePath
    {
        public string SpriteName;
    }
}

namespace com.calnero.winway
{
    /// <summary>Signs in with its vendor when the Button on its object is clicked.</summary>
    public class VendorConnectionButton : MonoBehaviour
    {
        public VendorType Vendor = VendorType.facebook;

        private void Start()
        {
            Button button = GetComponent<Button>();
            if (button != null)
                button.onClick.AddListener(() => SocialApiManager.Instance.getSocialApi(Vendor).Login());
        }
    }
}
