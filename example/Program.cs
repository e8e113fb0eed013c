using System;
using System.Globalization;
using BelneLia.Hydraulics.PropertyUtilities;

namespace PropertyUtilities.Example
{
	/// <summary>
	/// Flashes a methane, propane and n-hexane stream through the COMThermo pure-component package
	/// at the temperature (K) and pressure (Pa) given as arguments, then builds a small P-T table
	/// over the package and prints a density interpolated in it.
	/// </summary>
	internal static class Program
	{
		private static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.WriteLine("usage: Example.exe <temperature K> <pressure Pa>");
				return 1;
			}
			double T = double.Parse(args[0], CultureInfo.InvariantCulture), P = double.Parse(args[1], CultureInfo.InvariantCulture);

			// The stream: COMThermo compound ids, names and molecular weights, and mole fractions.
			FlowStream stream = new FlowStream();
			IPhase overall = stream.GetPhaseByID(0);
			overall.AddNewComponent(1, "Methane", 16.043);
			overall.AddNewComponent(3, "Propane", 44.097);
			overall.AddNewComponent(8, "n-Hexane", 86.177);
			double[] z = { 0.6, 0.25, 0.15 };
			for (int i = 0; i < z.Length; i++)
				overall.ComponentMoleFractions[i].Value = z[i];

			ImpIPPPWithCOMThermoPureComp package = new ImpIPPPWithCOMThermoPureComp(stream, PropertyPackage.PengRobinson);
			package.FlashStream(stream, FlashType.PTFlash, P, T);
			Console.WriteLine("Flash at {0} K and {1} Pa: {2} phase(s)", T, P, stream.NumberOfPhases);
			for (int i = 1; i <= stream.NumberOfPhases; i++)
			{
				IPhase phase = stream.GetPhaseByID(i);
				Console.WriteLine("  {0,-8} mole fraction {1:F4}, density {2:F2} kg/m3", phase.PhaseType, phase.MolarFraction.Value, phase.Density.Value);
			}

			// A 3 x 3 table around that point, flashed by the same package.
			ImpIPPPWithTableInterpolator table = new ImpIPPPWithTableInterpolator();
			table.InternalPropPackage = package;
			table.Initialise(PropertyPackage.PengRobinson, (InterpolatorOptions)0,
				PropertyType.Pressure, new double[] { 0.9 * P, P, 1.1 * P }, 0.1 * P,
				PropertyType.Temperature, new double[] { T - 10, T, T + 10 }, 10, stream);
			table.GenerateTable();
			double p = 1.05 * P, t = T + 5;
			Console.WriteLine("Interpolated density at {0} K and {1} Pa: {2:F2} kg/m3", t, p,
				table.InterpolateProperty(PropertyType.Density, PhaseType.Overall, p, t));
			return 0;
		}
	}
}
