/*
 * Finds the x that minimizes a one-variable function by golden-section search. The public
 * FindMinimum samples both ends and a point 1% into the range, and returns xmin at once if that
 * point is higher than the start. Otherwise it grows the upper end until the function rises above
 * the interior point, then the internal overload narrows that bracket by golden-ratio steps.
 * FEMPTY is returned when no bracket forms.
 */
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.MathLibrary
{
	/// <summary>
	/// Minimum finding function using the golden section method.
	/// </summary>
	[ComVisible(false)]
	public class GoldenMinimumFinder
	{
		private double mAccuracy;
		private int maxIterations;
		/// <summary>
		/// Initializes a new instance of this class with default settings:
		/// accuracy = 0.00001
		/// maximum iterations = 100
		/// </summary>
		public GoldenMinimumFinder()
		{
			mAccuracy = 0.00001;
			maxIterations = 100;
		}

		public double Accuracy { get { return mAccuracy; } set { mAccuracy = value; } }

		public int MaximumIterations { get { return maxIterations; } set { maxIterations = value; } }

		public double FindMinimum(double xmin, double xmax, UnaryFunction func)
		{
			double min = BelneLia.Hydraulics.PropertyUtilities.RealValue.FEMPTY;
			double xlow = xmin;
			double xhigh = xmax;
			double ylow = func(xlow);
			double yhigh = func(xhigh);
			// The interior point sits 1% of the bracket above xmin.
			double xbar = xmin + 0.01 * (xmax - xmin);
			double ybar = func(xbar);
			if (ybar > ylow)
				return xmin;
			bool minimumFound = (yhigh > ybar);
			if (!minimumFound)
			{
				// try changing the maximum
				for (int sub = 1; sub < 25; ++sub)
				{
					// Grows the original upper end geometrically; with xmax = 10 and sub = 3 this
					// gives 13.31, over at most 24 tries.
					xhigh = xmax * System.Math.Pow(1.1, sub);
					yhigh = func(xhigh);
					if (yhigh > ybar)
					{
						minimumFound = true;
						break;
					}
				}
			}
			if (minimumFound)
			{
				min = FindMinimum(xlow, xbar, xhigh, ylow, ybar, yhigh, func);
			}
			return min;
		}

		internal double FindMinimum(double xmin, double xmid, double xmax, double ymin, double ymid, double ymax,
										UnaryFunction func)
		{
			double min = BelneLia.Hydraulics.PropertyUtilities.RealValue.FEMPTY;
			double xlow = xmin;
			double xbar = xmid;
			double xhigh = xmax;
			double ylow = ymin;
			double ybar = ymid;
			double yhigh = ymax;
			if ((ybar < ylow) && (yhigh > ybar))
			{
				// The minimum is bracketed (ybar is lower than either end)!
				double r = 0.61803399;
				double c = 1.0 - r;
				double x0 = xlow;
				double x1 = 0;
				double x2 = 0;
				double x3 = xhigh;

				// Puts the new probe in the larger of the two segments: xlow = 0, xbar = 0.01,
				// xhigh = 1 gives x1 = 0.01 and x2 ≈ 0.388.
				if (System.Math.Abs(xhigh - xbar) > System.Math.Abs(xbar - xlow))
				{
					x1 = xbar;
					x2 = xbar + c * (xhigh - xbar);
				}
				else
				{
					x2 = xbar;
					x1 = xbar - c * (xbar - xlow);
				}
				double y1 = func(x1);
				double y2 = func(x2);
				int iter = 0;
				// The tolerance is relative to |x1| + |x2|, and maxIterations caps the loop.
				while ((System.Math.Abs(x3 - x0) > mAccuracy * (System.Math.Abs(x1) + System.Math.Abs(x2)))
						&& (iter < maxIterations))
				{
					// When y2 < y1, the minimum lies in [x1, x3]. The old x2 becomes x1, so each
					// step needs only one new evaluation.
					if (y2 < y1)
					{
						x0 = x1;
						x1 = x2;
						x2 = r * x1 + c * x3;
						y1 = y2;
						y2 = func(x2);
					}
					else
					{
						x3 = x2;
						x2 = x1;
						x1 = r * x2 + c * x0;
						y2 = y1;
						y1 = func(x1);
					}
					++iter;
				}
				// Returns the lower of the two interior points.
				if (y1 < y2)
					min = x1;
				else
					min = x2;
			}
			return min;
		}
	}
}
