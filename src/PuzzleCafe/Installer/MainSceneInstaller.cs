/*
 * Builds the main scene in code and wires its dependency container. MainSceneInstaller creates the
 * canvases, camera, HUD, prompt overlay and MainSceneStart, then binds the shared managers and the
 * scene-only ones. EditorSceneManagersInstaller reuses the shared bindings for the cutscene
 * editor. MainSceneStart waits for the quest and food managers, loads all areas, registers every
 * map item's visuals for interaction, and then marks itself ready.
 */
using System;
using System.Collections;
using com.calnero.localization;
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.puzzlecafe;
using com.calnero.quest;
using com.calnero.quests;
using com.calnero.sounds;
using FluxCore;
using FluxCore.Dependency;
using FluxCore.Social;
using UnityEngine;
using Zenject;

namespace PuzzleCafe.Installer
{
    /// <summary>The main scene: its objects (canvases, camera, HUD, prompt, start) and bindings.</summary>
    public class MainSceneInstaller : MonoInstaller<MainSceneInstaller>
    {
        public override void InstallBindings()
        {
            // PopupManager.DefaultCanvas looks this object up by the name MainCanvas, so renaming
            // it leaves popups without a default parent.
            var mainCanvas = new GameObject("MainCanvas").transform;
            new GameObject("Canvas");
            new GameObject("WorldCanvas");
            // The MainCamera tag makes Camera.main return it, and a z of -10 puts it in front of
            // content at z 0.
            var camera = new GameObject("MainCamera") { tag = "MainCamera" };
            camera.transform.position = new Vector3(0, 0, -10);
            camera.AddComponent<Camera>();
            camera.AddComponent<IsometricCameraController>();
            new GameObject("GlobalExceptionHandler").AddComponent<GlobalExceptionHandler>();
            // The HUD and overlay live under MainCanvas, and the PromtOverlay binding below finds
            // this instance in the hierarchy.
            Instantiate(Resources.Load<GameObject>("Prefabs/MainUI/Hud"), mainCanvas).name = "Hud";
            Instantiate(Resources.Load<GameObject>("Prefabs/PromtOverlay"), mainCanvas).name = "PromtOverlay";
            new GameObject("MainSceneStart").AddComponent<MainSceneStart>();

            // Managers the editor scene also needs belong in BindManagers, because both scenes
            // call it.
            BindManagers(Container);
            Container.Bind<SessionCounter>().AsSingle().NonLazy();
            // FromNewComponentOnNewGameObject gives the manager its own GameObject, and NonLazy
            // creates it at startup even if nothing injects it.
            Container.Bind<CustomerManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<CharacterManager>().AsSingle().NonLazy();
            Container.Bind<SeatingManager>().AsSingle().NonLazy();
            Single<CustomerGroupManager>(Container);
            Container.Install<TaskCommandInstaller>();
            Container.Install<CutsceneInstaller>();
            Container.Bind<ItemDataManager>().AsSingle().NonLazy();
            Container.Bind<AreaDataManager>().AsSingle().NonLazy();
            Container.BindInterfacesAndSelfTo<AreaLoader>().AsSingle().NonLazy();
            Container.Bind<LocatorLoader>().AsSingle().NonLazy();
            Container.Bind<SkinSetDataManager>().AsSingle().NonLazy();
            Container.Bind<PromtOverlay>().FromComponentInHierarchy();
            Container.Bind<CSECutsceneDataHandler>().FromNewComponentOnNewGameObject().AsSingle();
            Container.Bind<CSETaskDataHandler>().FromNewComponentOnNewGameObject().AsSingle();
            Single<DialogManager>(Container);
            // Each signal must be declared before anything can fire or subscribe to it through
            // this container.
            Container.DeclareSignal<SkinSelectionSignal>();
            Container.DeclareSignal<NameEnterSignal>();
            Container.DeclareSignal<PetNameEnterSignal>();
            Container.DeclareSignal<CutsceneSignal>();
            Container.BindFactory<GameObject, GameObjectInjector.Factory>();
            Container.Bind<GameObjectInjector>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<SkinSelectionUIHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<UITweenHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
            Container.Bind<AtlasManager>().FromNewComponentOnNewGameObject().AsSingle();
            Single<ExtendedQuestManager>(Container);
            Single<ItemInteractionManager>(Container);
        }

