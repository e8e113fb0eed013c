/*
 * Builds `ImpIPPPWithTableInterpolator` grids of flashed streams over two independent variables,
 * using a package handed in through `InternalPropPackage`. It checks grid points against direct
 * flashes and points between them against a bilinear value recomputed by `Cell` from the stored
 * corner streams. It also checks which flash type follows from the chosen axes, and use of the
 * table as a package. With `Mode` on it checks how the grid is widened. Finally it checks writing
 * ADM and CSV files, reading them back, and the licence check met by a table that builds its own
 * package.
 */
using System;
using System.IO;
using System.Linq;
using BelneLia.Hydraulics.PropertyUtilities;
using Xunit;

namespace PropertyUtilities.Tests
{
	// Property tables over the COMThermo pure-component package made with a stream and over the
	// Flarenet package, both handed in through InternalPropPackage as the host does. Pa, K, kJ/kg.
	[Collection("FnCalc32")]
	public class TableInterpolatorTests
	{
		/// <summary>
		/// This is a 3×3 grid. The spacings 1e6 and 20 passed to `Table` match these steps.
		/// </summary>
		static readonly double[] Ps = { 2e6, 3e6, 4e6 }, Ts = { 280, 300, 320 };

		static FlowStream Feed() => ComThermoTests.Feed();

		static ImpIPPPWithCOMThermoPureComp PureComp(IFlowStream s) => new ImpIPPPWithCOMThermoPureComp(s, PropertyPackage.PengRobinson);

		/// <summary>
		/// The order matters: the internal package is set in the initializer before `Initialise`.
		/// `GenerateTable` then fills the grid for the requested phases, defaulting to `Variable`.
		/// </summary>
		static ImpIPPPWithTableInterpolator Table(IPhysicalPropertyPackage pkg, IFlowStream s, PropertyType xType, double[] x, double xGrid,
			PropertyType yType, double[] y, double yGrid, CalculatedPhasesEnum phases = CalculatedPhasesEnum.Variable)
		{
			var t = new ImpIPPPWithTableInterpolator { InternalPropPackage = pkg };
			t.Initialise(PropertyPackage.PengRobinson, (InterpolatorOptions)0, xType, x, xGrid, yType, y, yGrid, s);
			t.GenerateTable(phases);
			return t;
		}

		static double Prop(IFlowStream s, PhaseType ph, PropertyType p) => s.GetPhaseByType(ph).GetProperty(p);

		// Bilinear value over the grid cell holding (x, y), from the streams stored at its corners.
		static double Cell(ImpIPPPWithTableInterpolator t, PropertyType p, PhaseType ph, double x, double y)
		{
			double[] xs = t.Xdata, ys = t.Ydata;
			// `i` and `j` pick the last grid value strictly below the point, clamped to 0. A point
			// on an interior grid line therefore uses the cell below it. For (2.5e6, 310), i = 0
			// and j = 1, so fx = 0.5 and fy = 0.5. The value is interpolated in y on both x edges,
			// then in x.
			int i = Math.Max(0, Array.FindLastIndex(xs, v => v < x)), j = Math.Max(0, Array.FindLastIndex(ys, v => v < y));
			Func<int, int, double> at = (a, b) => Prop(t.GetStream(xs[a], ys[b]), ph, p);
			double fx = (x - xs[i]) / (xs[i + 1] - xs[i]), fy = (y - ys[j]) / (ys[j + 1] - ys[j]);
			double lo = at(i, j) + fy * (at(i, j + 1) - at(i, j)), hi = at(i + 1, j) + fy * (at(i + 1, j + 1) - at(i + 1, j));
			return lo + fx * (hi - lo);
		}

		static void Near(double expected, double actual, double relative) =>
			Assert.True(Math.Abs(actual - expected) <= relative * Math.Abs(expected), $"expected {expected}, got {actual}");

