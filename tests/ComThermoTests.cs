using System;
using System.IO;
using BelneLia.Hydraulics.PropertyUtilities;
using Xunit;

namespace PropertyUtilities.Tests
{
	// The COMThermo packages on the COMThermo stand-in (stubs/ComThermo), whose data files the build
	// installs under /Hyprotech/ComThermo.
	public class ComThermoTests
	{
		const double P = 3e6, T = 300;

		// Methane, propane and n-hexane (COMThermo ids 1, 3, 8) at 60/25/15 mol%, or another second
		// compound.
		internal static FlowStream Feed(int second = 3, double mw = 44.097)
		{
			var s = new FlowStream();
			IPhase p = s.GetPhaseByID(0);
			p.AddNewComponent(1, "", 16.043);
			p.AddNewComponent(second, "", mw);
			p.AddNewComponent(8, "", 86.177);
			double[] x = { 0.6, 0.25, 0.15 };
			for (int i = 0; i < 3; i++)
				p.ComponentMoleFractions[i].Value = x[i];
			s.MassFlowrate.Value = 10;
			return s;
		}

		static IPhase Ph(IFlowStream s, PhaseType t) { return s.GetPhaseByType(t); }

		// The whole chain of messages, for the licence refusal.
		static string Chain(Exception e) { return e == null ? "" : e.Message + " | " + Chain(e.InnerException); }

		// Two phases whose molar split balances every component and whose overall values are their
		// mass-weighted sums.
		static void AssertSplit(IFlowStream s)
		{
			IPhase o = s.GetPhaseByID(0), v = Ph(s, PhaseType.Vapour), l = Ph(s, PhaseType.Liquid);
			Assert.Equal(2, s.NumberOfPhases);
			Assert.Equal(1.0, v.MolarFraction.Value + l.MolarFraction.Value, 9);
			Assert.Equal(1.0, v.MassFraction.Value + l.MassFraction.Value, 9);
			for (int i = 0; i < 3; i++)
				Assert.Equal(o.ComponentMoleFractions[i].Value, v.MolarFraction.Value * v.ComponentMoleFractions[i].Value
					+ l.MolarFraction.Value * l.ComponentMoleFractions[i].Value, 6);
			Assert.True(v.ComponentMoleFractions[0].Value > o.ComponentMoleFractions[0].Value);
			Assert.True(l.ComponentMoleFractions[2].Value > o.ComponentMoleFractions[2].Value);
			Assert.Equal(v.MolarFraction.Value, o.MolarVapourFraction.Value, 9);
			Assert.Equal(v.MassFraction.Value * v.Enthalpy.Value + l.MassFraction.Value * l.Enthalpy.Value, o.Enthalpy.Value, 3);
			Assert.Equal(1.0 / (v.MassFraction.Value / v.Density.Value + l.MassFraction.Value / l.Density.Value), o.Density.Value, 6);
		}

