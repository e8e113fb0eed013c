using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[ComVisible(false)]
	public class RealValue:IRealValue, System.IComparable, ICloneable, IDisposable
	{
		/// <summary>
		/// Sentinel that marks the value and limits as unset. A limit equal to FEMPTY means that
		/// limit is disabled.
		/// </summary>
		public readonly static Double FEMPTY = -32767;

		/// <summary>
		/// Sentinels of an unset integer, never a valid index, and of a value not yet defined.
		/// </summary>
		public const int EMPTY = -32767;
		public const int UNDEFINED = -32768;

		# region Protected Members

		protected Double			mValue;

		protected Double			mHighLimit;

		protected Double			mLowLimit;
		
		protected ValueState		mState;

		protected bool				mDisposed;

		# endregion

		# region Public Methods

		#region Constructors & Destructors

		public RealValue ()
		{
			Erase();
		}

		/// <summary>
		/// Copies state, value and both limits from the source, so the copy enforces the same
		/// range.
		/// </summary>
		public RealValue (IRealValue existing)
		{
			mState = existing.State;
			mValue = existing.Value;
			mHighLimit = existing.HighLimit;
			mLowLimit = existing.LowLimit;
		}

		/// <summary>
		/// Erase runs first so the limits become FEMPTY, which means this value has no range
		/// checks.
		/// </summary>
		public RealValue (Double existing)
		{
			Erase();
			mState = ValueState.vsNone;
			mValue = existing;
		}
		public RealValue (Double dValue, ValueState State)
		{
			Erase();
			mState = State;
			mValue = dValue;
		}

		/// <summary>
		/// Unlike the other constructors, this one does not call Erase; every field is set here
		/// directly.
		/// </summary>
		public RealValue (Double dValue, ValueState State, Double lowLimit, Double highLimit)
		{
			mState = State;
			mValue = dValue;
			mLowLimit = lowLimit;
			mHighLimit = highLimit;
		}

		#endregion

		public void Dispose ()
		{
			Dispose(true);

			//
			// GC no longer need to finalize this Object 
			//
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool Disposing) 
		{
			if (!this.mDisposed)
			{
				//
				// No Objects held.
				//
			}

			mDisposed = true;
		}

		/// <summary>
		/// Inherit IComparable functionality.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public virtual int CompareTo(Object obj)
		{
			if (!(obj is RealValue))
			{
				return -1;
			}

			RealValue value = (RealValue ) obj;

			// Orders by state first and only then by value, so values with different states never
			// compare by magnitude.
			int iResult = mState.CompareTo(value.mState);

			if (iResult == 0)
			{
				iResult = mValue.CompareTo(value.mValue);
			}

			return iResult;
		}

		/// <summary>
		/// Inherit insure simulation object ability to be clone.
		/// </summary>
		public virtual Object Clone()
		{
			return new RealValue(this);
		}

		/// <summary>
		/// Returns HashCode combined using state and value.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			return mValue.GetHashCode() ^ mState.GetHashCode();
		}

		/// <summary>
		/// Required so that HashTable Key and boxed object can be compared properly.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if (!(obj is RealValue))
			{
				return false;
			}

			return Equals ((RealValue)obj);
		}
		/// <summary>
		/// Comparison of RealValues
		/// </summary>
		/// <param name="aVal">RealValue</param>
		/// <returns>boolean stating comparison</returns>
		public bool Equals(RealValue aVal)
		{
			if (aVal == null)
				return false ;

			return aVal.mState == mState && aVal.mValue == mValue;
		}
		# region IRealValue (Public Members)

		public void AssignFrom(IRealValue existing)
		{
			mState = existing.State;
			mValue = existing.Value;
			mHighLimit = existing.HighLimit;
			mLowLimit = existing.LowLimit;
		}
		public void Erase ()
		{
			mState = ValueState.vsUnknown;
			mValue = RealValue.FEMPTY;
			mHighLimit = RealValue.FEMPTY;
			mLowLimit = RealValue.FEMPTY;
		}

		public virtual Double Value 
		{
			get
			{
				return mValue;
			}
			// Assigning FEMPTY marks the value unknown and NaN marks it as an error; both skip the
			// limit checks. An out-of-range value throws and leaves the value and state as they
			// were.
			set
			{
				if (value == RealValue.FEMPTY)
				{
					mState = ValueState.vsUnknown;
				}
				else
				
				if (!Double.IsNaN(value))
				{
					if (value < mLowLimit && mLowLimit != RealValue.FEMPTY)
					{
						throw new Exception("Can't set a value less than its low limit.");
					}
					if (value > mHighLimit && mHighLimit != RealValue.FEMPTY)
					{
						throw new Exception("Can't set a value higher than its high limit.");
					}
					mState = ValueState.vsNone;
				}
				else
				{
					mState = ValueState.vsError;
				}
				mValue = value;

			}
		}

		public Double HighLimit
		{
			get
			{
				return mHighLimit;
			}
			set
			{
				mHighLimit = value;
			}
		}

		public Double LowLimit
		{
			get
			{
				return mLowLimit;
			}
			set
			{
				mLowLimit = value;
			}
		}

		public ValueState State
		{
			get
			{
				return mState;
			}
		}
		public bool IsUnknown
		{
			get
			{
				// State is tested as flags, so a combined state still reports unknown.
				return (mState & ValueState.vsUnknown) > 0;
			}
		}

		public bool HasError
		{
			get
			{
				return (mState & ValueState.vsError) > 0;
			}
		}

		/// <summary>
		/// Both bounds are exclusive, and a limit that is still FEMPTY is skipped, as in the Value
		/// setter.
		/// </summary>
		public bool IsInRange(double data)
		{
			if ((data > mLowLimit || mLowLimit == RealValue.FEMPTY) && (data < mHighLimit || mHighLimit == RealValue.FEMPTY))
			{
				return true;
			}
			return false;
		}
		#endregion
		#endregion
	}
}
