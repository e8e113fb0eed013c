/*
 * Stores the settings of a phase zone behind an explicit IPhaseZone implementation, so callers
 * reach them only through the interface: temperature limit, zone width, linked property package,
 * phase count, reference stream, flash level and interpolation method. A table state starts Empty,
 * becomes FullSet when the flash level is raised, and returns to Empty on Clear, which also
 * empties the stream collection.
 */
using System;
using System.Runtime.InteropServices;
using BelneLia.Hydraulics.Utility;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[Guid("8BBFAAA6-54D7-483D-A294-61D81F1BB235")]
	public class PhaseZone : IPhaseZone
	{
		#region Private Properties
		IRealValue tLimit;
		StreamCollection streams;
		TableState state;
		double grid;
		IFlowStream refStream;
		IPhysicalPropertyPackage pIPPP;
		int nPhase;
		FlashCalculationLevelEnum flashLevel;
		InterpolationMethod method;
		#endregion

		#region Constructor & Destructor
		public PhaseZone()
		{
			initialise();
		}
		/// <summary>
		/// Each overload chains to the next shorter one, so initialise runs first and its defaults
		/// (grid 10, one phase, a fresh erased temperature limit) hold for anything not passed.
		/// </summary>
		public PhaseZone(IRealValue TLimit, IPhysicalPropertyPackage refPPP):this()
		{
			tLimit = TLimit;
			pIPPP  = refPPP;
		}
		public PhaseZone(IRealValue TLimit, IPhysicalPropertyPackage refPPP, int NumberOfPhase):this(TLimit,refPPP)
		{
			nPhase = NumberOfPhase;
		}
		public PhaseZone(IRealValue TLimit, IPhysicalPropertyPackage refPPP, int NumberOfPhase, IFlowStream ReferenceStream):this(TLimit,refPPP,NumberOfPhase)
		{
			refStream = ReferenceStream;
		}
		public PhaseZone(IRealValue TLimit, IPhysicalPropertyPackage refPPP, int NumberOfPhase, IFlowStream ReferenceStream, double Grid):this(TLimit,refPPP,NumberOfPhase,ReferenceStream)
		{
			grid = Grid;
		}
		#endregion

		#region Private Methods
		void initialise()
		{
			tLimit = new RealValue();
			streams = new StreamCollection();
			state = TableState.Empty;
			grid = 10.0;
			nPhase = 1;
		}
		void createStreams()
		{
			state = TableState.FullSet;
		}
		#endregion

		#region Methods and Functions
		public void Clear()
		{
			// Erases the temperature limit object in place rather than replacing it, so any caller
			// holding that same object sees it become unknown.
			tLimit.Erase();
			streams.Clear();
			state = TableState.Empty;
		}
		#endregion

		#region IPhaseZone Implementation
		// Temperature below witch the boiling should not considered to avoid extrapolation
		IRealValue IPhaseZone.TemperatureLimit
		{
			get 
			{
				return tLimit;
			}
			set
			{
				tLimit	= value;
			}
		}
		// Zone width
		double IPhaseZone.Grid
		{
			set
			{
				grid = value;
			}
			get
			{
				return grid;
			}
		}

		double IPhaseZone.GetProperty(PropertyType propertyType, double temperature)
		{
			return 0;
		}

		IPhysicalPropertyPackage IPhaseZone.LinkedPPP
		{
			get
			{
				return pIPPP;
			}
			set
			{
				pIPPP = value;
			}
		}
		int IPhaseZone.NumberOfPhase
		{
			get
			{
				return nPhase;
			}
			set
			{
				nPhase = value;
			}
		}
		IFlowStream IPhaseZone.ReferenceStream
		{
			set
			{
				refStream = value;
			}
			get
			{
				try
				{
					// A missing reference stream is reported by throwing an exception rather than
					// by returning null.
					if (refStream != null)
					{
						return refStream;
					}
					else
					{
						throw new Exception("Reference stream undefined. ");
					}
				}
				catch (Exception e)
				{
					throw e;
				}
			}		
		}
		void IPhaseZone.InterpolateStreamUnderGivenStateParameter(IFlowStream stream, PropertyType spType, double spData)
		{
		}

		FlashCalculationLevelEnum IPhaseZone.FlashLevel
		{
			set
			{
				// The table is xreated with the maximum level set by the user.
				if (flashLevel < value)
				{
					if (state != TableState.FullSet)
					{
						createStreams();
					}
					else
					{
						state = TableState.FullSet;
					}
				}
				flashLevel = value;
			}
			get
			{
				return flashLevel;
			}
		}


		InterpolationMethod IPhaseZone.Method
		{
			set
			{
				method = value;
			}
			get
			{
				return method;
			}
		}
		#endregion
	}
}