		[Fact]
		public void PureCompFlashesPTPHAndPSIntoPhasesWithProperties()
		{
			var s = Feed();
			var pkg = new ImpIPPPWithCOMThermoPureComp(s, PropertyPackage.PengRobinson);
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			AssertSplit(s);
			IPhase v = Ph(s, PhaseType.Vapour), l = Ph(s, PhaseType.Liquid);
			// Ideal-gas vapour: rho = P MW / (R T), Cp - Cv = R / MW.
			Assert.Equal(P * v.MolecularWeight.Value / (8314.46 * T), v.Density.Value, 3);
			Assert.Equal(8314.46 / v.MolecularWeight.Value, v.Cp.Value - v.Cv.Value, 1);
			Assert.True(l.Density.Value > 400 && l.Density.Value < 800);
			Assert.True(l.Enthalpy.Value < v.Enthalpy.Value && l.Entropy.Value < v.Entropy.Value);
			Assert.True(l.Cv.Value > 0 && l.Cv.Value < l.Cp.Value);
			Assert.True(l.Viscosity.Value > 10 * v.Viscosity.Value && v.Viscosity.Value > 0);
			Assert.True(l.Conductivity.Value > v.Conductivity.Value && v.Conductivity.Value > 0);
			Assert.InRange(l.SurfaceTension.Value, 0.001, 0.05);
			Assert.Equal(RealValue.FEMPTY, v.SonicVelocity.Value);

			// PH and PS at the PT result's enthalpy and entropy come back to its temperature and split.
			double h = s.GetPhaseByID(0).Enthalpy.Value, entropy = s.GetPhaseByID(0).Entropy.Value, vf = v.MolarFraction.Value;
			pkg.FlashStream(s, FlashType.PTFlash, P, 250);
			Assert.True(Ph(s, PhaseType.Vapour).MolarFraction.Value < vf);
			pkg.FlashStream(s, FlashType.PHFlash, P, h);
			Assert.Equal(T, s.GetPhaseByID(0).Temperature.Value, 4);
			Assert.Equal(vf, Ph(s, PhaseType.Vapour).MolarFraction.Value, 6);
			pkg.FlashStream(s, FlashType.PTFlash, 1e6, T);
			pkg.FlashStream(s, FlashType.PSFlash, P, entropy);
			Assert.Equal(T, s.GetPhaseByID(0).Temperature.Value, 4);
			AssertSplit(s);

			// Reflashing hotter at the same composition vaporises more.
			pkg.ReflashStreamWithSameComposition(s, FlashType.PTFlash, P, 330);
			Assert.Equal(330, s.GetPhaseByID(0).Temperature.Value, 6);
			Assert.True(Ph(s, PhaseType.Vapour).MolarFraction.Value > vf);
			// The engine's liquid Cv stays between 0 and Cp at high pressure too.
			pkg.FlashStream(s, FlashType.PTFlash, 3e7, T);
			Assert.True(Ph(s, PhaseType.Liquid).Cv.Value > 0 && Ph(s, PhaseType.Liquid).Cv.Value < Ph(s, PhaseType.Liquid).Cp.Value);
		}

		[Fact]
		public void PureCompMadeByPackageNameOrPhaseFilesFlashesAlike()
		{
			var s1 = Feed();
			new ImpIPPPWithCOMThermoPureComp(s1, "HTFSsrkpkg.xml").FlashStream(s1, FlashType.PTFlash, P, T);
			var s2 = Feed();
			new ImpIPPPWithCOMThermoPureComp(s2, "pr_liquid.xml", "pr_vapor.xml").FlashStream(s2, FlashType.PTFlash, P, T);
			AssertSplit(s1);
			Assert.Equal(Ph(s1, PhaseType.Liquid).Density.Value, Ph(s2, PhaseType.Liquid).Density.Value, 9);
			Assert.Throws<Exception>(() => new ImpIPPPWithCOMThermoPureComp(Feed(), "HTFSnonepkg.xml"));
			Assert.Throws<Exception>(() => new ImpIPPPWithCOMThermoPureComp(Feed(), "none_liquid.xml", "pr_vapor.xml"));

			// A package file that lives only in the HTFSPkgs subfolder is found by its name.
			string sub = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles) + "/Hyprotech/ComThermo/models/HTFSPkgs";
			Directory.CreateDirectory(sub);
			File.Copy(sub + "/../HTFSsrkpkg.xml", sub + "/HTFSsubsrkpkg.xml", true);
			try
			{
				var s3 = Feed();
				new ImpIPPPWithCOMThermoPureComp(s3, "HTFSsubsrkpkg.xml").FlashStream(s3, FlashType.PTFlash, P, T);
				Assert.Equal(Ph(s1, PhaseType.Liquid).Density.Value, Ph(s3, PhaseType.Liquid).Density.Value, 9);
			}
			finally
			{
				File.Delete(sub + "/HTFSsubsrkpkg.xml");
				Directory.Delete(sub);
			}
		}

