/*
 * Internal callback contracts through which an operator's sources report by index: publish or
 * dequeue a value, fail with an error, or mark that source done. Interfaces without a modifier are
 * internal by default.
 */
using System;

namespace UniRx.Operators
{
	interface ICombineLatestObservable
	{
		void Publish(int index);

		void Fail(System.Exception error);

		void Done(int index);
	}

	internal interface ISelect<TR>
	{
		IObservable<TR> CombinePredicate(Func<TR, bool> predicate);
	}

	interface IZipLatestObservable
	{
		void Publish(int index);

		void Fail(System.Exception error);

		void Done(int index);
	}

	interface IZipObservable
	{
		void Dequeue(int index);

		void Fail(System.Exception error);

		void Done(int index);
	}
}
