// Stand-in for the maker's FluxCore SingletonComponent (the scene's component, created on demand).
using UnityEngine;
using Zenject;

namespace FluxCore
{
    public class SingletonComponent<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<T>();
                    if (_instance == null)
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                return _instance;
            }
        }

        /// <summary>FromMethod factory for installers: the instance, injected by the container.</summary>
        public static T Inject(InjectContext ctx)
        {
            T instance = Instance;
            ctx.Container.Inject(instance);
            return instance;
        }

        /// <summary>True when an instance lives in the scene (never creates one).</summary>
        internal static bool HasInstance => _instance != null || FindObjectOfType<T>() != null;
    }
}
