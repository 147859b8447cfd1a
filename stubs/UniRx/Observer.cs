// Stand-in for UniRx's Observer factory and its auto-detaching observer: an observer built from
// three callbacks, and the guard that lets nothing through after OnError or OnCompleted.
using System;

namespace UniRx
{
    public static class Observer
    {
        public static IObserver<T> CreateSubscribeObserver<T>(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return new ActionObserver<T>(onNext, onError, onCompleted);
        }

        sealed class ActionObserver<T> : IObserver<T>
        {
            readonly Action<T> onNext;
            readonly Action<Exception> onError;
            readonly Action onCompleted;
            bool stopped;

            public ActionObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
            {
                this.onNext = onNext;
                this.onError = onError;
                this.onCompleted = onCompleted;
            }

            public void OnNext(T value)
            {
                if (!stopped)
                {
                    onNext?.Invoke(value);
                }
            }

            public void OnError(Exception error)
            {
                if (stopped)
                {
                    return;
                }
                stopped = true;
                if (onError == null)
                {
                    throw error;
                }
                onError(error);
            }

            public void OnCompleted()
            {
                if (stopped)
                {
                    return;
                }
                stopped = true;
                onCompleted?.Invoke();
            }
        }
    }

    /// <summary>
    /// Passes events on to the subscriber until the first OnError or OnCompleted, then disposes the
    /// source's subscription; disposing it unsubscribes.
    /// </summary>
    internal sealed class AutoDetachObserver<T> : IObserver<T>, IDisposable
    {
        readonly IObserver<T> observer;
        IDisposable subscription;
        bool stopped;

        public AutoDetachObserver(IObserver<T> observer)
        {
            this.observer = observer;
        }

        /// <summary>Keeps the source's handle, or disposes it at once when the stream has already ended.</summary>
        public void SetSubscription(IDisposable d)
        {
            if (stopped)
            {
                d?.Dispose();
            }
            else
            {
                subscription = d;
            }
        }

        public void OnNext(T value)
        {
            if (!stopped)
            {
                observer.OnNext(value);
            }
        }

        public void OnError(Exception error)
        {
            if (stopped)
            {
                return;
            }
            Dispose();
            observer.OnError(error);
        }

        public void OnCompleted()
        {
            if (stopped)
            {
                return;
            }
            Dispose();
            observer.OnCompleted();
        }

        public void Dispose()
        {
            stopped = true;
            var d = subscription;
            subscription = null;
            d?.Dispose();
        }
    }
}