		[Fact]
		public void ValidatingPackageTakesTheComponentsOfAnotherStream()
		{
			var s = Feed();
			var pkg = new ImpIPPPWithCOMThermoPureComp(s, PropertyPackage.PengRobinson);
			pkg.ValidateFlowStreamByComposition = true;
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			// Ethane in place of propane flashes as on a package made for it.
			FlowStream e = Feed(2, 30.07), fresh = Feed(2, 30.07);
			pkg.FlashStream(e, FlashType.PTFlash, P, T);
			new ImpIPPPWithCOMThermoPureComp(fresh, PropertyPackage.PengRobinson).FlashStream(fresh, FlashType.PTFlash, P, T);
			Assert.Equal(Ph(fresh, PhaseType.Liquid).Density.Value, Ph(e, PhaseType.Liquid).Density.Value, 9);
			Assert.Equal(Ph(fresh, PhaseType.Vapour).MolarFraction.Value, Ph(e, PhaseType.Vapour).MolarFraction.Value, 9);
		}

		[Fact]
		public void EnthalpyBaseCheckPHFlashesBackToThePTState()
		{
			foreach (var b in new[] { ThermoBaseEnum.IncludeHF, ThermoBaseEnum.NotIncludeHF })
			{
				var s = Feed();
				var pkg = new ImpIPPPWithCOMThermoPureComp(s, PropertyPackage.PengRobinson);
				pkg.CheckEnthalpyBase = BooleanSwitchEnum.On;
				pkg.ThermoBase = b;
				pkg.FlashStream(s, FlashType.PTFlash, P, T);
				pkg.FlashStream(s, FlashType.PHFlash, P, s.GetPhaseByID(0).Enthalpy.Value);
				Assert.Equal(T, s.GetPhaseByID(0).Temperature.Value, 4);
			}
		}

		[Fact]
		public void FlashLevelsAddSonicVelocityAndDerivatives()
		{
			var s = Feed();
			var pkg = new ImpIPPPWithCOMThermoPureComp(s, PropertyPackage.PengRobinson);
			pkg.FlashLevel = FlashCalculationLevelEnum.FullWithSonicVelocity;
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			IPhase v = Ph(s, PhaseType.Vapour), l = Ph(s, PhaseType.Liquid);
			// Ideal gas: c^2 = (Cp/Cv) P / rho.
			Assert.Equal(Math.Sqrt(v.Cp.Value / v.Cv.Value * P / v.Density.Value), v.SonicVelocity.Value, 1);
			Assert.True(l.SonicVelocity.Value > 2 * v.SonicVelocity.Value);
			Assert.Equal(RealValue.FEMPTY, v.DerivativeOfDensityToPressure.Value);

			pkg.FlashLevel = FlashCalculationLevelEnum.FullWithDerivativeCalculation;
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			v = Ph(s, PhaseType.Vapour);
			l = Ph(s, PhaseType.Liquid);
			Assert.Equal(v.Density.Value / P, v.DerivativeOfDensityToPressure.Value, 9);
			Assert.Equal(-v.Density.Value / T, v.DerivativeOfDensityToTemperature.Value, 5);
			Assert.True(l.DerivativeOfDensityToPressure.Value > 0 && l.DerivativeOfDensityToTemperature.Value < 0);
			// Cv from the derivatives: Cp - R/MW for the vapour, between 0 and Cp for the liquid.
			Assert.Equal(8314.46 / v.MolecularWeight.Value, v.Cp.Value - v.Cv.Value, 0);
			Assert.True(l.Cv.Value > 0 && l.Cv.Value < l.Cp.Value);
		}

