using System;
using System.Linq;
using Zenject;

namespace PuzzleCafe.Installer
{
    /// <summary>Task commands: data (loaded when first resolved), controller, factory, and every TaskCommand class by type.</summary>
    public class TaskCommandInstaller : Installer<TaskCommandInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<TaskCommandDataManager>().FromMethod(ctx => { var m = new TaskCommandDataManager(); m.Init(); return m; }).AsSingle();
            Container.Bind<TaskCommandController>().FromMethod(ctx => { var c = ctx.Container.Instantiate<TaskCommandController>(); c.Init(); return c; }).AsSingle();
            Container.BindFactory<string, TaskCommand, TaskCommandController.Factory>();
            BindAllTransient<TaskCommand>(Container);
        }

        /// <summary>Binds each concrete subclass of T in the game assembly, so factories resolve them by type name.</summary>
        internal static void BindAllTransient<T>(DiContainer container)
        {
            foreach (Type type in typeof(T).Assembly.GetTypes().Where(t => !t.IsAbstract && typeof(T).IsAssignableFrom(t)))
                container.Bind(type).AsTransient();
        }
    }

    /// <summary>Cutscenes: data, manager, factory, every CutsceneCommand class by type, and the item data's load.</summary>
    public class CutsceneInstaller : Installer<CutsceneInstaller>
    {
        public override void InstallBindings()
        {
            Container.Bind<CutsceneDataManager>().AsSingle();
            Container.Bind<CutsceneManager>().AsSingle().NonLazy();
            Container.BindFactory<string, CutsceneCommand, CutsceneCommand.Factory>();
            TaskCommandInstaller.BindAllTransient<CutsceneCommand>(Container);
            Container.BindInterfacesTo<ItemDataStarter>().AsSingle();
        }

        /// <summary>Loads the scene's ItemDataManager (bound by the scene installer) at scene start.</summary>
        class ItemDataStarter : IInitializable
        {
            [Inject] DiContainer container;

            public void Initialize()
            {
                var items = container.TryResolve<ItemDataManager>();
                if (items != null && items.itemDataCollection == null) items.Init();
            }
        }
    }
}
