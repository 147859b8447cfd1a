/*
 * Declares UniRx's own reactive contracts, covering observers and observables, reactive properties
 * and commands, message publishing and receiving, schedulers and small helpers. Subscribing
 * returns an IDisposable handle through which the caller ends that subscription.
 */
using System;
using System.Collections;
using UniRx.Operators;

namespace UniRx
{
	public interface IAsyncMessagePublisher
	{
		IObservable<Unit> PublishAsync<T>(T message);
	}

	public interface IAsyncMessageReceiver
	{
		System.IDisposable Subscribe<T>(Func<T, IObservable<Unit>> asyncMessageReceiver);
	}

	public interface IAsyncReactiveCommand<T>
	{
		IReadOnlyReactiveProperty<bool> CanExecute { get; }
		IDisposable Execute(T parameter);

		IDisposable Subscribe(Func<T, IObservable<Unit>> asyncAction);
	}

	public interface ICancelable : IDisposable
	{
		bool IsDisposed { get; }
	}

	public interface IConnectableObservable<T> : IObservable<T>
	{
		IDisposable Connect();
	}

	public interface IEventPattern<TSender, TEventArgs>
	{
		TSender Sender { get; }
		
		TEventArgs EventArgs { get; }
	}

	public interface IGroupedObservable<TKey, TElement> : IObservable<TElement>
	{
		TKey Key { get; }
	}

	public interface IMessagePublisher
	{
		void Publish<T>(T message);
	}

	public interface IMessageReceiver
	{
		IObservable<T> Receive<T>();
	}

	/// <summary>
	/// Declared inside the UniRx namespace, this IObservable takes precedence over
	/// System.IObservable for code in that namespace, even when System is imported.
	/// </summary>
	public interface IObservable<T>
	{
		IDisposable Subscribe(IObserver<T> observer);
	}

	public interface IObserver<T>
	{
		void OnCompleted();
		
		void OnError(Exception error);
		
		void OnNext(T value);
	}

	public interface IOptimizedObservable<T> : IObservable<T>
	{
		bool IsRequiredSubscribeOnCurrentThread();
	}

	public interface IProgress<T>
	{
		void Report(T value);
	}

	/// <summary>
	/// Execute returns a bool here, while the async command's Execute returns an IDisposable and
	/// its subscribers return IObservable&lt;Unit&gt;.
	/// </summary>
	public interface IReactiveCommand<T> : IObservable<T>
	{
		IReadOnlyReactiveProperty<bool> CanExecute { get; }
		bool Execute(T parameter);
	}

	/// <summary>
	/// Adds a setter on Value over the read-only view it extends.
	/// </summary>
	public interface IReactiveProperty<T> : IReadOnlyReactiveProperty<T>, IObservable<T>
	{
		T Value { get; set; }
	}

	public interface IReadOnlyReactiveProperty<T> : IObservable<T>
	{
		T Value { get; }
		bool HasValue { get; }
	}

	/// <summary>
	/// Offers an immediate overload and an overload delayed by dueTime; Now gives the scheduler's
	/// current time as a DateTimeOffset.
	/// </summary>
	public interface IScheduler
	{
		DateTimeOffset Now { get; }
		
	    IDisposable Schedule(Action action);
		
	    IDisposable Schedule(TimeSpan dueTime, Action action);
	}

	public interface ISchedulerLongRunning
	{
		IDisposable ScheduleLongRunning(Action<ICancelable> action);
	}

	public interface ISchedulerPeriodic
	{
		IDisposable SchedulePeriodic(TimeSpan period, Action action);
	}

	public interface ISchedulerQueueing
	{
		void ScheduleQueueing<T>(ICancelable cancel, T state, Action<T> action);
	}

	/// <summary>
	/// Compares against another object using a comparer supplied by the caller.
	/// </summary>
	public interface IStructuralComparable
	{
		int CompareTo(object other, IComparer comparer);
	}
}
