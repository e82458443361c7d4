// Stand-in for Zenject's [Inject] attribute, InjectContext, IInitializable and ZenjectException (Zenject 5.x API).
using System;

namespace Zenject
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Parameter)]
	public class InjectAttribute : Attribute
	{
		/// <summary>
		/// Zenject's attribute also has Id and Source; this stub has only Optional.
		/// </summary>
		public bool Optional { get; set; }
	}

	public interface IInitializable
	{
		void Initialize();
	}

	public class InjectContext
	{
		public InjectContext(DiContainer container) { Container = container; }
		public DiContainer Container { get; private set; }
	}

	public class ZenjectException : Exception
	{
		public ZenjectException(string message) : base(message) { }
	}
}
