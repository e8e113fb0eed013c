/*
 * Extends RealValue so that each accepted assignment to Value runs a delegate unless it has been
 * disabled, and folds the delegate and the disabled flag into copying, equality and hashing. Every
 * constructor first runs the base constructor, which erases state, value and limits, and then
 * overwrites state and value. The limits therefore stay at the sentinel, and no limit check
 * applies until they are set. Dispose drops the delegate only when it is called explicitly.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[ComVisible(false)]
		
	public class RealValueWithCallBack:RealValue, IRealValueWithCallBack
		{
		private CallBackType mCallBack;

		private bool		 mDisabled;
		public RealValueWithCallBack(CallBackType CBT) : base()
		{
			try
			{
				Erase();
				mCallBack = CBT;
				mDisabled = false;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public RealValueWithCallBack(IRealValueWithCallBack existing) : base()
		{
			try
			{
				// The source's limits are not copied; only state, value, delegate and disabled
				// flag are.
				mState = existing.State;
				mValue = existing.Value;
				mCallBack = existing.CallBack;
				mDisabled = existing.IsDisabled;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public RealValueWithCallBack (Double existing) : base ()
		{
			try
			{
				mState = ValueState.vsNone;
				mValue = existing;
				mCallBack = null;
				mDisabled = false;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public RealValueWithCallBack (Double dValue, ValueState State) : base ()
		{
			try
			{
				mState = State;
				mValue = dValue;
				mCallBack = null;
				mDisabled = false;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public RealValueWithCallBack (Double dValue, ValueState State, CallBackType CBT) : base()
		{
			try
			{
				mState = State;
				mValue = dValue;
				mCallBack = CBT;
				mDisabled = false;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public RealValueWithCallBack(Double dValue, CallBackType CBT) : base()
		{
			try
			{
				mState = ValueState.vsNone;
				mValue = dValue;
				mCallBack = CBT;
				mDisabled = false;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public RealValueWithCallBack() : base()
		{
			try
			{
				mCallBack = null;
				mDisabled = false;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		~RealValueWithCallBack()
		{
			Dispose(false);
		}
		
		protected override void Dispose(bool Disposing) 
		{
			if (!mDisposed)
			{
				try
				{
					if (Disposing)
					{
						// Only the explicit path clears the delegate; the finalizer passes false
						// and leaves it in place.
						mCallBack = null;
					}
				}
				finally
				{
					base.Dispose(Disposing);
				}
			}
			mDisposed = true;
		}

		public void AssignFrom(IRealValueWithCallBack existing)
		{
			if (existing == null) throw (new ArgumentNullException());

			try 
			{
				// Copies state, value and both limits through the base class before taking the
				// delegate and the flag.
				base.AssignFrom(existing);
				mCallBack = existing.CallBack;
				mDisabled = existing.IsDisabled;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public override object Clone() 
		{
			try 
			{
				// Keeps the runtime type, so a RealValueWithEvent clone is again a
				// RealValueWithEvent, though its event subscribers are not carried over.
				return this is RealValueWithEvent ? new RealValueWithEvent (this) : new RealValueWithCallBack (this);
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public override int CompareTo(object obj) 
		{
			int iResult = RealValue.EMPTY;
			RealValue value=null;
			// A null argument raises ArgumentException and a non-RealValue argument fails the
			// cast. States are compared before values.
			value = (RealValue)obj;
			if (value == null) 
			{
				throw (new ArgumentException());			
			}
			try 
			{
				iResult = mState.CompareTo(value.State);
				if (iResult == 0) iResult = mValue.CompareTo(value.Value);
				return iResult;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public void DisableCallBack()
		{
			try 
			{
				mDisabled = true;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public void EnableCallBack()
		{
			try 
			{
				mDisabled = false;
			}
			catch (Exception ex)
			{
				throw (ex);
			}

		}

		public override bool Equals(object obj)
		{
			try 
			{
				if (!(obj is RealValueWithCallBack))
				{
					return false;
				}
				else
				{
					return Equals ((RealValueWithCallBack)obj);
				}
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}
		
		public bool Equals(RealValueWithCallBack obj)
		{
			try 
			{
				if (!base.Equals(obj))
				{
					return false;
				}
				else if (mCallBack != obj.CallBack)
				{
					return false;
				}
				else if (mDisabled != obj.mDisabled)
				{
					return false;
				}
				return true;
			}
			catch (Exception ex)
			{
				throw (ex);
			}
		}

		public override int GetHashCode()
		{
			try 
			{
				return mValue.GetHashCode() ^ mState.GetHashCode() ^ (mCallBack == null ? 0 : mCallBack.GetHashCode());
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
				try
				{
					return (mDisabled);
				}
				catch (Exception ex)
				{
					throw (ex);
				}
			}
		}

		public override Double Value 
		{
			get
			{
				return mValue;
			}
			set
			{
				// The base setter may throw on a limit breach before the callback line, so a
				// rejected value never notifies. FEMPTY and NaN skip the limit checks and do
				// notify.
				base.Value = value;
				if (mCallBack != null && !mDisabled)
					mCallBack();
			}
		}
	}
}
