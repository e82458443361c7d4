/*
 * Installs the asset bundle manager and binds its settings after choosing a resolution suffix. It
 * also binds a download confirmation that always accepts and LevelProviderTest as the level
 * provider.
 */
using com.calnero.networking;
using FluxCore;
using FluxCore.Dependency;
using Calnero.AssetBundles.ConditionalLoader;
using Calnero.AssetBundles.ConditionalLoader.Installer;
using UnityEngine;
using Zenject;

namespace PuzzleCafe.Installer
{
    public class AssetBundleInstaller : MonoInstaller<AssetBundleInstaller>
    {
        public AssetBundleManagerSettings BundleSettings;

        public override void InstallBindings()
        {
            Container.Install<AssetBundleManagerInstaller>();

            // The suffix is written before the settings are bound, so anything that resolves them
            // sees the chosen suffix.
            SetResolution(ref BundleSettings);
            Container.Bind<AssetBundleManagerSettings>().FromInstance(BundleSettings);

            Container.BindFactory<DownloadInfo, IDownloadConfirm, DownloadConfirmFactory>().To<DownloadConfirmAlways>();

            Container.Bind<ILevelProvider>().To<LevelProviderTest>().AsSingle();
        }

        void SetResolution(ref AssetBundleManagerSettings settings)
        {
            // The comparison is strict; for example, a height of 1080 gives "hd", while 800 gives
            // "sd".
            settings.AssetResolutionSuffix = Screen.currentResolution.height > 800 ? "hd" : "sd";
        }
    }
}
