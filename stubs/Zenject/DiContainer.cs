// Stand-in for Zenject 5's DiContainer: bindings, resolution and [Inject] member injection by reflection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zenject
{
	public class DiContainer
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, List<MemberInfo>> injectMembers = new Dictionary<Type, List<MemberInfo>>();

		readonly List<Binding> bindings = new List<Binding>();
		readonly Dictionary<Type, List<Binding>> byContract = new Dictionary<Type, List<Binding>>();
		readonly Dictionary<Type, object> singles = new Dictionary<Type, object>();
		readonly HashSet<object> injected = new HashSet<object>(ReferenceEqualityComparer.Instance);
		readonly HashSet<Type> constructing = new HashSet<Type>();

		public DiContainer() { Bind<DiContainer>().FromInstance(this); }

		Binding AddBinding(Type concrete, IEnumerable<Type> contracts)
		{
			var b = new Binding { Concrete = concrete };
			foreach (var c in contracts)
			{
				b.Contracts.Add(c);
				if (!byContract.TryGetValue(c, out var list)) byContract[c] = list = new List<Binding>();
				list.Add(b);
			}
			bindings.Add(b);
			return b;
		}

		public FromBinder<T> Bind<T>() => new FromBinder<T>(AddBinding(typeof(T), new[] { typeof(T) }));
		public FromBinder<object> Bind(Type type) => new FromBinder<object>(AddBinding(type, new[] { type }));
		public FromBinder<T> BindInterfacesAndSelfTo<T>() => new FromBinder<T>(AddBinding(typeof(T), typeof(T).GetInterfaces().Append(typeof(T))));
		public FromBinder<T> BindInterfacesTo<T>() => new FromBinder<T>(AddBinding(typeof(T), typeof(T).GetInterfaces()));

		public void Install<TInstaller>() where TInstaller : Installer => Instantiate<TInstaller>().InstallBindings();

		/// <summary>One signal instance per container, injected on first use.</summary>
		public void DeclareSignal<TSignal>() => Bind<TSignal>().AsCached();

		public FactoryToBinder<TContract> BindFactory<TContract, TFactory>() where TFactory : Factory<TContract>
			=> BindFactory<TContract>(typeof(TFactory));
		public FactoryToBinder<TContract> BindFactory<TParam1, TContract, TFactory>() where TFactory : Factory<TParam1, TContract>
			=> BindFactory<TContract>(typeof(TFactory));

		FactoryToBinder<TContract> BindFactory<TContract>(Type factory)
		{
			var b = AddBinding(factory, new[] { factory });
			b.Scope = BindScope.Cached;
			b.Product = typeof(TContract);
			return new FactoryToBinder<TContract>(b);
		}

		public T Resolve<T>() => (T)Resolve(typeof(T), false);
		public object Resolve(Type type) => Resolve(type, false);
		public T TryResolve<T>() where T : class => (T)Resolve(typeof(T), true);

		object Resolve(Type type, bool optional)
		{
			// With several bindings for the type, the first one added wins; Zenject throws when a
			// single-value resolve finds more than one match.
			if (byContract.TryGetValue(type, out var list) && list.Count > 0) return Provide(list[0]);
			if (optional) return null;
			throw new ZenjectException("Unable to resolve type '" + type + "': it has no binding.");
		}

		object Provide(Binding b)
		{
			if (b.HasValue) return b.Value;
			bool single = b.Scope == BindScope.Single && b.Kind == BindKind.New;
			if (single && singles.TryGetValue(b.Concrete, out var shared)) return shared;
			Action<object> keep = o =>
			{
				if (single) singles[b.Concrete] = o;
				if (b.Scope != BindScope.Transient) { b.Value = o; b.HasValue = true; }
			};
			object result;
			switch (b.Kind)
			{
				case BindKind.Instance:
					result = b.Instance; keep(result); InjectOnce(result);
					break;
				case BindKind.Method:
					result = b.Method(new InjectContext(this)); keep(result);
					break;
				case BindKind.Hierarchy:
					result = Object.FindObjectOfType(b.Concrete, true);
					if (result == null) throw new ZenjectException("No component of type '" + b.Concrete + "' in the scene.");
					keep(result); InjectOnce(result);
					break;
				default:
					result = Create(b.Concrete, null, keep, b.Product);
					break;
			}
			return result;
		}

		public T Instantiate<T>(params object[] args) => (T)Create(typeof(T), args, null, null);
		public object Instantiate(Type type, params object[] args) => Create(type, args, null, null);

		/// <summary>Creates, hands the instance to keep (so circular field injection finds it), then injects.</summary>
		object Create(Type type, object[] args, Action<object> keep, Type product)
		{
			var extras = args == null ? new List<object>() : args.ToList();
			if (typeof(Component).IsAssignableFrom(type))
			{
				var go = new GameObject(type.Name);
				go.SetActive(false);
				var comp = go.AddComponent(type);
				keep?.Invoke(comp);
				Inject(comp, extras);
				go.SetActive(true);
				return comp;
			}
			if (type.IsAbstract || type.IsInterface) throw new ZenjectException("Unable to instantiate abstract type '" + type + "'.");
			if (!constructing.Add(type)) throw new ZenjectException("Circular dependency in the constructor of '" + type + "'.");
			object obj;
			try
			{
				var ctor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.OrderByDescending(c => c.IsDefined(typeof(InjectAttribute))).ThenBy(c => c.GetParameters().Length).FirstOrDefault();
				obj = ctor == null ? Activator.CreateInstance(type)
					: ctor.Invoke(BindingFlags.DoNotWrapExceptions, null, ctor.GetParameters().Select(p => Param(p, extras)).ToArray(), null);
			}
			finally { constructing.Remove(type); }
			keep?.Invoke(obj);
			if (obj is FactoryBase factory) { factory.container = this; factory.concrete = product ?? type; }
			Inject(obj, extras);
			return obj;
		}

		object Arg(Type type, List<object> extras, bool optional)
		{
			// Extra arguments are matched by type, first fit, and each is consumed once; any never
			// used are silently dropped, whereas Zenject throws for unnecessary parameters.
			int i = extras == null ? -1 : extras.FindIndex(type.IsInstanceOfType);
			if (i < 0) return Resolve(type, optional);
			var arg = extras[i];
			extras.RemoveAt(i);
			return arg;
		}

		object Param(ParameterInfo p, List<object> extras)
		{
			bool optional = p.IsOptional || (p.GetCustomAttribute<InjectAttribute>()?.Optional ?? false);
			var v = Arg(p.ParameterType, extras, optional);
			return v == null && p.HasDefaultValue ? p.DefaultValue : v;
		}

		public void Inject(object obj) => Inject(obj, null);

		void Inject(object obj, List<object> extras)
		{
			injected.Add(obj);
			foreach (var m in InjectMembers(obj.GetType()))
			{
				bool optional = m.GetCustomAttribute<InjectAttribute>().Optional;
				if (m is FieldInfo f) { var v = Arg(f.FieldType, extras, optional); if (v != null) f.SetValue(obj, v); }
				else if (m is PropertyInfo p) { var v = Arg(p.PropertyType, extras, optional); if (v != null) p.SetValue(obj, v); }
				else if (m is MethodInfo mi)
					mi.Invoke(obj, BindingFlags.DoNotWrapExceptions, null, mi.GetParameters().Select(x => Param(x, extras)).ToArray(), null);
			}
		}

		void InjectOnce(object obj)
		{
			if (obj != null && !injected.Contains(obj)) Inject(obj, null);
		}

		/// <summary>[Inject] fields and properties, then methods; base classes first.</summary>
		static List<MemberInfo> InjectMembers(Type t)
		{
			lock (injectMembers)
			{
				if (injectMembers.TryGetValue(t, out var list)) return list;
				var all = t.BaseType == null ? new List<MemberInfo>() : new List<MemberInfo>(InjectMembers(t.BaseType));
				all.AddRange(t.GetFields(Members).Cast<MemberInfo>().Concat(t.GetProperties(Members)).Concat(t.GetMethods(Members))
					.Where(m => m.IsDefined(typeof(InjectAttribute))));
				return injectMembers[t] = all.OrderBy(m => m is MethodInfo).ToList();
			}
		}

		public void InjectGameObject(GameObject gameObject)
		{
			foreach (var mb in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Inject(mb, null);
		}

		/// <summary>Clones the prefab inactive, injects the clone's components, then activates it (as Zenject does).</summary>
		public GameObject InstantiatePrefab(Object prefab, Transform parent = null)
		{
			var source = prefab as GameObject ?? ((Component)prefab).gameObject;
			bool wasActive = source.activeSelf;
			if (wasActive) source.SetActive(false);
			GameObject clone;
			try { clone = parent == null ? Object.Instantiate(source) : Object.Instantiate(source, parent); }
			finally { if (wasActive) source.SetActive(true); }
			InjectGameObject(clone);
			if (wasActive) clone.SetActive(true);
			return clone;
		}

		internal void ResolveRoots()
		{
			foreach (var b in bindings.ToList())
				if (b.Kind == BindKind.Instance) InjectOnce(b.Instance);
			foreach (var b in bindings.ToList())
				if (b.NonLazy) Provide(b);
		}

		/// <summary>Injects the scene's MonoBehaviours (inactive too) that have [Inject] members and were not injected yet.</summary>
		internal void InjectScene()
		{
			foreach (var mb in Object.FindObjectsOfType<MonoBehaviour>(true))
				if (InjectMembers(mb.GetType()).Count > 0) InjectOnce(mb);
		}

		internal List<T> ResolveAllBound<T>()
			=> bindings.Where(b => b.Contracts.Contains(typeof(T))).ToList().Select(Provide).Distinct(ReferenceEqualityComparer.Instance).OfType<T>().ToList();
	}
}
