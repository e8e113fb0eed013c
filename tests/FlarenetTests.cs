/*
 * Tests a Peng-Robinson Flarenet package on streams of methane, propane, n-hexane and water.
 * `Fluids.Stream` builds a new stream and fills its overall phase with the four components and a
 * composition. `Fluids.Package` initialises a package on such a stream. The tests then flash that
 * stream or fresh ones and read phases, derivatives and settings back. The tests cover flashes,
 * bubble and dew points, single-property calls, the no-reflash zone, liquid-phase combination with
 * water and the licence hook. The "FnCalc32" collection is shared with the table and collection
 * tests, so every class that opens the engine runs in series.
 */
using System;
using BelneLia.Hydraulics.PropertyUtilities;
using Xunit;

namespace PropertyUtilities.Tests
{
	/// <summary>
	/// Streams of methane, propane, n-hexane and water, as the host hands them to the Flarenet
	/// package: pressure in Pa, component critical pressure in kPa, ideal-gas enthalpy
	/// H = sum c[k] T^k in J/kmol.
	/// </summary>
	internal static class Fluids
	{
		/// <summary>
		/// The gas constant in J/(kmol K), matching the kmol-based enthalpy. The ideal-gas checks
		/// use it as density = P MW / (R T). For example, MW 20 at 2e6 Pa and 300 K gives 4e7 /
		/// 2494338 ≈ 16.04 kg/m3.
		/// </summary>
		internal const double R = 8314.46;
		// name, MW, Tc K, Pc kPa, acentric factor, NBP K, liquid density kg/m3, Vc m3/kmol,
		// Cp = a + b T (J/kmol/K): a, b, viscosity theta A, B, Watson K
		static readonly object[][] Data =
		{
			new object[] { "Methane", 16.043, 190.56, 4599.0, 0.0115, 111.66, 300.0, 0.0986, 19250.0, 52.13, 114.14, 57.60, 19.5 },
			new object[] { "Propane", 44.097, 369.83, 4248.0, 0.1523, 231.11, 500.7, 0.2000, -4224.0, 306.3, 222.67, 133.41, 14.7 },
			new object[] { "n-Hexane", 86.177, 507.60, 3025.0, 0.3013, 341.88, 659.4, 0.3680, -4413.0, 582.0, 362.79, 207.09, 12.8 },
			new object[] { "H2O", 18.015, 647.10, 22064.0, 0.3449, 373.15, 998.2, 0.0559, 32240.0, 1.924, 658.25, 283.16, 8.0 },
		};

		/// <summary>
		/// Mole fractions are in the order of the Data rows: methane, propane, n-hexane, water.
		/// Each set sums to 1, for example 0.5 + 0.2 + 0.3 + 0.0. Only Wet has water in it.
		/// </summary>
		internal static readonly double[] TwoPhase = { 0.5, 0.2, 0.3, 0.0 };
		internal static readonly double[] Gas = { 0.9, 0.08, 0.02, 0.0 };
		internal static readonly double[] Oil = { 0.02, 0.08, 0.9, 0.0 };
		internal static readonly double[] Wet = { 0.4, 0.15, 0.25, 0.2 };

		/// <summary>
		/// Component numbers start at 1, and only the fourth row is tagged "Water", which the
		/// aqueous-phase test relies on. The acentric factor is copied into the Costald
		/// acentricity, while the Costald volume is left at 0.
		/// </summary>
		internal static FlowStream Stream(double[] z)
		{
			var s = new FlowStream(1);
			IPhase ov = s.GetPhaseByID(0);
			for (int i = 0; i < Data.Length; i++)
			{
				object[] d = Data[i];
				var c = new Component((string)d[0], i + 1, (double)d[1], i == 3 ? "Water" : "");
				c.CriticalTemperature.Value = (double)d[2];
				c.CriticalPressure.Value = (double)d[3];
				c.Acentricity.Value = (double)d[4];
				c.CostaldAcentricity.Value = (double)d[4];
				c.NormalBoilingPoint.Value = (double)d[5];
				c.LiquidDensity.Value = (double)d[6];
				c.CriticalVolume.Value = (double)d[7];
				c.CostaldVolume.Value = 0.0;
				// Cp = a + bT integrates to H = aT + bT²/2, so coefficient 1 takes a and
				// coefficient 2 takes b/2. For methane that is 19250 and 52.13 / 2 = 26.065.
				c.VapourEnthalpyCoeff(1).Value = (double)d[8];
				c.VapourEnthalpyCoeff(2).Value = (double)d[9] / 2;
				c.ViscosityThetaA.Value = (double)d[10];
				c.ViscosityThetaB.Value = (double)d[11];
				c.WatsonK.Value = (double)d[12];
				ov.AddComponent(c);
			}
			// `z[i]` goes to the i-th component in the order the components were added above. A
			// composition therefore has to follow the Data rows.
			for (int i = 0; i < z.Length; i++)
				ov.ComponentMoleFractions[i].Value = z[i];
			return s;
		}