		/// <summary>
		/// The messages of an exception and all its inner exceptions are joined with " | ". A
		/// `Contains` check then finds a message at any depth.
		/// </summary>
		static string Chain(Exception e) => e == null ? "" : e.Message + " | " + Chain(e.InnerException);

		[Theory]
		[InlineData("COMThermo")]
		[InlineData("Flarenet")]
		public void PTTableOverAHandedInPackage(string engine)
		{
			// The Flarenet run uses the four-component TwoPhase feed, and the COMThermo run uses
			// `Feed`. Each direct flash below uses a fresh stream of the same kind.
			Func<FlowStream> feed = engine == "Flarenet" ? () => Fluids.Stream(Fluids.TwoPhase) : (Func<FlowStream>)Feed;
			FlowStream s = feed();
			IPhysicalPropertyPackage pkg = engine == "Flarenet" ? (IPhysicalPropertyPackage)Fluids.Package(s) : PureComp(s);
			var t = Table(pkg, s, PropertyType.Pressure, Ps, 1e6, PropertyType.Temperature, Ts, 20);
			Assert.True(t.IsReady);
			Assert.Equal(FlashType.PTFlash, t.FlashType);

			// A grid point holds the package's own flash there, vapour first and liquid second.
			FlowStream direct = feed();
			pkg.FlashStream(direct, FlashType.PTFlash, 3e6, 300);
			IFlowStream g = t.GetStream(3e6, 300);
			// In a stored grid stream, phase ID 1 is the vapour and ID 2 the liquid.
			Assert.Equal(PhaseType.Vapour, g.GetPhaseByID(1).PhaseType);
			Assert.Equal(PhaseType.Liquid, g.GetPhaseByID(2).PhaseType);
			foreach (PhaseType ph in new[] { PhaseType.Vapour, PhaseType.Liquid })
				Assert.Equal(Prop(direct, ph, PropertyType.Density), Prop(g, ph, PropertyType.Density), 9);

			// Between grid points: bilinear in the cell, for one property and for a whole stream.
			double rho = t.InterpolateProperty(PropertyType.Density, PhaseType.Vapour, 2.5e6, 310);
			Near(Cell(t, PropertyType.Density, PhaseType.Vapour, 2.5e6, 310), rho, 1e-12);
			// Vapour density rises with pressure and falls with temperature. The corner (2e6, 320)
			// is therefore the low end of the cell and (3e6, 300) the high end.
			Assert.InRange(rho, Prop(t.GetStream(2e6, 320), PhaseType.Vapour, PropertyType.Density), Prop(t.GetStream(3e6, 300), PhaseType.Vapour, PropertyType.Density));
			FlowStream w = feed();
			t.InterpolateStream(w, 2.5e6, 310);
			// `InterpolateStream` writes the same vapour density into `w` that
			// `InterpolateProperty` gave. It also fills the liquid by bilinear interpolation and
			// phase fractions that sum to 1.
			Assert.Equal(rho, Prop(w, PhaseType.Vapour, PropertyType.Density), 12);
			Near(Cell(t, PropertyType.Viscosity, PhaseType.Liquid, 2.5e6, 310), Prop(w, PhaseType.Liquid, PropertyType.Viscosity), 1e-12);
			Assert.Equal(1.0, Prop(w, PhaseType.Vapour, PropertyType.MolarFraction) + Prop(w, PhaseType.Liquid, PropertyType.MolarFraction), 9);

			// Mode off: outside the grid there is no value and no stream, and the grid stays.
			Assert.Equal(RealValue.FEMPTY, t.InterpolateProperty(PropertyType.Density, PhaseType.Vapour, 5e6, 300));
			Assert.Null(t.GetStream(3e6, 340));
			Assert.Equal(3, t.Ylength);
		}

