// Stand-in for the RSG promise library (non-generic promises; callbacks run synchronously when a promise settles).
using System;
using System.Collections.Generic;
using System.Linq;

namespace RSG
{
	public enum PromiseState { Pending, Rejected, Resolved }

	public interface IPromise
	{
		IPromise Then(Action onResolved);
		IPromise Then(Func<IPromise> onResolved);
		IPromise Then(Action onResolved, Action<Exception> onRejected);
		IPromise Catch(Action<Exception> onRejected);
	}

	public class PromiseStateException : Exception
	{
		public PromiseStateException(string message) : base(message) { }
	}

	/// <summary>
	/// Unlike RSG's Promise, this one has no constructor that takes a resolver callback and no Done
	/// or Progress methods, so it is settled only by calling Resolve or Reject on it.
	/// </summary>
	public class Promise : IPromise
	{
		public PromiseState CurState { get; private set; }
		Exception rejection;
		List<Action> resolveHandlers = new List<Action>();
		List<Action<Exception>> rejectHandlers = new List<Action<Exception>>();


		void Subscribe(Action onResolved, Action<Exception> onRejected)
		{
			if (CurState == PromiseState.Resolved) onResolved();
			else if (CurState == PromiseState.Rejected) onRejected(rejection);
			else { resolveHandlers.Add(onResolved); rejectHandlers.Add(onRejected); }
		}

		public void Resolve()
		{
			if (CurState != PromiseState.Pending)
				throw new PromiseStateException("Attempt to resolve a promise that is already in state: " + CurState);
			CurState = PromiseState.Resolved;
			var handlers = resolveHandlers;
			resolveHandlers = null; rejectHandlers = null;
			foreach (var h in handlers) h();
		}

		public void Reject(Exception ex)
		{
			if (CurState != PromiseState.Pending)
				throw new PromiseStateException("Attempt to reject a promise that is already in state: " + CurState);
			CurState = PromiseState.Rejected;
			rejection = ex;
			var handlers = rejectHandlers;
			resolveHandlers = null; rejectHandlers = null;
			foreach (var h in handlers) h(ex);
		}

		public IPromise Then(Action onResolved) => Then(onResolved, null);

		public IPromise Then(Action onResolved, Action<Exception> onRejected)
		{
			var result = new Promise();
			Subscribe(() => Settle(result, onResolved), ex =>
			{
				if (onRejected == null) result.Reject(ex);
				else Settle(result, () => onRejected(ex));
			});
			return result;
		}

		public IPromise Then(Func<IPromise> onResolved)
		{
			var result = new Promise();
			Subscribe(() =>
			{
				IPromise next;
				try { next = onResolved(); }
				catch (Exception ex) { result.Reject(ex); return; }
				if (next == null) result.Resolve();
				else next.Then(result.Resolve, result.Reject);
			}, result.Reject);
			return result;
		}

		public IPromise Catch(Action<Exception> onRejected)
		{
			var result = new Promise();
			Subscribe(result.Resolve, ex => Settle(result, () => onRejected(ex)));
			return result;
		}

		static void Settle(Promise result, Action action)
		{
			try { action?.Invoke(); }
			catch (Exception ex) { result.Reject(ex); return; }
			result.Resolve();
		}

		public static IPromise Resolved()
		{
			var p = new Promise();
			p.Resolve();
			return p;
		}

		public static IPromise Rejected(Exception ex)
		{
			var p = new Promise();
			p.Reject(ex);
			return p;
		}

		/// <summary>Resolves when every promise has resolved; rejects with the first rejection.</summary>
		public static IPromise All(IEnumerable<IPromise> promises)
		{
			var list = promises.ToList();
			if (list.Count == 0) return Resolved();
			var result = new Promise();
			int remaining = list.Count;
			foreach (var p in list)
				p.Then(() => { if (--remaining == 0 && result.CurState == PromiseState.Pending) result.Resolve(); },
					ex => { if (result.CurState == PromiseState.Pending) result.Reject(ex); });
			return result;
		}
	}
}
