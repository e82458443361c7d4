// Stand-in for Zenject 5's installers and SceneContext (runs a scene's installers, injects the scene, initializes, disposes).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Zenject
{
	public abstract class Installer
	{
		[Inject] protected DiContainer Container { get; set; }
		public abstract void InstallBindings();
	}

	public abstract class Installer<TDerived> : Installer where TDerived : Installer<TDerived> { }

	public class MonoInstaller : MonoBehaviour
	{
		[Inject] protected DiContainer Container { get; set; }
		public virtual void InstallBindings() { throw new NotImplementedException(); }
	}

	public class MonoInstaller<TDerived> : MonoInstaller where TDerived : MonoInstaller<TDerived> { }

	public class SceneContext : MonoBehaviour
	{
		public List<MonoInstaller> Installers = new List<MonoInstaller>();
		public DiContainer Container { get; private set; }
		List<IDisposable> disposables = new List<IDisposable>();

		/// <summary>Installs, resolves the NonLazy bindings, injects the scene, then initializes the IInitializables in binding order.</summary>
		public void Run()
		{
			Container = new DiContainer();
			foreach (var installer in Installers)
			{
				Container.Inject(installer);
				installer.InstallBindings();
			}
			Container.ResolveRoots();
			Container.InjectScene();
			foreach (var i in Container.ResolveAllBound<IInitializable>()) i.Initialize();
			disposables = Container.ResolveAllBound<IDisposable>();
		}

		void OnDestroy()
		{
			foreach (var d in disposables)
			{
				try { d.Dispose(); }
				catch (Exception e) { Debug.LogException(e); }
			}
			disposables.Clear();
		}
	}
}