		[Fact]
		public void PHAndTHTablesHoldTheStateOfTheirGridPoints()
		{
			FlowStream s = Feed();
			var pkg = PureComp(s);
			// Enthalpies of the PT flashes at 3 MPa, and at 300 K for 4, 3 and 2 MPa (ascending).
			Func<double, double, double> h = (p, T) => { FlowStream f = Feed(); pkg.FlashStream(f, FlashType.PTFlash, p, T); return f.GetPhaseByID(0).Enthalpy.Value; };
			double[] hT = Ts.Select(T => h(3e6, T)).ToArray(), hP = Ps.Reverse().Select(p => h(p, 300)).ToArray();

			// An enthalpy axis with pressure gives a PH table. Its grid points must come back to
			// the temperatures the enthalpies were taken at, and midway between two enthalpies the
			// temperature lies between theirs.
			var ph = Table(pkg, s, PropertyType.Pressure, Ps, 1e6, PropertyType.Enthalpy, hT, hT[1] - hT[0]);
			Assert.Equal(FlashType.PHFlash, ph.FlashType);
			for (int j = 0; j < 3; j++)
				Assert.Equal(Ts[j], ph.GetStream(3e6, hT[j]).GetPhaseByID(0).Temperature.Value, 3);
			Assert.InRange(ph.InterpolateProperty(PropertyType.Temperature, PhaseType.Vapour, 3e6, (hT[0] + hT[1]) / 2), Ts[0], Ts[1]);

			var th = Table(pkg, s, PropertyType.Temperature, new double[] { 300, 310 }, 10, PropertyType.Enthalpy, hP, hP[1] - hP[0]);
			Assert.Equal(FlashType.THFlash, th.FlashType);
			for (int j = 0; j < 3; j++)
				Near(Ps[2 - j], th.GetStream(300, hP[j]).GetPhaseByID(0).Pressure.Value, 1e-3);
		}

		[Theory]
		[InlineData(PropertyType.Pressure, PropertyType.Temperature, FlashType.PTFlash)]
		[InlineData(PropertyType.Pressure, PropertyType.Entropy, FlashType.PSFlash)]
		[InlineData(PropertyType.Pressure, PropertyType.Enthalpy, FlashType.PHFlash)]
		[InlineData(PropertyType.Temperature, PropertyType.Enthalpy, FlashType.THFlash)]
		[InlineData(PropertyType.Temperature, PropertyType.Entropy, FlashType.TSFlash)]
		// Refused: the first named property second, a pair whose sum is that of P-H, another pair.
		[InlineData(PropertyType.Temperature, PropertyType.Pressure, null)]
		[InlineData(PropertyType.Temperature, PropertyType.Temperature, null)]
		[InlineData(PropertyType.Pressure, PropertyType.Density, null)]
		public void FlashTypeFollowsTheIndependentVariables(PropertyType x, PropertyType y, FlashType? expected)
		{
			// A bare Flarenet package as the internal package is enough here: `Initialise` alone
			// is expected to set `FlashType` and `IsReady`, with no `GenerateTable`.
			var t = new ImpIPPPWithTableInterpolator { InternalPropPackage = new AHPPPWithFlarenet() };
			Action init = () => t.Initialise(PropertyPackage.PengRobinson, (InterpolatorOptions)0, x, new double[] { 1, 2 }, 1, y, new double[] { 1, 2 }, 1, Feed());
			if (expected == null)
			{
				Assert.Throws<ArgumentOutOfRangeException>(init);
				Assert.False(t.IsReady);
				return;
			}
			init();
			Assert.Equal(expected.Value, t.FlashType);
			Assert.True(t.IsReady);
		}