		[Fact]
		public void CalculatePropertyBubbleDewAndNEL40ReadTheEngine()
		{
			var s = Feed();
			var pkg = new ImpIPPPWithCOMThermoPureComp(s, PropertyPackage.PengRobinson);
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			IPhase l = Ph(s, PhaseType.Liquid), o = s.GetPhaseByID(0);
			double rho = l.Density.Value, st = l.SurfaceTension.Value, h = o.Enthalpy.Value, hexane = l.ComponentMoleFractions[2].Value;

			// At other conditions, the stream keeps its flash; the values match those of a flash there.
			Assert.Equal(rho, pkg.CalculateProperty(s, PropertyType.Density, PhaseType.Liquid, FlashType.PTFlash, P, T), 6);
			Assert.Equal(h, pkg.CalculateProperty(s, PropertyType.Enthalpy, PhaseType.Overall, FlashType.PTFlash, P, T), 3);
			Assert.Equal(st, pkg.CalculateSurfaceTension(s, PhaseType.Liquid, FlashType.PTFlash, P, T), 9);
			Assert.True(pkg.CalculateProperty(s, PropertyType.Density, PhaseType.Liquid, FlashType.PTFlash, P, 330) < rho);
			Assert.Equal(T, o.Temperature.Value);
			Assert.Throws<Exception>(() => pkg.CalculateProperty(s, PropertyType.Viscosity, PhaseType.Overall, FlashType.PTFlash, P, T));
			Assert.Throws<Exception>(() => pkg.CalculateProperty(s, PropertyType.Density, PhaseType.Vapour, FlashType.PTFlash, P, 150));

			double bubble = pkg.CalculateBubblePoint(s, P), dew = pkg.CalculateDewPoint(s, P);
			Assert.True(bubble < T && T < dew);
			pkg.FlashStream(s, FlashType.PTFlash, P, bubble - 1);
			Assert.Equal(0.0, s.GetPhaseByID(0).MolarVapourFraction.Value);
			Assert.Equal(1.0, Ph(s, PhaseType.Liquid).MolarFraction.Value);
			pkg.FlashStream(s, FlashType.PTFlash, P, dew + 1);
			Assert.Equal(1.0, s.GetPhaseByID(0).MolarVapourFraction.Value);
			pkg.FlashStream(s, FlashType.PVFlash, P, 0.5);
			Assert.InRange(s.GetPhaseByID(0).Temperature.Value, bubble, dew);
			Assert.Equal(0.5, Ph(s, PhaseType.Vapour).MolarFraction.Value, 6);

			// NEL40 sets the phase split without the properties.
			var s2 = Feed();
			pkg.NEL40Utility(s2, FlashType.PTFlash, P, T);
			Assert.Equal(2, s2.NumberOfPhases);
			Assert.Equal(hexane, Ph(s2, PhaseType.Liquid).ComponentMoleFractions[2].Value, 9);
			Assert.Equal(RealValue.FEMPTY, Ph(s2, PhaseType.Liquid).Viscosity.Value);
		}

