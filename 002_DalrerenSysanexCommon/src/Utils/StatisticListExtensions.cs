using System;
using System.Collections.Generic;

namespace Dalreren.Sysanex.Common.Utils {
	/// <summary>
	/// Extension methods for a list of doubles
	/// </summary>
	public static class StatisticListExtensions
	{
		/// <summary>
		/// Calculates the mean of a list of values.
		/// </summary>
		/// <param name="values">List of values to be calculated on</param>
		/// <returns>Mean of the list</returns>
		public static Double Mean(this List<Double> values)
		{
			// An empty list gives 0 rather than NaN.
			return values.Count != 0 ? values.Mean(0, values.Count) : 0;
		}
		/// <summary>
		/// Calculates the mean of a list of values between start and end
		/// </summary>
		/// <param name="values">List of doubles to be calculated on</param>
		/// <param name="start">Index to start at</param>
		/// <param name="end">Index to end at</param>
		/// <returns>Mean of values between start and end</returns>
		public static Double Mean(this List<Double> values, Int32 start, Int32 end)
		{
			Double sum = 0.0;
			for (Int32 i = start; i < end; i++)
			{
				sum += values[i];
			}

			// start equal to end gives 0/0, which is NaN.
			return sum / (end - start);
		}
		/// <summary>
		/// Calculates the variance of a list of values
		/// </summary>
		/// <param name="values">List of values to be calculated on</param>
		/// <returns>Variance of list</returns>
		public static Double Variance(this List<Double> values)
		{
			// The whole list is divided by n (population variance). For {1,2,3}: mean 2, squared
			// sum 2, result about 0.667.
			return values.Variance(values.Mean(), 0, values.Count);
		}
		/// <summary>
		/// Calculates the variance of a values using a specified mean
		/// </summary>
		/// <param name="values">List of values to be calculated on</param>
		/// <param name="mean">Mean of the list</param>
		/// <returns>Variance of list using specified mean</returns>
		public static Double Variance(this List<Double> values, Double mean)
		{
			return values.Variance(mean, 0, values.Count);
		}
		/// <summary>
		/// Calculates the variance of a values using a specified mean from start to end.
		/// </summary>
		/// <param name="values">List of values to calculate on</param>
		/// <param name="mean">Mean of the list</param>
		/// <param name="start">Index to start at</param>
		/// <param name="end">Index to end at</param>
		/// <returns>Variance of list using specified mean</returns>
		public static Double Variance(this List<Double> values, Double mean, Int32 start, Int32 end)
		{
			Double sum = 0.0;
			for (Int32 i = start; i < end; i++)
			{
				sum += Math.Pow(values[i] - mean, 2);
			}
			Int32 n = end - start;
			// Only a range that starts after index 0 divides by n-1. For {1,2,3} with range 1..3:
			// mean 2.5, sum 0.5, divided by 1 gives 0.5.
			if(start > 0)
				n -= 1;
			return sum / n;
		}
		/// <summary>
		/// Calculates the standard deviation of a list of values.
		/// </summary>
		/// <param name="values">List of values to be calculated on</param>
		/// <returns>Standard deviation of list</returns>
		public static Double StandardDeviation(this List<Double> values)
		{
			return values.Count != 0 ? values.StandardDeviation(0, values.Count) : 0;
		}
		/// <summary>
		/// Calculates the standard deviation of a list of values from start to end.
		/// </summary>
		/// <param name="values">List of values to be calculated on</param>
		/// <param name="start">Index to start at</param>
		/// <param name="end">Index to end at</param>
		/// <returns>Standard deviation of set</returns>
		public static Double StandardDeviation(this List<Double> values, Int32 start, Int32 end)
		{
			// The mean is taken over the same range, so the start>0 rule in Variance applies here
			// too.
			var mean = values.Mean(start, end);
			return Math.Sqrt(values.Variance(mean, start, end));
		}
	}
}