		[Fact]
		public void AsAPackageTheTableFlashesAndCalculatesFromTheGrid()
		{
			FlowStream s = Feed();
			var pkg = PureComp(s);
			var t = Table(pkg, s, PropertyType.Pressure, Ps, 1e6, PropertyType.Temperature, Ts, 20);

			// Flashing `s`, the stream the table was made with, fills it with two phases from the
			// grid. `CalculateProperty` gives exactly what `InterpolateProperty` gives at the same
			// point.
			t.FlashStream(s, FlashType.PTFlash, 2.5e6, 310);
			Assert.Equal(2, s.NumberOfPhases);
			Near(Cell(t, PropertyType.Density, PhaseType.Vapour, 2.5e6, 310), Prop(s, PhaseType.Vapour, PropertyType.Density), 1e-12);
			Assert.Equal(t.InterpolateProperty(PropertyType.Viscosity, PhaseType.Liquid, 2.5e6, 310), t.CalculateProperty(s, PropertyType.Viscosity, PhaseType.Liquid, FlashType.PTFlash, 2.5e6, 310));
			Assert.Equal(Prop(s, PhaseType.Liquid, PropertyType.Viscosity), t.CalculateProperty(s, PropertyType.Viscosity, PhaseType.Liquid, FlashType.PTFlash, 2.5e6, 310), 12);
			// The shorter forms read P and T from the stream's overall phase.
			s.GetPhaseByID(0).Pressure.Value = 3.5e6;
			s.GetPhaseByID(0).Temperature.Value = 290;
			Assert.Equal(t.InterpolateProperty(PropertyType.Density, PhaseType.Liquid, 3.5e6, 290), t.CalculateProperty(s, PropertyType.Density, PhaseType.Liquid, FlashType.PTFlash));

			// Bubble and dew points, and the surface tension, come from the package itself.
			double bubble = t.CalculateBubblePoint(s, 3e6), dew = t.CalculateDewPoint(s, 3e6);
			Assert.Equal(pkg.CalculateBubblePoint(s, 3e6), bubble, 9);
			Assert.Equal(pkg.CalculateDewPoint(s, 3e6), dew, 9);
			Assert.True(bubble < 300 && 300 < dew);

			// Another stream, or another flash type, gets FEMPTY and is left as it was.
			FlowStream other = Feed();
			Assert.Equal(RealValue.FEMPTY, t.CalculateProperty(other, PropertyType.Density, PhaseType.Vapour, FlashType.PTFlash, 2.5e6, 310));
			Assert.Equal(RealValue.FEMPTY, t.CalculateBubblePoint(other, 3e6));
			Assert.Equal(RealValue.FEMPTY, t.CalculateProperty(s, PropertyType.Density, PhaseType.Vapour, FlashType.PHFlash, 2.5e6, 310));
			t.FlashStream(other, FlashType.PTFlash, 2.5e6, 310);
			Assert.Equal(1, other.NumberOfPhases);
		}

		[Fact]
		public void ModeOnExtendsTheGridToAPointOutsideIt()
		{
			FlowStream s = Feed();
			var pkg = PureComp(s);
			var t = Table(pkg, s, PropertyType.Pressure, Ps, 1e6, PropertyType.Temperature, Ts, 20);
			// With `Mode` on, a lookup at 345 K, beyond the 320 K edge, adds 345 to the
			// temperature axis. The value then comes from the widened grid.
			t.Mode = true;
			double rho = t.InterpolateProperty(PropertyType.Density, PhaseType.Vapour, 3.5e6, 345);
			Assert.Contains(345.0, t.Ydata);
			Assert.True(t.Ylength > 3);
			// The value is the extended table's, and within the screening's 5 % of a flash there.
			Near(Cell(t, PropertyType.Density, PhaseType.Vapour, 3.5e6, 345), rho, 1e-12);
			FlowStream f = Feed();
			pkg.FlashStream(f, FlashType.PTFlash, 3.5e6, 345);
			Near(Prop(f, PhaseType.Vapour, PropertyType.Density), rho, 0.05);
		}