		/// <summary>
		/// This is generic so that a subclass such as `LicensedFlarenet` is set up the same way as
		/// the base package. The package type and enthalpy method are set before `Initialize`. The
		/// two arrays are n×n, sized from the stream's component count and left at zero.
		/// `RefusesStreamsItWasNotSetUpFor` shows that sizes which disagree with the stream make
		/// `Initialize` throw.
		/// </summary>
		internal static T Package<T>(IFlowStream s) where T : AHPPPWithFlarenet, new()
		{
			var p = new T();
			p.PropertyPackage = FlarenetPropertyPkgType.PengRobinson;
			p.EnthalpyMethod = FlarenetEnthalpyMethodType.PengRobinson;
			int n = s.GetPhaseByID(0).NumberOfCompounds;
			p.Initialize(s, new double[n, n], new double[n, n]);
			return p;
		}

		internal static AHPPPWithFlarenet Package(IFlowStream s) => Package<AHPPPWithFlarenet>(s);
	}

	// The engine keeps one component set for the whole process: tests that open it run one at a time.
	[Collection("FnCalc32")]
	public class FlarenetTests
	{
		const double P = 2e6, T = 300.0;

		/// <summary>
		/// The tolerance is relative to |expected|. When expected is 0, only an exact 0 passes.
		/// </summary>
		static void Near(double expected, double actual, double relative) =>
			Assert.True(Math.Abs(actual - expected) <= relative * Math.Abs(expected), $"expected {expected}, got {actual}");

