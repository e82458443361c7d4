// Stand-in for the maker's conditional asset bundle loader: bundles served from Resources/AssetBundles/<name>/, no download.
using System;
using System.Collections.Generic;
using com.calnero.core.assetloader.AssetLoaderService;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;

namespace Calnero.AssetBundles.ConditionalLoader
{
    [Serializable]
    public struct AssetBundleManagerSettings
    {
        public string AssetResolutionSuffix;
    }

    public class DownloadInfo { }

    public interface IDownloadConfirm { }

    /// <summary>Confirms every download (nothing is downloaded here).</summary>
    public class DownloadConfirmAlways : IDownloadConfirm { }

    public class DownloadConfirmFactory : Factory<DownloadInfo, IDownloadConfirm> { }

    public interface ILevelProvider { }

    public class LevelProviderTest : ILevelProvider { }

    public class AssetBundleManager
    {
        private readonly Dictionary<string, AssetBundle> _loaded = new Dictionary<string, AssetBundle>();

        /// <summary>Local bundles need no catalogue download, so the manager is ready once made.</summary>
        public bool IsReady() => true;

        /// <summary>Calls back on the next frame with the bundle, or null when Resources has no such bundle.</summary>
        public void GetAssetBundle(string bundleName, Action<AssetBundle> callback, string owner)
        {
            AssetLoaderRunner.Get().Later(() =>
            {
                if (!_loaded.TryGetValue(bundleName, out AssetBundle bundle))
                {
                    string folder = "AssetBundles/" + bundleName + "/";
                    TextAsset list = Resources.Load<TextAsset>(folder + bundleName);
                    if (list != null)
                    {
                        Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();
                        foreach (string name in JsonConvert.DeserializeObject<List<string>>(list.text))
                            assets[name] = Resources.Load<Sprite>(folder + name) ?? new Sprite { name = name };
                        _loaded[bundleName] = bundle = new AssetBundle(null, assets) { name = bundleName };
                    }
                }
                Debug.Log("[AssetBundle] " + bundleName + (bundle == null ? " missing" : " loaded") + " for " + owner);
                callback?.Invoke(bundle);
            });
        }
    }
}

namespace Calnero.AssetBundles.ConditionalLoader.Installer
{
    public class AssetBundleManagerInstaller : Installer<AssetBundleManagerInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<AssetBundleManager>().AsSingle();
        }
    }
}