		[Fact]
		public void ModeOnLookupsAfterScreeningUseTheRequestedPoint()
		{
			FlowStream s = Feed();
			var t = Table(PureComp(s), s, PropertyType.Pressure, Ps, 1e6, PropertyType.Temperature, Ts, 20);
			t.Mode = true;
			// Both axes are widened, and the screening then adds the dew points as rows below 460 K.
			IPhase g = t.GetStream(5e6, 460).GetPhaseByID(0);
			Assert.True(t.Ylength > 4);
			Assert.Equal(5e6, g.Pressure.Value, 3);
			Assert.Equal(460, g.Temperature.Value, 6);
			// A property interpolated after a widening and screening comes from the cell that holds the point.
			t = Table(PureComp(s), s, PropertyType.Pressure, Ps, 1e6, PropertyType.Temperature, Ts, 20);
			t.Mode = true;
			double rho = t.InterpolateProperty(PropertyType.Density, PhaseType.Vapour, 4.5e6, 310);
			Near(Cell(t, PropertyType.Density, PhaseType.Vapour, 4.5e6, 310), rho, 1e-12);
			// Widened below the bubble point, the all-liquid rows hold the liquid and no vapour.
			t = Table(PureComp(s), s, PropertyType.Pressure, Ps, 1e6, PropertyType.Temperature, Ts, 20);
			t.Mode = true;
			IFlowStream l = t.GetStream(2e6, 150);
			FlowStream f = Feed();
			PureComp(f).FlashStream(f, FlashType.PTFlash, 2e6, 150);
			Assert.Equal(Prop(f, PhaseType.Liquid, PropertyType.Density), Prop(l, PhaseType.Liquid, PropertyType.Density), 9);
			Assert.Equal(0, Prop(l, PhaseType.Vapour, PropertyType.MolarFraction));
		}