		[Fact]
		public void FlashesGivePhasesAndOverallState()
		{
			FlowStream s = Fluids.Stream(Fluids.TwoPhase);
			AHPPPWithFlarenet pkg = Fluids.Package(s);

			// At 2 MPa and 300 K the TwoPhase feed splits into vapour and liquid. The molar and
			// mass phase fractions must each add up to 1.
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			IPhase ov = s.GetPhaseByID(0), vap = s.GetPhaseByType(PhaseType.Vapour), liq = s.GetPhaseByType(PhaseType.Liquid);
			Assert.InRange(vap.MolarFraction.Value, 0.05, 0.95);
			Near(1.0, vap.MolarFraction.Value + liq.MolarFraction.Value, 1e-9);
			Near(1.0, vap.MassFraction.Value + liq.MassFraction.Value, 1e-9);
			// `Assert.Equal` with an integer third argument rounds both doubles to that many
			// decimal places. Here 9 means agreement to about 1e-9 absolute, unlike `Near`, which
			// is relative.
			Assert.Equal(vap.MolarFraction.Value, ov.MolarVapourFraction.Value, 9);
			// the vapour is an ideal gas, the liquid far denser; the overall density adds volumes
			Near(P * vap.MolecularWeight.Value / (Fluids.R * T), vap.Density.Value, 1e-9);
			Assert.True(liq.Density.Value > 10 * vap.Density.Value);
			// The overall density adds specific volumes by mass fraction. For example, w_v 0.3 at
			// 20 kg/m3 and w_l 0.7 at 600 kg/m3 give 1 / (0.015 + 0.00117) ≈ 61.9 kg/m3.
			Near(1 / (vap.MassFraction.Value / vap.Density.Value + liq.MassFraction.Value / liq.Density.Value), ov.Density.Value, 1e-9);
			Assert.True(liq.Enthalpy.Value < vap.Enthalpy.Value);
			// The overall enthalpy is the mass-weighted mean of the phase enthalpies, so
			// enthalpies here are per unit mass.
			Near(vap.MassFraction.Value * vap.Enthalpy.Value + liq.MassFraction.Value * liq.Enthalpy.Value, ov.Enthalpy.Value, 1e-9);
			Assert.InRange(vap.Viscosity.Value, 5e-6, 5e-5);
			Assert.InRange(liq.Viscosity.Value, 2 * vap.Viscosity.Value, 1e-2);
			Assert.True(liq.SurfaceTension.Value > 0 && liq.Conductivity.Value > vap.Conductivity.Value);
			Assert.Equal(T, ov.Temperature.Value);
			Assert.Equal(P, ov.Pressure.Value);
			// These saved values are the targets for the PH and PS round trips below.
			double h = ov.Enthalpy.Value, sv = ov.Entropy.Value, vf = ov.MolarVapourFraction.Value;

			// PH and PS at the PT result's enthalpy and entropy come back to its temperature
			foreach (var (ft, spec) in new[] { (FlashType.PHFlash, h), (FlashType.PSFlash, sv) })
			{
				// A fresh stream for each spec means the result cannot come from the PT flash
				// already stored on `s`. The temperature must come back to 2 decimals and the
				// vapour fraction to 4.
				FlowStream s2 = Fluids.Stream(Fluids.TwoPhase);
				pkg.FlashStream(s2, ft, P, spec);
				Assert.Equal(T, s2.GetPhaseByID(0).Temperature.Value, 2);
				Assert.Equal(vf, s2.GetPhaseByID(0).MolarVapourFraction.Value, 4);
			}

			FlowStream s3 = Fluids.Stream(Fluids.TwoPhase);
			// In a PV flash the spec is the molar vapour fraction. The temperature it finds must
			// lie at least 1 K inside the bubble-dew range at the same pressure.
			pkg.FlashStream(s3, FlashType.PVFlash, P, 0.5);
			Assert.Equal(0.5, s3.GetPhaseByType(PhaseType.Vapour).MolarFraction.Value, 6);
			double tb = pkg.CalculateBubblePoint(s3, P), td = pkg.CalculateDewPoint(s3, P);
			Assert.InRange(s3.GetPhaseByID(0).Temperature.Value, tb + 1, td - 1);

			// an enthalpy the engine cannot reach fails the flash and leaves the stream as it was
			double h3 = s3.GetPhaseByID(0).Enthalpy.Value;
			// `Assert.Throws<Exception>` passes only for exactly `System.Exception`, not a
			// subclass. The stream's enthalpy is read before and after to show the failed flash
			// wrote nothing.
			Assert.Throws<Exception>(() => pkg.FlashStream(s3, FlashType.PHFlash, P, 1e9));
			Assert.Equal(h3, s3.GetPhaseByID(0).Enthalpy.Value);
		}

