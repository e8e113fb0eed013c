using System;
using System.Runtime.InteropServices;
using System.Collections;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	#region DPCurvePoint
	[ComVisible(false)]	
	public class DPCurvePoint
	{
		double mMassFlow;
		double mPressureDrop;

		/// <summary>
		/// Both fields start at the FEMPTY sentinel (-32767), not at zero, so an unset point can be
		/// told apart from a real zero flow.
		/// </summary>
		public DPCurvePoint()
		{
			mMassFlow = RealValue.FEMPTY;
			mPressureDrop = RealValue.FEMPTY;
		}

		public DPCurvePoint(double massflow, double dp)
		{
			mMassFlow = massflow;
			mPressureDrop = dp;
		}

		public double MassFlow
		{
			get
			{
				return mMassFlow;
			}
			set
			{
				mMassFlow = value;
			}
		}

		public double PressureDrop
		{
			get
			{
				return mPressureDrop;
			}
			set
			{
				mPressureDrop = value;
			}
		}
	}
	#endregion

	#region PressureDropCurve
	[ClassInterface(ClassInterfaceType.None),
	Guid("4EB921DD-63B3-433C-BAF8-ACCDBA5AAA6E")]
	public class PressureDropCurve : System.Collections.CollectionBase, IPressureDropCurve
	{
		private double mMW;

		public PressureDropCurve()
		{
			mMW = RealValue.FEMPTY;
		}

		public PressureDropCurve(double mw)
		{
			mMW = mw;
		}

		public double MolecularWeight
		{
			get
			{
				return mMW;
			}
			set
			{
				mMW = value;
			}
		}

		public int AddPoint(double massFlow, double pressureDrop)
		{
			DPCurvePoint point = new DPCurvePoint(massFlow, pressureDrop);
			return Add(point);
		}

		/// <summary>
		/// Returns FEMPTY when no branch assigns dp. With one or more points, a flow inside the
		/// curve is interpolated, and a flow outside it is clamped to the end value or scaled by
		/// the square of the flow ratio.
		/// </summary>
		public double GetPressureDrop(double massFlow, bool extrapolate)
		{
			double dp = RealValue.FEMPTY;
			int nPoints = List.Count;

			// A single point at zero flow is treated as a flat curve: its pressure drop is
			// returned for every flow.
			if ((nPoints == 1) && (this[0].MassFlow==0.0))
			{
				return this[0].PressureDrop;
			}

			int lower, upper;
			bool found = FindBoundingPoints(massFlow, out lower, out upper);

			if (found)
			{
				if (lower == upper)
				{
					dp = this[lower].PressureDrop;
				}
				else
				{
					// Use linear resulting interpolation to determine the PressureDrop
					double slope = (this[upper].PressureDrop - this[lower].PressureDrop) / (this[upper].MassFlow - this[lower].MassFlow);
					// Line through both bounding points. For example, (10, 100) and (20, 300) give
					// slope 20 and intercept -100, so flow 15 gives 200.
					double intercept = this[upper].PressureDrop - slope * this[upper].MassFlow;
					dp = slope * massFlow + intercept;
				}
			}
			else if (nPoints > 0)
			{
				// The bounding points could not be found

				if (massFlow < this[0].MassFlow)
				{
					// Flow requested is below the lower limit of the curve
					dp = this[0].PressureDrop;
					if (extrapolate)
					{
						// Quadratic scaling from the end point. For example, an end point of 100
						// at flow 10 becomes 25 at flow 5.
						dp = dp * Math.Pow(massFlow / this[0].MassFlow, 2.0);
					}
				}
				else
				{
					// Flow requested is above the upper limit of the curve

					dp = this[nPoints - 1].PressureDrop;
					if (extrapolate)
					{
						dp = dp * Math.Pow(massFlow / this[nPoints - 1].MassFlow, 2.0);
					}
				}
			}

			return dp;
		}

		/// <summary>
		/// Removes only a point whose mass flow matches exactly. It still returns true when the
		/// flow merely lies between two points, even though nothing is removed.
		/// </summary>
		public bool RemovePoint(double massFlow)
		{
			bool found;
			int iLower;
			int iUpper;

			found = FindBoundingPoints(massFlow, out iLower, out iUpper);
			if (found && (iLower == iUpper))
			{
				List.RemoveAt(iLower);
			}

			return found;
		}

		public DPCurvePoint this[int index]
		{
			get
			{
				return ((DPCurvePoint)List[index]);
			}
			set
			{
				List[index] = value;
			}
		}

		public int Add(DPCurvePoint point)
		{
			return List.Add(point);
		}
		public void Insert(int index, DPCurvePoint point)
		{
			List.Insert(index, point);
		}
		public void Remove(DPCurvePoint point)
		{
			List.Remove(point);
		}

		public void Sort()
		{
			AscendingMassFlowSorter s = new AscendingMassFlowSorter();
			InnerList.Sort(s);
		}

		/// <summary>
		/// Find the pressure drop curve points whose mass flow rates bound the passed in value. If the
		/// mass flow is equal to one of the bounds, then the indice of the upper bound is set equal 
		/// to the pointer of the lower bound.
		/// </summary>
		/// <param name="massFlow"></param>
		/// <param name="iLower"></param>
		/// <param name="iUpper"></param>
		/// <returns>true if found, false of not</returns>
		internal bool FindBoundingPoints(double massFlow, out int iLower, out int iUpper)
		{
			bool bRetVal = false;

			iLower = -1;
			iUpper = -1;
			if (List.Count < 1)
			{
				bRetVal = false;
			}
			else if (List.Count == 1)
			{
				if (massFlow == this[0].MassFlow)
				{
					bRetVal = true;
					iLower = 0;
					iUpper = 0;
				}
			}
			else if (List.Count > 1)
			{
				Sort();

				// The loop stops at the first match. With duplicate flows, the lowest sorted index
				// is returned.
				for (int i = 1; !bRetVal && (i < List.Count); i++)
				{
					if (massFlow == this[i - 1].MassFlow)
					{
						bRetVal = true;
						iLower = i - 1;
						iUpper = iLower;
					}
					else if (massFlow > this[i - 1].MassFlow && massFlow < this[i].MassFlow)
					{
						bRetVal = true;
						iLower = (i - 1);
						iUpper = i;
					}
					else if (massFlow == this[i].MassFlow)
					{
						bRetVal = true;
						iLower = i;
						iUpper = iLower;
					}
				}
			}

			return bRetVal;
		}

		// private class to support sorting of the pressure drop curve point
		// collection by ascending mass flow
		private class AscendingMassFlowSorter: IComparer
		{
			/// <summary>
			/// Equal flows compare as 0. ArrayList.Sort is unstable, so the relative order of
			/// points with equal flow is not preserved.
			/// </summary>
			public int Compare(object x, object y)
			{
				int iResult = 0;

				DPCurvePoint pdcpX = (DPCurvePoint)x;
				DPCurvePoint pdcpY = (DPCurvePoint)y;

				if (pdcpX.MassFlow < pdcpY.MassFlow)
				{
					iResult = -1;
				}
				else if (pdcpX.MassFlow > pdcpY.MassFlow)
				{
					iResult = 1;
				}

				return iResult;
			}
		}
	}
	#endregion

	#region PressureDropCurveCollection
	[ClassInterface(ClassInterfaceType.None),
	Guid("7A2E296A-3E58-4649-9B00-BC5A713C33C0")]
	public class PressureDropCurveCollection : System.Collections.CollectionBase, IPressureDropCurveCollection
	{
		private double mRefTemp;
		private bool mExtrapolateMW;
		private bool mExtrapolateFlow;

		public PressureDropCurveCollection()
		{
			mRefTemp = RealValue.FEMPTY;
			mExtrapolateMW = true;
			mExtrapolateFlow = true;
		}

		public PressureDropCurveCollection(double refTemp, bool extrapMW, bool extrapFlow)
		{
			mRefTemp = refTemp;
			mExtrapolateMW = extrapMW;
			mExtrapolateFlow = extrapFlow;
		}

		public double ReferenceTemperature
		{
			get
			{
				return mRefTemp;
			}
			set
			{
				mRefTemp = value;
			}
		}
		public bool ExtrapolateMW
		{
			get
			{
				return mExtrapolateMW;
			}
			set
			{
				mExtrapolateMW = value;
			}
		}
		public bool ExtrapolateFlow
		{
			get
			{
				return mExtrapolateFlow;
			}
			set
			{
				mExtrapolateFlow = value;
			}
		}

		public int Add(IPressureDropCurve curve)
		{
			return List.Add(curve);
		}

		public void Remove(IPressureDropCurve curve)
		{
			List.Remove(curve);
		}

		/// <summary>
		/// Exact floating-point match on molecular weight; returns the first match in list order,
		/// or null if none matches.
		/// </summary>
		public IPressureDropCurve GetCurve(double molwt)
		{
			bool isFound = false;
			int iIndex = 0;
			IPressureDropCurve curve = null;

			while ((iIndex < List.Count) && !isFound)
			{
				if (this[iIndex].MolecularWeight == molwt)
				{
					isFound = true;
					curve = this[iIndex];
				}
				iIndex++;
			}

			return curve;
		}

		/// <summary>
		/// Interpolates linearly between the two curves that bound molwt, each evaluated at
		/// massFlow. Outside that range it uses the nearest curve, scaled by the molecular weight
		/// ratio when ExtrapolateMW is set.
		/// </summary>
		public double GetPressureDrop(double molwt, double massFlow)
		{
			double dp = 0.0;
			int count = List.Count;
			int lower;
			int upper;

			// Any out-of-range branch below indexes this[0], so an empty collection throws there
			// instead of returning a value.
			bool found = FindBoundingCurves(molwt, out lower, out upper);

			if (found)
			{
				if (lower == upper)
				{
					dp = this[lower].GetPressureDrop(massFlow, mExtrapolateFlow);
				}
				else
				{
					// Use linear resulting interpolation to determine the PressureDrop
					double dpLower = this[lower].GetPressureDrop(massFlow, mExtrapolateFlow);
					double dpUpper = this[upper].GetPressureDrop(massFlow, mExtrapolateFlow);
					double mwLower = this[lower].MolecularWeight;
					double mwUpper = this[upper].MolecularWeight;

					double slope = (dpUpper - dpLower) / (mwUpper - mwLower);
					double intercept = dpLower - slope * mwLower;
					dp = slope * molwt + intercept;
				}
			}
			else
			{
				// The bounding curves could not be found

				if (molwt < this[0].MolecularWeight)
				{
					// Molecular weight requested is below the lowest curve
					dp = this[0].GetPressureDrop(massFlow, mExtrapolateFlow);
					if (mExtrapolateMW)
					{
						// Inverse scaling. For example, a curve at molecular weight 20 giving 100
						// yields 200 at molecular weight 10.
						dp = dp * this[0].MolecularWeight / molwt;
					}
				}
				else if (molwt > this[count - 1].MolecularWeight)
				{
					// Molecular weight requested is above the highest curve

					dp = this[count - 1].GetPressureDrop(massFlow, mExtrapolateFlow);
					if (mExtrapolateMW)
					{
						dp = dp * this[count - 1].MolecularWeight / molwt;
					}
				}
			}

			return dp;
		}

		public IPressureDropCurve this[int index]
		{
			get
			{
				return ((IPressureDropCurve)List[index]);
			}
			set
			{
				List[index] = value;
			}
		}
		public void Insert(int index, IPressureDropCurve curve)
		{
			List.Insert(index, curve);
		}

		public void Sort()
		{
			AscendingMWSorter s = new AscendingMWSorter();
			InnerList.Sort(s);
		}

		/// <summary>
		/// Find the pressure drop curves whose molecular weights bound the passed in value. If the
		/// molecular weight is equal to one of the bounds, then the indice of the upper bound is set equal 
		/// to the pointer of the lower bound.
		/// </summary>
		/// <param name="mw">Molecular weight in the bounds of which lies
		/// the molecular weight of the pressure drop curve</param>
		/// <param name="iLower">Index of lower curve</param>
		/// <param name="iUpper">Index of upper curve</param>
		/// <returns>true if found, false of not</returns>
		internal bool FindBoundingCurves(double mw, out int iLower, out int iUpper)
		{
			bool bRetVal = false;

			iLower = -1;
			iUpper = -1;
			if (List.Count < 1)
			{
				bRetVal = false;
			}
			else if (List.Count == 1)
			{
				if (mw == this[0].MolecularWeight)
				{
					bRetVal = true;
					iLower = 0;
					iUpper = 0;
				}
			}
			else if (List.Count > 1)
			{
				Sort();

				for (int i = 1; !bRetVal && (i < List.Count); i++)
				{
					if (mw == this[i - 1].MolecularWeight)
					{
						bRetVal = true;
						iLower = i - 1;
						iUpper = iLower;
					}
					else if (mw > this[i - 1].MolecularWeight && mw < this[i].MolecularWeight)
					{
						bRetVal = true;
						iLower = (i - 1);
						iUpper = i;
					}
					else if (mw == this[i].MolecularWeight)
					{
						bRetVal = true;
						iLower = i;
						iUpper = iLower;
					}
				}
			}

			return bRetVal;
		}

		// private class to support sorting of the pressure drop curve
		// collection by ascending molecular weight
		private class AscendingMWSorter: IComparer
		{
			public int Compare(object x, object y)
			{
				int iResult = 0;

				IPressureDropCurve pdcX = (IPressureDropCurve)x;
				IPressureDropCurve pdcY = (IPressureDropCurve)y;

				if (pdcX.MolecularWeight < pdcY.MolecularWeight)
				{
					iResult = -1;
				}
				else if (pdcX.MolecularWeight > pdcY.MolecularWeight)
				{
					iResult = 1;
				}

				return iResult;
			}
		}
	}
	#endregion
}
