// Stand-in for the maker's asset loader service (collections read from Resources, answered on a later frame).
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.calnero.core.assetloader.AssetLoaderService
{
    public static class AssetLoader
    {
        /// <summary>Reads still waiting for their frame.</summary>
        public static int PendingCount => AssetLoaderRunner.Current == null ? 0 : AssetLoaderRunner.Current.Pending;

        public static void ReadCollection<T>(string name, Action<T> callback) where T : Object
        {
            AssetLoaderRunner.Get().Later(() =>
            {
                T collection = Resources.Load<T>("AssetLoader/Collections/" + name);
                if (collection == null)
                    Debug.LogWarning("[AssetLoader] collection " + name + " not found");
                callback?.Invoke(collection);
            });
        }
    }

    /// <summary>Hidden object whose coroutines answer the reads on the next frame.</summary>
    internal class AssetLoaderRunner : MonoBehaviour
    {
        internal static AssetLoaderRunner Current;
        internal int Pending;

        internal static AssetLoaderRunner Get()
        {
            if (Current == null)
            {
                GameObject go = new GameObject("AssetLoaderRunner");
                DontDestroyOnLoad(go);
                Current = go.AddComponent<AssetLoaderRunner>();
            }
            return Current;
        }

        internal void Later(Action action)
        {
            Pending++;
            StartCoroutine(Run(action));
        }

        private IEnumerator Run(Action action)
        {
            yield return null;
            Pending--;
            action();
        }
    }
}