		[Fact]
		public void PointsAndPropertiesLeaveTheStreamAsItWas()
		{
			FlowStream s = Fluids.Stream(Fluids.TwoPhase);
			AHPPPWithFlarenet pkg = Fluids.Package(s);
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			IPhase vap = s.GetPhaseByType(PhaseType.Vapour), liq = s.GetPhaseByType(PhaseType.Liquid);
			double vf = s.GetPhaseByID(0).MolarVapourFraction.Value;

			// These forms take no pressure and run on `s` as just flashed at 2 MPa. The test
			// expects them to bracket the 300 K of that two-phase flash.
			double tb = pkg.CalculateBubblePoint(s), td = pkg.CalculateDewPoint(s);
			Assert.True(tb < T && T < td);
			// just above the bubble point a PT flash finds the first vapour, just below none
			FlowStream probe = Fluids.Stream(Fluids.TwoPhase);
			pkg.FlashStream(probe, FlashType.PTFlash, P, tb + 0.5);
			Assert.InRange(probe.GetPhaseByID(0).MolarVapourFraction.Value, 1e-6, 0.1);
			pkg.FlashStream(probe, FlashType.PTFlash, P, tb - 0.5);
			// This is an exact comparison, so just below the bubble point the vapour fraction must
			// be exactly 0.
			Assert.Equal(0.0, probe.GetPhaseByID(0).MolarVapourFraction.Value);

			// `CalculateProperty` with an explicit P and T must match the phase value of a flash
			// there. Without P and T (next line) it must match the stored liquid value exactly.
			Assert.Equal(vap.Density.Value, pkg.CalculateProperty(s, PropertyType.Density, PhaseType.Vapour, FlashType.PTFlash, P, T), 9);
			Assert.Equal(liq.Viscosity.Value, pkg.CalculateProperty(s, PropertyType.Viscosity, PhaseType.Liquid, FlashType.PTFlash));
			// `probe` flashed at 1.5 P gives the reference for a property asked of `s` at that
			// pressure. The final asserts show `s` keeps its 2 MPa state afterwards.
			pkg.FlashStream(probe, FlashType.PTFlash, 1.5 * P, T);
			Assert.Equal(probe.GetPhaseByType(PhaseType.Vapour).Density.Value,
				pkg.CalculateProperty(s, PropertyType.Density, PhaseType.Vapour, FlashType.PTFlash, 1.5 * P, T), 9);
			// The surface tension is expected from the liquid whether the liquid or the overall
			// phase is asked for, and 0 for the vapour.
			Assert.Equal(liq.SurfaceTension.Value, pkg.CalculateSurfaceTension(s, PhaseType.Liquid, FlashType.PTFlash, P, T), 12);
			Assert.Equal(liq.SurfaceTension.Value, pkg.CalculateSurfaceTension(s, PhaseType.Overall, FlashType.PTFlash), 12);
			Assert.Equal(0.0, pkg.CalculateSurfaceTension(s, PhaseType.Vapour, FlashType.PTFlash, P, T));
			// Below the bubble point there is no vapour to read; its surface tension stays 0.
			Assert.Contains("No Vapour phase", Assert.Throws<Exception>(() => pkg.CalculateProperty(s, PropertyType.Density, PhaseType.Vapour, FlashType.PTFlash, P, tb - 0.5)).InnerException.Message);
			Assert.Equal(0.0, pkg.CalculateSurfaceTension(s, PhaseType.Vapour, FlashType.PTFlash, P, tb - 0.5));

			// After bubble and dew points, property calls and a refused call, `s` still holds the
			// PT flash it started with.
			Assert.Equal(T, s.GetPhaseByID(0).Temperature.Value);
			Assert.Equal(P, s.GetPhaseByID(0).Pressure.Value);
			Assert.Equal(vf, s.GetPhaseByID(0).MolarVapourFraction.Value);
		}

		[Fact]
		public void RefusesStreamsItWasNotSetUpFor()
		{
			FlowStream s = Fluids.Stream(Fluids.TwoPhase);
			// A package never given `Initialize` refuses to flash, with "not been set-up" on the
			// inner exception.
			var bare = new AHPPPWithFlarenet();
			Assert.Contains("not been set-up", Assert.Throws<Exception>(() => bare.FlashStream(s, FlashType.PTFlash, P, T)).InnerException.Message);
			// A 4×4 array with a 3×3 array on a four-component stream must fail.
			Assert.Throws<Exception>(() => bare.Initialize(s, new double[4, 4], new double[3, 3]));

			AHPPPWithFlarenet pkg = Fluids.Package(s);
			var three = new FlowStream(1);
			// The three-component stream reuses the first three component objects of `s`. The
			// package set up for four components must refuse it both for a flash and for a bubble
			// point.
			for (int i = 0; i < 3; i++)
				three.GetPhaseByID(0).AddComponent(s.GetPhaseByID(0).GetComponent(i));
			Assert.Throws<Exception>(() => pkg.FlashStream(three, FlashType.PTFlash, P, T));
			Assert.Throws<Exception>(() => pkg.CalculateBubblePoint(three, P));
		}

