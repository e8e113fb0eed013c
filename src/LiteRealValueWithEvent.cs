/*
 * Holds a single double whose setter runs an optional callback on every assignment, while the
 * interface's limit, state and disable members give fixed answers. Limits read as 0 and 100000000
 * and ignore writes, state is always vsNone, HasError is always false, and IsDisabled is always
 * false. The sentinel -32767 marks an unknown value; Erase writes it and IsUnknown tests for it.
 */
using System;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// RealValue with Callback function that does not have limits or states to check compare to RealValueWithCallbacks.
	/// </summary>
	public class LiteRealValueWithEvent:IRealValueWithCallBack
	{
		public readonly static Double FEMPTY = -32767;
		private CallBackType mCallBack;
		private Double mValue;

		public LiteRealValueWithEvent (CallBackType CBT) 
		{
			try
			{
				Erase();
				mCallBack = CBT;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public LiteRealValueWithEvent (IRealValueWithCallBack existing) 
		{
			try 
			{
				mValue = existing.Value;
				mCallBack = existing.CallBack;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public LiteRealValueWithEvent (Double existing) 
		{
			try 
			{
				mValue = existing;
				mCallBack = null;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public CallBackType CallBack 
		{
			get
			{
				return mCallBack;
			}
			set
			{
				mCallBack = value;
			}
		}

		public bool IsDisabled
		{
			get
			{
				return(false);
			}
		}

		public void DisableCallBack()
		{
		}

		public void EnableCallBack()
		{
		}

		public void AssignFrom(IRealValue existing)
		{
			mValue = existing.Value;
		}

		public void Erase ()
		{
			mValue = RealValue.FEMPTY;
		}
		public virtual Double Value 
		{
			get
			{
				return mValue;
			}
			set
			{
				// The callback fires even when the new value equals the old one;
				// SetValueWithoutCallBack stores a value without notifying.
				mValue = value;
				if (mCallBack != null)
					mCallBack();
			}
		}

		public void SetValueWithoutCallBack(Double val)
		{
			mValue = val;
		}

		public Double HighLimit
		{
			get
			{
				return 100000000;
			}
			set
			{
			}
		}

		public Double LowLimit
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public ValueState State
		{
			get
			{
				return ValueState.vsNone;
			}
		}
		public bool IsUnknown
		{
			get
			{
				return mValue == RealValue.FEMPTY;
			}
		}

		public bool HasError
		{
			get
			{
				return false;
			}
		}

		public bool IsInRange(double data)
		{
			// Both bounds are exclusive and hard-coded, so 0 and 100000000 themselves are out of
			// range whatever the limit setters were given.
			if (data > 0 && data < 100000000 )
			{
				return true;
			}
			return false;
		}
	}
}
