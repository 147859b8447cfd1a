/*
 * Internal interfaces for the error state of a custom yield instruction, whose rethrow-on-error
 * flag can be forced on or off, and for tuples that expose ToString.
 */
using System;
using UniRx.Operators;

namespace UniRx
{
	internal interface ICustomYieldInstructionErrorHandler
	{
		bool HasError { get; }
		Exception Error { get; }
		bool IsReThrowOnError { get; }
		void ForceDisableRethrowOnError();
		void ForceEnableRethrowOnError();
	}

	internal interface ITuple
	{
		string ToString();
	}
}