		[Fact]
		public void NoReflashZoneSkipsFlashesCloseToTheStoredState()
		{
			FlowStream s = Fluids.Stream(Fluids.Gas);
			AHPPPWithFlarenet pkg = Fluids.Package(s);
			// A negative zone is refused with `ArgumentOutOfRangeException`.
			Assert.Throws<ArgumentOutOfRangeException>(() => pkg.NoReflashZone = -0.1);
			// With 0.01, a request at 1.005 MPa, which is 0.5 % from the stored 1 MPa, is expected
			// to be skipped: pressure and density stay as they were. At 1.05 MPa, 5 % away, the
			// stream is reflashed. The all-vapour gas density then scales with pressure at fixed
			// T, by 1.05.
			pkg.NoReflashZone = 0.01;
			pkg.FlashStream(s, FlashType.PTFlash, 1e6, 350);
			double rho = s.GetPhaseByID(0).Density.Value;

			pkg.FlashStream(s, FlashType.PTFlash, 1.005e6, 350);
			Assert.Equal(1e6, s.GetPhaseByID(0).Pressure.Value);
			Assert.Equal(rho, s.GetPhaseByID(0).Density.Value);
			pkg.FlashStream(s, FlashType.PTFlash, 1.05e6, 350);
			Assert.Equal(1.05e6, s.GetPhaseByID(0).Pressure.Value);
			Near(1.05 * rho, s.GetPhaseByID(0).Density.Value, 1e-9);
		}

		[Fact]
		public void CvAndDensityDerivativesOfAnIdealGasAndALiquid()
		{
			FlowStream gas = Fluids.Stream(Fluids.Gas);
			AHPPPWithFlarenet pkg = Fluids.Package(gas);
			const double p = 1e6, t = 350;
			pkg.FlashStream(gas, FlashType.PTFlash, p, t);
			IPhase vap = gas.GetPhaseByType(PhaseType.Vapour);
			// The Gas feed at 1 MPa and 350 K is expected to be all vapour, so ideal-gas formulas
			// apply within the tolerances.
			Assert.Equal(1.0, vap.MolarFraction.Value);
			// Cp - Cv = R/M, d(rho)/dP = 1/RT, d(rho)/dT = -P/RT^2 (molar density)
			Near(vap.Cp.Value - Fluids.R / vap.MolecularWeight.Value, pkg.CalculateCv(gas, PhaseType.Vapour), 1e-3);
			// The derivatives are of molar density: 1/(RT) = 1/(8314.46 × 350) ≈ 3.44e-7 kmol/(m3
			// Pa). The next line's -P/(RT²) ≈ -9.82e-4 kmol/(m3 K).
			Near(1 / (Fluids.R * t), pkg.CalculateDRhoDP(gas, PhaseType.Vapour), 2e-3);
			Near(-p / (Fluids.R * t * t), pkg.CalculateDRhoDT(gas, PhaseType.Vapour), 2e-3);

			FlowStream oil = Fluids.Stream(Fluids.Oil);
			// The Oil feed at 2 MPa and 300 K is all liquid. Its density rises only slightly with
			// pressure and falls with temperature.
			pkg.FlashStream(oil, FlashType.PTFlash, P, T);
			Assert.Equal(0.0, oil.GetPhaseByID(0).MolarVapourFraction.Value);
			Assert.InRange(pkg.CalculateDRhoDP(oil, PhaseType.Liquid), 1e-11, 1e-6);
			Assert.True(pkg.CalculateDRhoDT(oil, PhaseType.Liquid) < 0);
		}

