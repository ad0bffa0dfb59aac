using System;
using System.Collections.Generic;
using System.Linq;

namespace ElleLia.Helpers
{
	public delegate float FloatDelegate();

	public delegate float FloatDelegate<in T>(T p_value);

	public delegate int IntDelegate<in T>(T p_value);

	public enum MathDelegateOperation
	{
		Addition,
		Multiplication
	}

	public static class DelegateExtensions
	{
		/// <summary>
		/// Calls every handler and combines their results, where a plain call keeps only the last.
		/// </summary>
		public static float InvokeAllMembers(this FloatDelegate p_delegate, MathDelegateOperation p_operation) =>
			Combine(p_delegate.GetInvocationList().Cast<FloatDelegate>().Select(x => x()), p_operation);

		/// <summary>
		/// The same for handlers that take an argument.
		/// </summary>
		public static float InvokeAllMembers<T>(this FloatDelegate<T> p_delegate, T p_value, MathDelegateOperation p_operation) =>
			Combine(p_delegate.GetInvocationList().Cast<FloatDelegate<T>>().Select(x => x(p_value)), p_operation);

		static float Combine(IEnumerable<float> p_results, MathDelegateOperation p_operation) =>
			p_operation == MathDelegateOperation.Addition ? p_results.Aggregate(0f, (x, y) => x + y) : p_results.Aggregate(1f, (x, y) => x * y);
	}
}
