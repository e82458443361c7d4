// Stand-in for Zenject 5's Factory<..> bases and old-style Signal<TDerived,..> classes.
using System;
using System.Collections.Generic;

namespace Zenject
{
	/// <summary>Filled by the container that creates the factory: what it builds and with which container.</summary>
	public abstract class FactoryBase
	{
		internal DiContainer container;
		internal Type concrete;

		protected object CreateInternal(params object[] args) => container.Instantiate(concrete, args);
	}

	/// <summary>
	/// Factory&lt;TValue&gt; has no Create in this stub, unlike Zenject's, which builds a TValue
	/// through its container.
	/// </summary>
	public class Factory<TValue> : FactoryBase { }

	public class Factory<TParam1, TValue> : FactoryBase
	{
		public TValue Create(TParam1 param1) => (TValue)CreateInternal(param1);
	}

	public abstract class Signal<TDerived, TParam1> where TDerived : Signal<TDerived, TParam1>
	{
		readonly List<Action<TParam1>> listeners = new List<Action<TParam1>>();

		public void Listen(Action<TParam1> listener) => listeners.Add(listener);

		public void Fire(TParam1 p1)
		{
			foreach (var l in listeners.ToArray()) l(p1);
		}
	}

	public abstract class Signal<TDerived, TParam1, TParam2> where TDerived : Signal<TDerived, TParam1, TParam2>
	{
		readonly List<Action<TParam1, TParam2>> listeners = new List<Action<TParam1, TParam2>>();

		public void Listen(Action<TParam1, TParam2> listener) => listeners.Add(listener);

		public void Fire(TParam1 p1, TParam2 p2)
		{
			foreach (var l in listeners.ToArray()) l(p1, p2);
		}
	}
}
