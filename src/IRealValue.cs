using System;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	/// <summary>
	/// State of a real value, tested as flags.
	/// </summary>
	[Flags]
	public enum ValueState
	{
		vsNone = 0,
		vsUnknown = 1,
		vsError = 2
	}

	/// <summary>
	/// A real value with a state and high and low limits.
	/// </summary>
	public interface IRealValue
	{
		Double Value { get; set; }
		Double HighLimit { get; set; }
		Double LowLimit { get; set; }
		ValueState State { get; }
		bool IsUnknown { get; }
		bool HasError { get; }
		bool IsInRange(double data);
		void AssignFrom(IRealValue existing);
		void Erase();
	}

	/// <summary>
	/// A real value that calls back when it changes.
	/// </summary>
	public interface IRealValueWithCallBack : IRealValue
	{
		CallBackType CallBack { get; set; }
		bool IsDisabled { get; }
		void DisableCallBack();
		void EnableCallBack();
	}
}
