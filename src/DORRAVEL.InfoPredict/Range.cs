/*
 * Models a closed interval over any comparable type, with a membership test and clamping;
 * Range.Create builds one with the type inferred.
 */
using System;

namespace DORRAVEL.InfoPredict
{
	/// <summary>
	/// A closed interval [Min, Max].
	/// </summary>
	public sealed class Range<T> where T : IComparable<T>
	{
		public Range(T min, T max)
		{
			Min = min;
			Max = max;
		}

		public T Min { get; }

		public T Max { get; }

		public bool Includes(T value) => Min.CompareTo(value) <= 0 && value.CompareTo(Max) <= 0;

		/// <summary>
		/// Clamping 7 into [2, 5] gives 5.
		/// </summary>
		public T Clamp(T value) => value.CompareTo(Min) < 0 ? Min : value.CompareTo(Max) > 0 ? Max : value;
	}

	public static class Range
	{
		public static Range<T> Create<T>(T min, T max) where T : IComparable<T> => new Range<T>(min, max);
	}
}