		[Fact]
		public void LiquidPhaseCombinationWithWater()
		{
			FlowStream s = Fluids.Stream(Fluids.Wet);
			AHPPPWithFlarenet pkg = Fluids.Package(s);
			// Without combining, water gets its own aqueous phase, giving three phases with vapour
			// and oil. The test expects the water phase to be pure water and the oil to hold none.
			pkg.LiquidPhaseCombination = CombinationMethodForLiquidPhases.DoNotCombine;
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			Assert.Equal(3, s.NumberOfPhases);
			IPhase oil = s.GetPhaseByType(PhaseType.Liquid), water = s.GetPhaseByType(PhaseType.Aqueous);
			Assert.Equal(1.0, water.ComponentMoleFractions[3].Value);
			Assert.Equal(0.0, oil.ComponentMoleFractions[3].Value);
			Assert.True(water.Density.Value > oil.Density.Value && water.Viscosity.Value > 0);
			double hysys = new HYSYSEmulsionViscosityCorrelation().EmulsionViscosity(oil, water);
			double brinkman = new BrinkmanEmulsionViscosityCorrelation().EmulsionViscosity(oil, water);
			double linear = ViscosityCalculator.VolumeWeightedViscosity(oil, water);
			Assert.NotEqual(hysys, brinkman, 6);
			// Even when the liquids are not combined, `CombinedLiquidPhase` is filled. Its
			// viscosity is the HYSYS emulsion value and its mass fraction is the sum of the two
			// liquids.
			Assert.Equal(hysys, s.CombinedLiquidPhase.Viscosity.Value, 12);
			Near(oil.MassFraction.Value + water.MassFraction.Value, s.CombinedLiquidPhase.MassFraction.Value, 1e-12);

			// The local function sets the combination method and the correlation on the shared
			// `pkg` before each flash. The settings stay on the package, so each call sets both.
			void Flash(CombinationMethodForLiquidPhases cm, IEmulsionViscosityCorrelation cor, double expected)
			{
				FlowStream w = Fluids.Stream(Fluids.Wet);
				pkg.LiquidPhaseCombination = cm;
				pkg.EmulsionViscosityCorrelation = cor;
				pkg.FlashStream(w, FlashType.PTFlash, P, T);
				// the two liquids become one phase beside the vapour
				Assert.Equal(2, w.NumberOfPhases);
				Assert.Null(w.GetPhaseByType(PhaseType.Aqueous));
				Assert.Equal(expected, w.GetPhaseByType(PhaseType.Liquid).Viscosity.Value, 12);
				Assert.Equal(oil.MolarFraction.Value + water.MolarFraction.Value, w.GetPhaseByType(PhaseType.Liquid).MolarFraction.Value, 12);
			}
			// A null correlation with the HYSYS method gives the HYSYS viscosity. An explicit
			// Brinkman correlation gives Brinkman's value, and `LinearCombine` gives the
			// volume-weighted value whatever correlation is set.
			Flash(CombinationMethodForLiquidPhases.HysysMethodForWater_Oil, null, hysys);
			Flash(CombinationMethodForLiquidPhases.HysysMethodForWater_Oil, new BrinkmanEmulsionViscosityCorrelation(), brinkman);
			Flash(CombinationMethodForLiquidPhases.LinearCombine, new BrinkmanEmulsionViscosityCorrelation(), linear);
		}

		/// <summary>
		/// This subclass only exposes the base class's `server` field so the test can see when the
		/// licence client is created.
		/// </summary>
		class LicensedFlarenet : AHPPPWithFlarenet
		{
			public SLM.CSecServer Server => server;
		}

		[Fact]
		public void LicenseCookieLoadsARefusingLicenceClient()
		{
			FlowStream s = Fluids.Stream(Fluids.Gas);
			var pkg = Fluids.Package<LicensedFlarenet>(s);
			// `server` stays null until `LicenseCookie` is set. Setting it creates and loads a
			// client, shown by `GetLastError` no longer giving the not-loaded text. That client
			// refuses soft licences, validation and checkout.
			Assert.Null(pkg.Server);
			pkg.LicenseCookie = 1234;
			Assert.NotEqual("SLM COM object has not been loaded.", pkg.Server.GetLastError(1));
			Assert.False(pkg.Server.RegisterSoftLicense("FLARENET", "1.0", 1, 1234, out int soft));
			Assert.Equal(0, soft);
			Assert.Equal(SLM.LicenseStatus.NoLic, pkg.Server.ValidateLicense(1234));
			Assert.NotEqual("", pkg.Server.CheckOut("FLARENET", "1.0", out int cookie));
			// the Flarenet package itself asks for no licence
			pkg.FlashStream(s, FlashType.PTFlash, 1e6, 350);
			Assert.Equal(1.0, s.GetPhaseByID(0).MolarVapourFraction.Value);
			pkg.Dispose();
		}
	}
}