        /// <summary>The managers every scene of the game injects (framework and game); the editor scene needs them too.</summary>
        public static void BindManagers(DiContainer container)
        {
            // Plain classes bound AsSingle are built by the container on first injection, unlike
            // the Single<T> ones below.
            container.Bind<PopupManager>().AsSingle();
            container.Bind<EpisodeDataManager>().AsSingle();
            container.Bind<CharacterInfoManager>().AsSingle();
            container.Bind<SoundManager>().AsSingle();
            container.Bind<InventoryManager>().AsSingle();
            container.Bind<ExchangeManager>().AsSingle();
            container.Bind<LifeManager>().AsSingle();
            Single<LogManager>(container);
            Single<DataManager>(container);
            Single<LocalizationManager>(container);
            Single<QuestManager>(container);
            Single<TimeManager>(container);
            Single<GameConfigurationManager>(container);
            Single<FoodManager>(container);
            Single<SkinInfoManager>(container);
            Single<FriendManager>(container);
            Single<SocialApiManager>(container);
            Single<SocialInteractionManager>(container);
        }

        static void Single<T>(DiContainer container) where T : MonoBehaviour
        {
            // With FromMethod and AsSingle, SingletonComponent<T>.Inject supplies the instance
            // once and it is reused. NonLazy resolves it when the container starts, even if no one
            // injects it.
            container.Bind<T>().FromMethod(SingletonComponent<T>.Inject).AsSingle().NonLazy();
        }
    }

    /// <summary>For the editor scene's context: binds the managers of MainSceneInstaller.BindManagers and creates the editor's start.</summary>
    public class EditorSceneManagersInstaller : MonoInstaller<EditorSceneManagersInstaller>
    {
        public override void InstallBindings()
        {
            // Creates the editor's start object, then binds the same shared managers as the main
            // scene.
            new GameObject("CutsceneEditor").AddComponent<CutsceneEditorStart>();
            MainSceneInstaller.BindManagers(Container);
        }
    }

    /// <summary>
    /// The main scene's start, a manager the quest manager waits for: once ExtendedQuestManager and FoodManager are ready it loads
    /// every area and registers each map item for taps, before the story's first events play.
    /// </summary>
    public class MainSceneStart : BaseManager<MainSceneStart>
    {
        [Inject] AreaLoader areaLoader;
        [Inject] AreaDataManager areaDataManager;
        [Inject] ExtendedQuestManager extendedQuestManager;
        [Inject] ItemInteractionManager itemInteractionManager;
        [Inject] FoodManager foodManager;

        /// <summary>
        /// Both methods are empty, so subscribing to this manager has no effect.
        /// </summary>
        public override void AddDelegate(ISubscriber subscriber) { }
        public override void RemoveDelegate(ISubscriber subscriber) { }

        protected override IEnumerator InitializeManager()
        {
            // WaitUntil checks the condition every frame until both managers report ready.
            yield return new WaitUntil(() => extendedQuestManager.IsManagerReady() && foodManager.IsManagerReady());
            // Areas must be loaded before GetMapArea can return their maps, and interaction must
            // be initialised before any item registers.
            areaLoader.LoadAllAreas();
            itemInteractionManager.Init();
            foreach (var area in areaDataManager.areaDataCollection.areaList)
            {
                var map = areaLoader.GetMapArea(area.templateName);
                // Areas with no loaded map are skipped instead of stopping registration.
                if (map == null) continue;
                foreach (var item in map.GetItemList()) Register(item);
            }
            // Set only after every item is registered, so anything waiting on this manager sees
            // complete interaction data.
            SetManagerReady();
        }

        void Register(MapItemBase item)
        {
            // An item without a visual controller gets no interaction at all.
            if (item.VisualController == null) return;
            var register = new InteractionItemRegister { name = item.name, mainController = item.VisualController };
            // Passing true registers inactive visuals too, including parts hidden at start.
            foreach (var visual in item.VisualController.GetComponentsInChildren<MapItemVisualBase>(true)) register.AddItem(visual);
            register.OnPressed = Log("tapped", item.name);
            register.OnHoldStart = Log("hold start", item.name);
            register.OnHoldEnd = Log("hold end", item.name);
            register.OnHoldAborted = Log("hold aborted", item.name);
            register.OnFocusLost = Log("focus lost", item.name);
            itemInteractionManager.Register(register);
        }

        static Action<IItemVisualBase> Log(string what, string itemName)
        {
            // The visual argument is ignored; the message names the item, as in "Map item X
            // tapped".
            return visual => Debug.Log("Map item " + itemName + " " + what);
        }
    }
}
