using System;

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
		public static float InvokeAllMembers(this FloatDelegate p_delegate, MathDelegateOperation p_operation)
		{
			float result = p_operation == MathDelegateOperation.Addition ? 0f : 1f;
			foreach (FloatDelegate member in p_delegate.GetInvocationList())
				result = p_operation == MathDelegateOperation.Addition ? result + member() : result * member();
			return result;
		}

		/// <summary>
		/// The same for handlers that take an argument.
		/// </summary>
		public static float InvokeAllMembers<T>(this FloatDelegate<T> p_delegate, T p_value, MathDelegateOperation p_operation)
		{
			float result = p_operation == MathDelegateOperation.Addition ? 0f : 1f;
			foreach (FloatDelegate<T> member in p_delegate.GetInvocationList())
				result = p_operation == MathDelegateOperation.Addition ? result + member(p_value) : result * member(p_value);
			return result;
		}
	}
}
