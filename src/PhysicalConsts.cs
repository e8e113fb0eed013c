using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics.PropertyUtilities
{
	[ComVisible(false)]
	public class PhysicalConsts
	{		
		public static bool IsEmpty(double aVar)
		{
			if (aVar == RealValue.FEMPTY)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		public static bool IsEmpty(int aVar)
		{
			if (aVar == EMPTY)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// Acceleration of gravity
		public const double g = 9.80665;
		/// <summary>
		/// Integer sentinel used by IsEmpty(int); it has the same magnitude as RealValue.FEMPTY.
		/// </summary>
		private const int EMPTY = -32767;
		/// <summary>
		/// Gas constant in J/(kmol·K), so molar quantities built on it are per kmol.
		/// </summary>
		public const double Rm = 8314.34;
		public const double N = 6.0225e+23;

		// Speed of light
		public const double C0 = 2.998e+8; 

		public const double P0 = 101325.0; //pressure at sea level in constant atmosphere in uphysical units Pa;

		// Const at 15.6 degC
		public const double TF60 = 288.71;
    }
}