		[Fact]
		public void ADMTablesWrittenInTempReadBackIntoAMatchingTable()
		{
			string dir = Path.Combine(Path.GetTempPath(), "table" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			// Setting TEMP to the new folder makes the written tables land there, named PL plus
			// the number as six digits. The wet four-component feed with `VapourLiquidLiquid`
			// yields a water file (TWB) beside the TAB file, and `WriteCSVtable` adds the CSV.
			Environment.SetEnvironmentVariable("TEMP", dir);
			FlowStream s = Fluids.Stream(Fluids.Wet);
			var t = Table(Fluids.Package(s), s, PropertyType.Pressure, Ps, 1e6, PropertyType.Temperature, Ts, 20, CalculatedPhasesEnum.VapourLiquidLiquid);
			t.WriteADMtable(7);
			t.WriteCSVtable(7);
			foreach (string ext in new[] { "TAB", "TWB", "CSV" })
				Assert.True(File.Exists(Path.Combine(dir, "PL000007." + ext)), ext);
			string csv = File.ReadAllText(Path.Combine(dir, "PL000007.CSV"));
			Assert.Contains("X property,Pressure", csv);
			Assert.Contains("WATER_DENSITY", csv);

			// A table read back from the two files takes no package. It must report the same flash
			// type and axes as the table that wrote them.
			var r = new ImpIPPPWithTableInterpolator(null, dir + "\\PL000007.TAB", dir + "\\PL000007.TWB");
			Assert.True(r.IsReady);
			Assert.Equal(FlashType.PTFlash, r.FlashType);
			Assert.Equal(Ps, r.Xdata);
			Assert.Equal(Ts, r.Ydata);
			double a = 0, b = 0, x = 0, y = 0;
			foreach (PhaseType ph in new[] { PhaseType.Vapour, PhaseType.Liquid, PhaseType.Aqueous })
				foreach (PropertyType p in new[] { PropertyType.MolarFraction, PropertyType.Density, PropertyType.Viscosity, PropertyType.InternalEnergy, PropertyType.MolecularWeight, PropertyType.Conductivity })
				{
					for (int i = 0; i < 3; i++)
						for (int j = 0; j < 3; j++)
						{
							// `PlotProperty` writes the value at grid indices i and j into its
							// first ref argument, along with the coordinates. Every phase and
							// property must agree at every point and at one interpolated point.
							t.PlotProperty(p, ph, ref a, i, ref x, j, ref y);
							r.PlotProperty(p, ph, ref b, i, ref x, j, ref y);
							Near(a, b, 1e-6);
						}
					Near(t.InterpolateProperty(p, ph, 2.5e6, 310), r.InterpolateProperty(p, ph, 2.5e6, 310), 1e-6);
				}
			// This is the last value compared, the aqueous conductivity at (4 MPa, 320 K). Being
			// above 0 shows the water phase was read back with values.
			Assert.True(a > 0);

			// Written again by the table read back, both files are the same, derivatives included.
			r.WriteADMtable(8);
			foreach (string ext in new[] { "TAB", "TWB" })
			{
				// Lines holding DESCRIPTION are dropped before comparing. The rest of each file
				// must be identical whether written by the original table or by the one read back.
				Func<string, string[]> lines = f => File.ReadAllLines(Path.Combine(dir, f)).Where(l => !l.Contains("DESCRIPTION")).ToArray();
				Assert.Equal(lines("PL000007." + ext), lines("PL000008." + ext));
			}
			Directory.Delete(dir, true);
		}

		[Fact]
		public void TwoPhaseTableWritesNoWaterFileAndReadsBackWithTwoPhases()
		{
			string dir = Path.Combine(Path.GetTempPath(), "table" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("TEMP", dir);
			FlowStream s = Feed();
			var t = Table(PureComp(s), s, PropertyType.Pressure, Ps, 1e6, PropertyType.Temperature, Ts, 20);
			t.WriteADMtable(3);
			// The default `Variable` phases over the pure-component feed write no water file.
			// Reading back with a TWB path that does not exist still gives two-phase streams with
			// no aqueous phase.
			Assert.False(File.Exists(Path.Combine(dir, "PL000003.TWB")));
			var r = new ImpIPPPWithTableInterpolator(null, dir + "\\PL000003.TAB", dir + "\\PL000003.TWB");
			IFlowStream g = r.GetStream(3e6, 300);
			Assert.Equal(2, g.NumberOfPhases);
			Assert.Null(g.GetPhaseByType(PhaseType.Aqueous));
			Near(Prop(t.GetStream(3e6, 300), PhaseType.Liquid, PropertyType.Density), Prop(g, PhaseType.Liquid, PropertyType.Density), 1e-6);
			Assert.Equal(3e6, g.GetPhaseByID(0).Pressure.Value);
			Directory.Delete(dir, true);
		}

		[Fact]
		public void OwnPackageMeetsTheLicenceCheckAndIsRefused()
		{
			// Without `InternalPropPackage`, the table builds its own package and meets the
			// licence check. The refusal appears somewhere in the exception chain, so `ThrowsAny`
			// is used.
			Exception e = Assert.ThrowsAny<Exception>(() => new ImpIPPPWithTableInterpolator(null, PropertyPackage.PengRobinson, (InterpolatorOptions)0,
				PropertyType.Pressure, Ps, 1e6, PropertyType.Temperature, Ts, 20, Feed()));
			Assert.Contains("checkLicense failed.", Chain(e));

			var t = new ImpIPPPWithTableInterpolator { LicenseCookie = 1 };
			e = Assert.ThrowsAny<Exception>(() => t.Initialise(PropertyPackage.PengRobinson, (InterpolatorOptions)0, PropertyType.Pressure, Ps, 1e6, PropertyType.Temperature, Ts, 20, Feed()));
			Assert.Contains("checkLicense failed.", Chain(e));
			Assert.False(t.IsReady);

			// A Flarenet package cannot be made here at all.
			t = new ImpIPPPWithTableInterpolator { PackageBase = IPPPOptionalPackageBaseEnum.FlarenetProperty };
			e = Assert.ThrowsAny<Exception>(() => t.Initialise(PropertyPackage.PengRobinson, (InterpolatorOptions)0, PropertyType.Pressure, Ps, 1e6, PropertyType.Temperature, Ts, 20, Feed()));
			Assert.Contains("Use the set InternalPropPackage property.", Chain(e));
		}
	}
}
