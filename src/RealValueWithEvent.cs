/*
 * Adds an event that is raised after the inherited callback, but only when the assigned value
 * differs from the current one; assigning an equal value fires neither.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[ComVisible(false)]
	public class RealValueWithEvent : RealValueWithCallBack
	{
		public event EventForRealValueHandler EventForRealValue;
		public RealValueWithEvent() : base()
			{
			}
		public RealValueWithEvent(CallBackType CBT) : base (CBT)
			{
			}
		public RealValueWithEvent(IRealValueWithCallBack existing) : base (existing)
			{
			}
		public RealValueWithEvent(Double existing) : base (existing)
			{
			}

		public override Double Value 
		{
			get
			{
				return mValue;
			}
			set
			{
				// NaN never equals itself, so assigning NaN always passes this test.
				if (base.Value != value)
				{
					base.Value = value;
					if (EventForRealValue != null)
						EventForRealValue();
				}
			}
		}
	}
}