		[Fact]
		public void PackageChoiceModelOptionInteractionParametersAndHypothetical()
		{
			var s = Feed();
			var pkg = new ImpIPPPWithCOMThermoPureComp(s, PropertyPackage.PengRobinson);
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			double rackett = Ph(s, PhaseType.Liquid).Density.Value, vf = Ph(s, PhaseType.Vapour).MolarFraction.Value;
			Assert.Equal(new[] { "Rackett Molar Volume", "Costald Molar Volume" }, pkg.GetModelOption(PhaseType.Liquid, PropertyType.Density).ToArray());

			pkg.SetPropertyPackageByEnum(PropertyPackage.SoaveRedlichKwong);
			pkg.SetPropertyPackageByName("HTFShnrtl-idealpkg.xml");
			pkg.SetPropertyPackage("srk_liquid.xml", "srk_vapor.xml");
			Assert.Throws<Exception>(() => pkg.PassBinaryInteractionParameters(new double[3, 3]));

			// The HYSYS Peng-Robinson pair takes the Costald liquid volume.
			pkg.SetPropertyPackageByEnumForHysysClients(HysysPropertyPackage.HysysPR);
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			double costald = Ph(s, PhaseType.Liquid).Density.Value;
			Assert.NotEqual(rackett, costald, 3);
			pkg.SetModelOption(PhaseType.Liquid, PropertyType.Density, "Rackett Molar Volume");
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			Assert.Equal(rackett, Ph(s, PhaseType.Liquid).Density.Value, 6);
			Assert.Throws<Exception>(() => pkg.SetModelOption(PhaseType.Liquid, PropertyType.Density, "Ideal Gas Molar Volume"));

			// Positive methane-hexane parameters push methane out of the liquid.
			var a = new double[3, 3];
			a[0, 2] = a[2, 0] = 1.5;
			pkg.PassBinaryInteractionParameters(a);
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			Assert.True(Ph(s, PhaseType.Vapour).MolarFraction.Value > vf);
			AssertSplit(s);
			Assert.Throws<Exception>(() => pkg.PassBinaryInteractionParameters(new double[3, 2]));

			// A hypothetical heavy compound beside methane stays in the liquid.
			var h = new FlowStream();
			IPhase p = h.GetPhaseByID(0);
			p.AddNewComponent(1, "", 16.043);
			var hypo = new Component("C10*", 1001, 140) { IsHypothetical = true };
			hypo.LiquidDensity.Value = 760;
			hypo.NormalBoilingPoint.Value = 440;
			p.AddComponent(hypo);
			p.ComponentMoleFractions[0].Value = 0.5;
			p.ComponentMoleFractions[1].Value = 0.5;
			new ImpIPPPWithCOMThermoPureComp(h, PropertyPackage.PengRobinson).FlashStream(h, FlashType.PTFlash, P, T);
			Assert.Equal(2, h.NumberOfPhases);
			Assert.True(Ph(h, PhaseType.Liquid).ComponentMoleFractions[1].Value > 0.9);
			Assert.True(Ph(h, PhaseType.Vapour).ComponentMoleFractions[0].Value > 0.99);
			hypo.NormalBoilingPoint.Value = 0;
			Assert.Throws<Exception>(() => new ImpIPPPWithCOMThermoPureComp(h, PropertyPackage.PengRobinson));
		}

