using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.MathLibrary
{
	/// <summary>
	/// Root finding function using the modified secant method.
	/// </summary>
	[ComVisible(false)]
	public class SecantRootFinder
	{
		private double mAccuracy;
		private int maxIterations;
		private double mExpansionFactor;
		/// <summary>
		/// Default constructor.
		/// </summary>
		public SecantRootFinder()
		{
			mAccuracy = 0.0001;
			maxIterations = 100;
			mExpansionFactor = 0.1;
		}

		public double Accuracy { get { return mAccuracy; } 
									set{mAccuracy = value;} }

		public int MaximumIterations { get {return maxIterations;} 
									set {maxIterations = value;} }

		public double ExpansionFactor { get {return mExpansionFactor;} 
									set {mExpansionFactor = value;} }

		public double FindRoot(double xmin, double xmax, UnaryFunction func)
		{
			double root = BelneLia.Hydraulics.PropertyUtilities.RealValue.FEMPTY;
			double ymin = func(xmin);
			if (ymin == 0.0)
				return xmin;
			double ymax = func(xmax);
			if (ymax == 0.0)
				return xmax;
			if (ymin * ymax < 0.0)
			{
				root = FindRoot(xmin, xmax, ymin, ymax, func);
			}
			return root;
		}

		/// <summary>
		/// Finds the root of a scalar function in the specified interval using the secant
		/// method where the user specifies the direction to expand.  The secant method is
		/// a fast way to find the root provided:
		///		1) The range of x is known, and
		///		2) The function is smooth.
		///	If a bad point arises in the search (e.g. the function value is too large), the
		/// range of x will be set smaller. 
		/// </summary>
		/// <param name="xmin">Minimum value of the range of x to search.</param>
		/// <param name="xmax">Maximum value of the range of x to search.</param>
		/// <param name="func">The function, f(x), which returns the value of y=f(x).</param>
		/// <param name="expType">Tells the algorithm how to try to successively expand 
		/// the interval to find root - which end to extend.</param>
		/// <returns>Root (value of x where function evaluates to zero) if answer 
		/// is found or BelneLia.Hydraulics.PropertyUtilities.RealValue.FEMPTY if no root is found.</returns>
		public double FindRoot(double xmin, double xmax, UnaryFunction func, 
								BracketExpandType expType)
		{
			double root = BelneLia.Hydraulics.PropertyUtilities.RealValue.FEMPTY;
			double ymin = func(xmin);
			if (ymin == 0.0)
				return xmin;
			double ymax = func(xmax);
			if (ymax == 0.0)
				return xmax;
			double xl = xmin;
			double xh = xmax;
			double yl = ymin;
			double yh = ymax;
			bool rootFound = (ymin*ymax < 0.0);
			if (!rootFound)
			{
				// try changing the maximum
				if((expType == BracketExpandType.IncreaseMaximum) || (expType == BracketExpandType.ChangeBoth))
				{
					for(int sub=1; sub<25; ++sub)
					{
						// Each step scales the original maximum by (1 + ExpansionFactor)^sub; with
						// 0.1 and sub = 3 that is xmax * 1.331. Growth only widens the range
						// upward when xmax is positive.
						xh = xmax * System.Math.Pow(1.0 + mExpansionFactor,sub);
						yh = func(xh);
						// Compared against the unchanged ymin, so the bracket found is always
						// [xmin, xh].
						if(ymin * yh <= 0.0)
						{
							rootFound = true;
							break;
						}
					}
				}
			}
			if (!rootFound)
			{
				// try changing the minimum
				if((expType == BracketExpandType.DecreaseMinimum) || (expType == BracketExpandType.ChangeBoth))
				{
					// Resets the upper end, so a failed upward search leaves no trace in the
					// downward bracket.
					xh = xmax;
					yh = ymax;
					for(int sub=1; sub<25; ++sub)
					{
						// Scales the original minimum by (1 - ExpansionFactor)^sub, or by
						// (1 + ExpansionFactor)^sub when it is negative, so it moves downward; with
						// 0.1 and sub = 2 that is xmin * 0.81 or xmin * 1.21. A zero xmin stays.
						xl = xmin * System.Math.Pow(xmin < 0.0 ? 1.0 + mExpansionFactor : 1.0 - mExpansionFactor,sub);
						yl = func(xl);
						if(yl * ymax <= 0.0)
						{
							rootFound = true;
							break;
						}
					}
				}
			}	
			if (rootFound)
			{
				// Reached with a sign change between yl and yh; if no expansion was allowed or
				// none succeeded, FEMPTY is returned.
				root = FindRoot(xl, xh, yl, yh, func);
			}
			return root;
		}

		internal double FindRoot(double xmin, double xmax, double ymin, double ymax,
			UnaryFunction func)
		{
			double root = BelneLia.Hydraulics.PropertyUtilities.RealValue.FEMPTY;
			double xl = xmin;
			double xh = xmax;
			double yl = ymin;
			double yh = ymax;
			// A zero product still counts as bracketed, so an endpoint that is already a root is
			// accepted.
			if (yl*yh <= 0.0)
			{
				// root is bracketed so we can do the secant method
				double ytemp1 = yl;
				double ytemp2 = yh;
				double xtemp1 = 0.0;
				double xtemp2 = 0.0;
				// reorder so that |ytemp2| <= |ytemp1|.
				if (System.Math.Abs(ytemp1) < System.Math.Abs(ytemp2))
				{
					xtemp1 = xl;
					xtemp2 = xh;
					double temp = ytemp1;
					ytemp1 = ytemp2;
					ytemp2 = temp;
				}
				else
				{
					xtemp2 = xl;
					xtemp1 = xh;
				}
				double delta = 0.0;
				// Loop until we find it
				for (int iter=1; iter < maxIterations; ++iter)
				{
					// Secant step from the two latest points; if ytemp2 equals ytemp1 this divides
					// by zero.
					delta = (xtemp2 - xtemp1)*ytemp2/(ytemp2 - ytemp1);
					// we may have moved outside the interval, so bring it back in
					if ((xtemp1+delta) <= xl)
					{
						delta = xl - xtemp1;
					}
					else if ((xtemp1+delta) >= xh)
					{
						delta = xh - xtemp1;
					}
					xtemp2 = xtemp1;
					ytemp1 = ytemp2;
					xtemp1 = xtemp1 + delta;
					ytemp2 = func(xtemp1);
					// Relative step test; a zero step also ends the search, as the relative test
					// cannot pass for a root at exactly zero. If the loop ends without meeting
					// it, FEMPTY is returned.
					if (System.Math.Abs(delta/xtemp1) < mAccuracy || delta == 0.0)
					{
						root = xtemp1;
						break;
					}
				}
			}
			return root;
		}
	}
}
