using System;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.MathLibrary
{
	/// <summary>
	/// ChangeOption Type
	/// </summary>
  [ComVisible(false)]
  public enum BracketExpandType
  {
		/// <summary>
		/// DecreaseMimimum
		/// </summary>
    DecreaseMinimum,
		/// <summary>
		/// IncreaseMaximum
		/// </summary>
		IncreaseMaximum,
		/// <summary>
		/// ChangeBoth
		/// </summary>
		ChangeBoth
  }

  /// <summary>
	/// A unary function taking a double and returning a double. Used as a passable function reference
	/// that can be used as a worker function can be passed to a root finder
  /// </summary>
  [ComVisible(false)]
  public delegate double UnaryFunction(double x);
}