		[Fact]
		public void SavedStringsAndCTFRestoreTheTunedPackage()
		{
			var s = Feed();
			var pkg = new ImpIPPPWithCOMThermoPureComp(s, PropertyPackage.PengRobinson);
			pkg.SetPropertyPackageByEnumForHysysClients(HysysPropertyPackage.HysysPR);
			var a = new double[3, 3];
			a[0, 2] = a[2, 0] = 1.5;
			pkg.PassBinaryInteractionParameters(a);
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			double rho = Ph(s, PhaseType.Liquid).Density.Value, vf = Ph(s, PhaseType.Vapour).MolarFraction.Value;
			string pm, cc, ext, flash;
			pkg.GetCOMThermoStrings(out pm, out cc, out ext, out flash);
			Assert.Equal("Empty", ext);

			var s2 = Feed();
			var copy = new ImpIPPPWithCOMThermoPureComp(s2, PropertyPackage.PengRobinson);
			copy.InitFromStrings(pm, cc, ext, flash, s2);
			copy.FlashStream(s2, FlashType.PTFlash, P, T);
			Assert.Equal(rho, Ph(s2, PhaseType.Liquid).Density.Value, 9);
			Assert.Equal(vf, Ph(s2, PhaseType.Vapour).MolarFraction.Value, 9);
			copy.FlashStream(s2, FlashType.PHFlash, P, s.GetPhaseByID(0).Enthalpy.Value);
			Assert.Equal(T, s2.GetPhaseByID(0).Temperature.Value, 4);

			// A CTF names the saved files beside it.
			string dir = Path.Combine(Path.GetTempPath(), "ctf" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			File.WriteAllText(Path.Combine(dir, "pm.xml"), pm);
			File.WriteAllText(Path.Combine(dir, "cc.xml"), cc);
			File.WriteAllText(Path.Combine(dir, "flash.txt"), "HTFS flash");
			File.WriteAllText(Path.Combine(dir, "case.ctf"), "<CTF><PropertyManager XMLFileName=\"pm.xml\"/>" +
				"<CompoundCollection XMLFileName=\"cc.xml\"/><IExtendedFlsh FileName=\"flash.txt\"/></CTF>");
			var s3 = Feed();
			var fromCtf = new ImpIPPPWithCOMThermoPureComp(s3, PropertyPackage.PengRobinson);
			fromCtf.InitFromCTF(Path.Combine(dir, "case.ctf").Replace('/', '\\'), s3);
			fromCtf.FlashStream(s3, FlashType.PTFlash, P, T);
			Assert.Equal(rho, Ph(s3, PhaseType.Liquid).Density.Value, 9);
			Assert.Equal(vf, Ph(s3, PhaseType.Vapour).MolarFraction.Value, 9);
			// The CTF's extended flash goes to the package's own engine.
			fromCtf.GetCOMThermoStrings(out pm, out cc, out ext, out flash);
			Assert.Equal("HTFS flash", flash);
			Directory.Delete(dir, true);
		}

		[Fact]
		public void FacadeMadeWithStreamFlashesAndSwitchesPackage()
		{
			var s = Feed();
			var direct = Feed();
			new ImpIPPPWithCOMThermoPureComp(direct, PropertyPackage.PengRobinson).FlashStream(direct, FlashType.PTFlash, P, T);
			var pkg = new ImpIPPPWithCOMThermo(s, PropertyPackage.PengRobinson);
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			AssertSplit(s);
			Assert.Equal(Ph(direct, PhaseType.Liquid).Density.Value, Ph(s, PhaseType.Liquid).Density.Value, 9);
			pkg.FlashStream(s, FlashType.PHFlash, P, s.GetPhaseByID(0).Enthalpy.Value + 20000);
			Assert.True(s.GetPhaseByID(0).Temperature.Value > T);
			Assert.Equal(Ph(direct, PhaseType.Liquid).Density.Value,
				pkg.CalculateProperty(s, PropertyType.Density, PhaseType.Liquid, FlashType.PTFlash, P, T), 9);
			pkg.SetPropertyPackageByEnumForHysysClients(HysysPropertyPackage.HysysPR);
			pkg.FlashStream(s, FlashType.PTFlash, P, T);
			Assert.NotEqual(Ph(direct, PhaseType.Liquid).Density.Value, Ph(s, PhaseType.Liquid).Density.Value, 3);

			// Switching to Multiflash makes a licensed package: refused, and so is switching back.
			Assert.Contains("checkLicense failed.", Chain(Assert.Throws<Exception>(() => pkg.InitMultiflash(null, s))));
			Assert.Contains("checkLicense failed.", Chain(Assert.Throws<Exception>(() => pkg.SetPropertyPackageByEnum(PropertyPackage.PengRobinson))));
		}

		[Fact]
		public void LicensedStartsAreRefused()
		{
			Action<IAHPhysicalPropertyPackageBase, Action> refused = (p, start) =>
			{
				p.LicenseCookie = 1;
				string chain = Chain(Assert.Throws<Exception>(start));
				Assert.Contains("InitCOMThermObjects Failed", chain);
				Assert.Contains("checkLicense failed.", chain);
				Assert.DoesNotContain("Object reference", chain);
			};
			var pure = new ImpIPPPWithCOMThermoPureComp();
			refused(pure, pure.Initialise);
			var mf = new ImpIPPPWithMultiflashThroughCOMThermo();
			refused(mf, () => mf.InitFromStream(Feed()));
			var bo = new AHPPPWithBlackOilThroughCOMThermo();
			refused(bo, bo.Initialise);

			var f1 = new ImpIPPPWithCOMThermo();
			f1.LicenseCookie = 1;
			Assert.Contains("checkLicense failed.", Chain(Assert.Throws<Exception>(() => f1.Initialise())));
			Assert.Contains("checkLicense failed.", Chain(Assert.Throws<Exception>(() => new ImpIPPPWithCOMThermo().InitMultiflash(null, Feed()))));
			Assert.Contains("checkLicense failed.", Chain(Assert.Throws<Exception>(() => new ImpIPPPWithCOMThermo().InitFromCTF(null, "case.ctf", Feed()))));
			Assert.Contains("checkLicense failed.", Chain(Assert.Throws<Exception>(() => new ImpIPPPWithCOMThermo().Copy(null, null, null, Feed()))));
		}
	}
}
