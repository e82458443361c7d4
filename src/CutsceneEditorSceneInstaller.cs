/*
 * Sets up Zenject bindings for the cutscene editor scene. The data managers, the loaders and the
 * cutscene and task tooling are bound as single instances, and most of them are created when the
 * container starts because they are NonLazy. Some managers come from existing scene singletons
 * rather than new objects. The signals used by the skin, name and cutscene flows are declared
 * here.
 */
using com.calnero.tasking.commandTasks;
using FluxCore;
using FluxCore.Dependency;
using PuzzleCafe.Installer;
using UnityEngine;
using Zenject;

public class CutsceneEditorSceneInstaller : MonoInstaller<MainSceneInstaller>
{
	public override void InstallBindings()
	{
		// FromNewComponentOnNewGameObject creates a fresh GameObject that carries the component,
		// instead of searching the scene for one.
		Container.Bind<CustomerManager>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
		Container.Bind<CharacterManager>().AsSingle().NonLazy();
		Container.Bind<SeatingManager>().AsSingle().NonLazy();
		// This reuses the scene's existing singleton instance, so the container does not create a
		// second CustomerGroupManager.
		Container.Bind<CustomerGroupManager>().FromInstance(SingletonComponent<CustomerGroupManager>.Instance).AsSingle().NonLazy();
		Container.Install<TaskCommandInstaller>();
		Container.Install<CutsceneInstaller>();

		Container.Bind<ItemDataManager>().AsSingle().NonLazy();
		Container.Bind<AreaDataManager>().AsSingle().NonLazy();
		Container.BindInterfacesAndSelfTo<com.calnero.puzzlecafe.AreaLoader>().AsSingle().NonLazy();
		Container.Bind<LocatorLoader>().AsSingle().NonLazy();
		Container.Bind<SkinSetDataManager>().AsSingle().NonLazy();
        
        // This is looked up in the scene hierarchy when it is resolved. It has no AsSingle, unlike
        // the bindings around it.
        Container.Bind<PromtOverlay>().FromComponentInHierarchy();
		
		Container.Bind<CSECutsceneDataHandler>().FromNewComponentOnNewGameObject().AsSingle();
		Container.Bind<CSETaskDataHandler>().FromNewComponentOnNewGameObject().AsSingle();
        
		// The instance is supplied by SingletonComponent<DialogManager>.Inject, the same pattern
		// used for the quest and item interaction managers below.
		Container.Bind<DialogManager>().FromMethod(SingletonComponent<DialogManager>.Inject).AsSingle().NonLazy();
		
		Container.DeclareSignal<SkinSelectionSignal>();
		Container.DeclareSignal<NameEnterSignal>();
		Container.DeclareSignal<PetNameEnterSignal>();
		Container.DeclareSignal<CutsceneSignal>();

		Container.BindFactory<GameObject, GameObjectInjector.Factory>();

		Container.Bind<GameObjectInjector>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
		Container.Bind<SkinSelectionUIHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
		Container.Bind<UITweenHelper>().FromNewComponentOnNewGameObject().AsSingle().NonLazy();
        Container.Bind<AtlasManager>().FromNewComponentOnNewGameObject().AsSingle();
        Container.Bind<ExtendedQuestManager>().FromMethod(SingletonComponent<ExtendedQuestManager>.Inject).AsSingle().NonLazy();
		Container.Bind<ItemInteractionManager>().FromMethod(SingletonComponent<ItemInteractionManager>.Inject).AsSingle().NonLazy();


	}
}
