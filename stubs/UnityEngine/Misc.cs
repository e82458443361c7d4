// Stand-in for the Unity engine's SpriteAtlas, scenes, navigation status and assertions (plain headless replacement).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.U2D
{
    /// <summary>A named list of sprites; GetSprite gives a blank named sprite.</summary>
    public class SpriteAtlas : Object
    {
        readonly Dictionary<string, Sprite> m_Sprites = new Dictionary<string, Sprite>();
        public SpriteAtlas() { }
        public SpriteAtlas(IEnumerable<string> spriteNames) { foreach (var n in spriteNames) m_Sprites[n] = new Sprite { name = n }; }
        public Sprite GetSprite(string name) => name != null && m_Sprites.TryGetValue(name, out var s) ? s : null;
    }
}

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The one headless scene: its roots are every object without a parent.</summary>
    public struct Scene
    {
        public GameObject[] GetRootGameObjects() => Engine.s_Roots.Where(g => !g.m_DontDestroy).ToArray();
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) throw new AssertionException("Assertion failed. Value was False", message); }
        public static void IsNotNull(object value, string message = null) { if (value == null || value is Object o && o == null) throw new AssertionException("Assertion failed. Value was Null", message); }
    }
    public class AssertionException : Exception { public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { } }
}
