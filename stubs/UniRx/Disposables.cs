// Stand-in for UniRx's Unit, Disposable, BooleanDisposable and CancellationToken: the small values
// and handles that the game's observables hand out.
using System;

namespace UniRx
{
    /// <summary>The single "no value" value of a stream.</summary>
    public struct Unit : IEquatable<Unit>
    {
        public bool Equals(Unit other)
        {
            return true;
        }

        public override bool Equals(object obj)
        {
            return obj is Unit;
        }

        public override int GetHashCode()
        {
            return 0;
        }

        public override string ToString()
        {
            return "()";
        }
    }

    public static class Disposable
    {
        /// <summary>A handle whose disposal does nothing.</summary>
        public static readonly IDisposable Empty = new EmptyDisposable();

        sealed class EmptyDisposable : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }

    /// <summary>A handle that only remembers that it was disposed.</summary>
    internal sealed class BooleanDisposable : ICancelable
    {
        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }

    /// <summary>Tells a running coroutine that its subscription was disposed.</summary>
    public struct CancellationToken
    {
        readonly ICancelable source;

        public CancellationToken(ICancelable source)
        {
            this.source = source;
        }

        public bool IsCancellationRequested
        {
            get { return source != null && source.IsDisposed; }
        }
    }
}
