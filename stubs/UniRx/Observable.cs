// Stand-in for UniRx's Observable factory methods that the game calls: Create, Empty, Concat, Defer and
// FromCoroutine (the coroutine runs on a hidden MonoBehaviour that outlives scene loads).
using System;
using System.Collections;
using UnityEngine;

namespace UniRx
{
    public static class Observable
    {
        /// <summary>Each subscription calls subscribe with the observer; its result is the unsubscribe handle.</summary>
        public static IObservable<T> Create<T>(Func<IObserver<T>, IDisposable> subscribe)
        {
            return new CreateObservable<T>(subscribe);
        }

        /// <summary>A stream that completes at once.</summary>
        public static IObservable<T> Empty<T>()
        {
            return new CreateObservable<T>(observer =>
            {
                observer.OnCompleted();
                return Disposable.Empty;
            });
        }

        /// <summary>Subscribes to each source only after the one before it completes; an error ends it all.</summary>
        public static IObservable<TSource> Concat<TSource>(params IObservable<TSource>[] sources)
        {
            if (sources == null)
            {
                throw new ArgumentNullException(nameof(sources));
            }
            return new ConcatObservable<TSource>(sources);
        }

        /// <summary>Each subscription calls the factory and subscribes to the stream it makes.</summary>
        public static IObservable<T> Defer<T>(Func<IObservable<T>> observableFactory)
        {
            // An exception thrown by observableFactory comes out of Subscribe in this stub, unlike
            // UniRx's Defer, which catches it and sends it to the observer's OnError instead.
            return new CreateObservable<T>(observer => observableFactory().Subscribe(observer));
        }

        /// <summary>Each subscription starts the coroutine with the observer; disposing cancels it.</summary>
        public static IObservable<T> FromCoroutine<T>(Func<IObserver<T>, CancellationToken, IEnumerator> coroutine)
        {
            return new CreateObservable<T>(observer =>
            {
                var cancel = new BooleanDisposable();
                var routine = coroutine(observer, new CancellationToken(cancel));
                CoroutineHost.Run(RunCoroutine(routine, observer, cancel));
                return cancel;
            });
        }

        /// <summary>Steps the game's coroutine until it ends or is cancelled; what it throws goes to OnError.</summary>
        static IEnumerator RunCoroutine<T>(IEnumerator routine, IObserver<T> observer, BooleanDisposable cancel)
        {
            while (!cancel.IsDisposed)
            {
                bool more;
                try
                {
                    more = routine.MoveNext();
                }
                catch (Exception e)
                {
                    observer.OnError(e);
                    yield break;
                }
                if (!more)
                {
                    yield break;
                }
                yield return routine.Current;
            }
        }

        sealed class CreateObservable<T> : IObservable<T>
        {
            readonly Func<IObserver<T>, IDisposable> subscribe;

            public CreateObservable(Func<IObserver<T>, IDisposable> subscribe)
            {
                this.subscribe = subscribe;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                var guard = new AutoDetachObserver<T>(observer);
                guard.SetSubscription(subscribe(guard) ?? Disposable.Empty);
                return guard;
            }
        }

        sealed class ConcatObservable<T> : IObservable<T>
        {
            readonly IObservable<T>[] sources;

            public ConcatObservable(IObservable<T>[] sources)
            {
                this.sources = sources;
            }

            public IDisposable Subscribe(IObserver<T> observer)
            {
                var run = new ConcatRun(sources, observer);
                run.Next();
                return run;
            }

            /// <summary>
            /// One subscription to the chain. A source that completes inside its own Subscribe does
            /// not nest the next Subscribe; the loop in Next picks it up instead.
            /// </summary>
            sealed class ConcatRun : IDisposable
            {
                readonly IObservable<T>[] sources;
                readonly IObserver<T> observer;
                int index;
                bool busy;
                bool again;
                bool stopped;
                IDisposable current;

                public ConcatRun(IObservable<T>[] sources, IObserver<T> observer)
                {
                    this.sources = sources;
                    this.observer = observer;
                }

                public void Next()
                {
                    if (busy)
                    {
                        again = true;
                        return;
                    }
                    busy = true;
                    try
                    {
                        do
                        {
                            again = false;
                            if (stopped)
                            {
                                return;
                            }
                            if (index == sources.Length)
                            {
                                stopped = true;
                                observer.OnCompleted();
                                return;
                            }
                            var source = sources[index];
                            var inner = new Inner(this, index);
                            index++;
                            current = source.Subscribe(inner);
                        }
                        while (again);
                    }
                    finally
                    {
                        busy = false;
                    }
                }

                public void Dispose()
                {
                    stopped = true;
                    var d = current;
                    current = null;
                    d?.Dispose();
                }

                sealed class Inner : IObserver<T>
                {
                    readonly ConcatRun run;
                    readonly int position;

                    public Inner(ConcatRun run, int position)
                    {
                        this.run = run;
                        this.position = position;
                    }

                    bool IsLive
                    {
                        get { return !run.stopped && run.index == position + 1; }
                    }

                    public void OnNext(T value)
                    {
                        if (IsLive)
                        {
                            run.observer.OnNext(value);
                        }
                    }

                    public void OnError(Exception error)
                    {
                        if (IsLive)
                        {
                            run.stopped = true;
                            run.observer.OnError(error);
                        }
                    }

                    public void OnCompleted()
                    {
                        if (IsLive)
                        {
                            run.Next();
                        }
                    }
                }
            }
        }
    }

    /// <summary>The hidden behaviour that runs FromCoroutine's coroutines, kept across scene loads.</summary>
    internal sealed class CoroutineHost : MonoBehaviour
    {
        static CoroutineHost instance;

        public static void Run(IEnumerator routine)
        {
            if (instance == null)
            {
                var go = new GameObject("~UniRxCoroutineHost");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<CoroutineHost>();
            }
            instance.StartCoroutine(routine);
        }
    }
}
