// Stand-in for Zenject 5's fluent binders (Bind<T>() ... To, From*, As*, NonLazy; BindFactory ... To).
using System;
using System.Collections.Generic;

namespace Zenject
{
	internal enum BindKind { New, Instance, Method, Hierarchy }
	internal enum BindScope { Transient, Single, Cached }

	internal class Binding
	{
		public readonly List<Type> Contracts = new List<Type>();
		public Type Concrete, Product;
		public BindKind Kind;
		public BindScope Scope;
		public object Instance, Value;
		public Func<InjectContext, object> Method;
		public bool NonLazy, HasValue;
	}

	public class FromBinder<TContract>
	{
		internal readonly Binding binding;
		internal FromBinder(Binding binding) { this.binding = binding; }

		public FromBinder<TContract> To<TConcrete>() where TConcrete : TContract { binding.Concrete = typeof(TConcrete); return this; }
		public FromBinder<TContract> FromInstance(TContract instance) { binding.Kind = BindKind.Instance; binding.Instance = instance; return this; }
		public FromBinder<TContract> FromMethod(Func<InjectContext, TContract> method) { binding.Kind = BindKind.Method; binding.Method = ctx => method(ctx); return this; }
		/// <summary>New inactive GameObject named after the type; the component is added, injected, then the object activated.</summary>
		public FromBinder<TContract> FromNewComponentOnNewGameObject() { binding.Kind = BindKind.New; return this; }
		public FromBinder<TContract> FromComponentInHierarchy() { binding.Kind = BindKind.Hierarchy; return this; }
		/// <summary>
		/// This stub shares one object per concrete type only for bindings that create new objects,
		/// unlike Zenject's AsSingle, which shares across every kind of binding.
		/// </summary>
		public FromBinder<TContract> AsSingle() { binding.Scope = BindScope.Single; return this; }
		public FromBinder<TContract> AsCached() { binding.Scope = BindScope.Cached; return this; }
		public FromBinder<TContract> AsTransient() { binding.Scope = BindScope.Transient; return this; }
		public FromBinder<TContract> NonLazy() { binding.NonLazy = true; return this; }
	}

	public class FactoryToBinder<TContract>
	{
		readonly Binding binding;
		internal FactoryToBinder(Binding binding) { this.binding = binding; }

		public FactoryToBinder<TContract> To<TConcrete>() where TConcrete : TContract { binding.Product = typeof(TConcrete); return this; }
	}
}
