// Stand-in for the Unity engine's SpriteAtlas, scenes, navigation status and the assertions namespace (plain headless replacement).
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
    public enum NavMeshPathStatus { }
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

// Named only in a `using` line: an internal marker keeps the namespace visible to other assemblies.
namespace UnityEngine.Assertions { internal static class UsingOnly { } }
