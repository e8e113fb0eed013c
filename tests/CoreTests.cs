using System;
using BelneLia.Components.Utilities;
using BelneLia.Hydraulics.MathLibrary;
using BelneLia.Hydraulics.PropertyUtilities;
using Xunit;

namespace PropertyUtilities.Tests
{
	public class CoreTests
	{
		static readonly double FEMPTY = RealValue.FEMPTY;
		static readonly (int id, string name, double mw)[] Comps = { (1, "Methane", 16), (2, "CO2", 44), (3, "Water", 18) };

		// Gives a phase the three components with the given mole fractions and its state values.
		static IPhase Fill(IPhase p, PhaseType type, double t, double rho, double massFrac, params double[] x)
		{
			p.PhaseType = type;
			for (int i = 0; i < x.Length; i++)
				p.AddNewComponent(Comps[i].id, Comps[i].name, Comps[i].mw);
			for (int i = 0; i < x.Length; i++)
				p.ComponentMoleFractions[i].Value = x[i];
			p.Temperature.Value = t;
			p.Pressure.Value = 5e5;
			p.Density.Value = rho;
			p.MassFraction.Value = massFrac;
			return p;
		}

		// Overall, liquid (70 % of the mass) and vapour (30 %).
		static FlowStream TwoPhase(double flow, double t)
		{
			var s = new FlowStream(2);
			s.MassFlowrate.Value = flow;
			Fill(s.GetPhaseByID(0), PhaseType.Overall, t, 60, 1, 0.5, 0.3, 0.2);
			Fill(s.GetPhaseByID(1), PhaseType.Liquid, t, 700, 0.7, 0.1, 0.3, 0.6);
			Fill(s.GetPhaseByID(2), PhaseType.Vapour, t, 20, 0.3, 0.8, 0.15, 0.05);
			return s;
		}

		// A stream whose overall phase holds the given components (by id) at the given mass fractions.
		static FlowStream Feed(double flow, int[] ids, double[] w)
		{
			var s = new FlowStream();
			s.MassFlowrate.Value = flow;
			IPhase p = s.GetPhaseByID(0);
			foreach (int id in ids)
				p.AddNewComponent(id, Comps[id - 1].name, Comps[id - 1].mw);
			for (int i = 0; i < w.Length; i++)
				p.ComponentMassFractions[i].Value = w[i];
			return s;
		}

		static FlowStream BlackOil(double oil, double gas, double water, double oilSg, double gasSg, double waterSg)
		{
			var s = new FlowStream();
			s.MassFlowrate.Value = oil + gas + water;
			s.OilMassFlowrate.Value = oil;
			s.GasMassFlowrate.Value = gas;
			s.WaterMassFlowrate.Value = water;
			s.OilGravity.Value = oilSg;
			s.GasGravity.Value = gasSg;
			s.WaterGravity.Value = waterSg;
			return s;
		}

		static IPhase Liquid(double visc, double rho, double massFrac)
		{
			IPhase p = new Phase();
			p.Viscosity.Value = visc;
			p.Density.Value = rho;
			p.MassFraction.Value = massFrac;
			return p;
		}

		// Job 1
		[Fact]
		public void ValueObjectsKeepStateLimitsAndCallBacks()
		{
			var v = new RealValue();
			Assert.True(v.IsUnknown);
			v.LowLimit = 0;
			v.HighLimit = 10;
			v.Value = 5;
			Assert.False(v.IsUnknown);
			Assert.True(v.IsInRange(5));
			Assert.Throws<Exception>(() => v.Value = 11);
			Assert.Throws<Exception>(() => v.Value = -1);
			Assert.Equal(5, v.Value);
			Assert.True(new RealValue(3.0).IsInRange(3));
			v.Value = 5;

			var copy = new RealValue(7.0);
			copy.AssignFrom(v);
			Assert.Equal(5, copy.Value);
			Assert.Equal(10, copy.HighLimit);
			Assert.Throws<Exception>(() => copy.Value = 12);

			v.Value = double.NaN;
			Assert.True(v.HasError);
			v.Value = FEMPTY;
			Assert.True(v.IsUnknown);
			copy.Erase();
			Assert.True(copy.IsUnknown);
			Assert.Equal(FEMPTY, copy.HighLimit);

			// State orders first: a known value sorts before an unknown one whatever its magnitude.
			Assert.True(new RealValue(1.0).CompareTo(new RealValue(2.0)) < 0);
			Assert.True(new RealValue(1e6).CompareTo(new RealValue()) < 0);
			Assert.Equal(0, new RealValue(3.0).CompareTo(new RealValue(3.0)));

			int calls = 0;
			var withCallBack = new RealValueWithCallBack(() => calls++);
			withCallBack.Value = 1;
			withCallBack.Value = 1;
			withCallBack.DisableCallBack();
			withCallBack.Value = 2;
			Assert.Equal(2, calls);

			var lite = new LiteRealValueWithEvent(() => calls++);
			Assert.True(lite.IsUnknown);
			lite.Value = 3;
			lite.SetValueWithoutCallBack(4);
			Assert.Equal(3, calls);
			Assert.Equal(4, lite.Value);

			int events = 0;
			var withEvent = new RealValueWithEvent(() => calls++);
			withEvent.EventForRealValue += () => events++;
			withEvent.Value = 2;
			withEvent.Value = 2;
			withEvent.Value = 3;
			Assert.Equal(2, events);
			Assert.Equal(5, calls);
			// A clone keeps the event class: an unchanged value calls nothing.
			var evClone = (RealValueWithEvent)withEvent.Clone();
			evClone.Value = 3;
			Assert.Equal(5, calls);
		}

		// Job 2
		[Fact]
		public void PhaseCompositionConvertsBetweenMoleAndMassFractions()
		{
			IPhase p = new Phase();
			foreach (var c in Comps)
				p.AddNewComponent(c.id, c.name, c.mw);
			p.ComponentMoleFractions[0].Value = 0.5;
			p.ComponentMoleFractions[1].Value = 0.3;
			// An incomplete set gives no mass fractions.
			Assert.True(p.ComponentMassFractions[0].IsUnknown);
			p.ComponentMoleFractions[2].Value = 0.2;
			Assert.Equal(24.8, p.MolecularWeight.Value, 9);
			double[] w = { 0.3225806, 0.5322581, 0.1451613 };
			for (int i = 0; i < 3; i++)
				Assert.Equal(w[i], p.ComponentMassFractions[i].Value, 6);

			IPhase q = new Phase();
			foreach (var c in Comps)
				q.AddNewComponent(c.id, c.name, c.mw);
			q.ComponentMassFractions[0].Value = 0.2;
			q.ComponentMassFractions[1].Value = 0.5;
			q.ComponentMassFractions[2].Value = 0.3;
			double[] x = { 0.3084112, 0.2803738, 0.4112150 };
			for (int i = 0; i < 3; i++)
				Assert.Equal(x[i], q.ComponentMoleFractions[i].Value, 6);
			Assert.Equal(24.672897, q.MolecularWeight.Value, 5);

			// An unknown mole fraction erases the whole set of mass fractions.
			p.ComponentMoleFractions[1].Value = FEMPTY;
			Assert.True(p.ComponentMassFractions[0].IsUnknown);

			q.Temperature.Value = 310;
			q.MassFraction.Value = 0.25;
			q.Viscosity.Value = 1.5e-3;
			Assert.Equal(310, q.GetProperty(PropertyType.Temperature));
			Assert.Equal(0.25, q.GetProperty(PropertyType.MassFraction));
			Assert.Equal(1.5e-3, q.GetProperty(PropertyType.Viscosity));
			Assert.Equal(24.672897, q.GetProperty(PropertyType.MolecularWeight), 5);
		}

		[Fact]
		public void ComponentsWithoutMolecularWeightAreNotConverted()
		{
			var p = new Phase();
			p.AddNewComponent(1);
			p.AddNewComponent(2, "CO2", 44);
			p.ComponentMoleFractions[0].Value = 0.5;
			p.ComponentMoleFractions[1].Value = 0.5;
			Assert.True(p.ComponentMassFractions[1].IsUnknown);
			Assert.True(p.MolecularWeight.IsUnknown);
		}

		// Job 3
		[Fact]
		public void FlowStreamPhasesCloneUpdateEraseDispose()
		{
			FlowStream s = TwoPhase(100, 300);
			Assert.Equal(2, s.NumberOfPhases);
			Assert.Same(s.GetPhaseByID(1), s.GetPhaseByType(PhaseType.Liquid));
			Assert.Equal(20, s.GetPhaseByType(PhaseType.Vapour).Density.Value);
			Assert.Null(s.GetPhaseByType(PhaseType.Aqueous));
			Assert.Null(s.GetPhaseByID(3));

			var clone = (FlowStream)s.Clone();
			Assert.Equal(s.StreamID, clone.StreamID);
			Assert.NotSame(s.GetPhaseByID(2), clone.GetPhaseByID(2));
			Assert.Equal(0.8, clone.GetPhaseByType(PhaseType.Vapour).ComponentMoleFractions[0].Value);
			s.GetPhaseByID(2).Temperature.Value = 350;
			Assert.Equal(300, clone.GetPhaseByID(2).Temperature.Value);
			// A black-oil stream whose flows were set by value clones with its black-oil data.
			var bo = (FlowStream)BlackOil(60, 30, 10, 0.8, 0.7, 1.02).Clone();
			Assert.True(bo.IsBlackOil && bo.OilMassFlowrate.Value == 60 && bo.OilGravity.Value == 0.8);

			var updated = new FlowStream();
			updated.UpdateStreamByValue(s);
			Assert.Equal(2, updated.NumberOfPhases);
			Assert.Equal(s.StreamID, updated.StreamID);
			Assert.Equal(100, updated.MassFlowrate.Value);
			IPhase liq = updated.GetPhaseByType(PhaseType.Liquid);
			Assert.NotSame(s.GetPhaseByID(1), liq);
			Assert.Equal(700, liq.Density.Value);
			Assert.Equal(s.GetPhaseByID(1).ComponentMassFractions[2].Value, liq.ComponentMassFractions[2].Value);

			clone.NumberOfPhases = 1;
			Assert.Null(clone.GetPhaseByID(2));
			clone.NumberOfPhases = 3;
			Assert.True(clone.GetPhaseByID(3).Temperature.IsUnknown);

			s.Erase();
			Assert.True(s.MassFlowrate.IsUnknown);
			for (int i = 0; i <= s.NumberOfPhases; i++)
				Assert.True(s.GetPhaseByID(i).Temperature.IsUnknown);

			updated.Dispose();
			clone.Dispose();
		}

		[Fact]
		public void SplitStreamsCarryTheSourceValuesAndFlows()
		{
			FlowStream s = TwoPhase(100, 300);
			var a = new FlowStream();
			var b = new FlowStream();
			s.SplitStream(a, b);
			Assert.Equal(s.StreamID, a.StreamID);
			Assert.NotSame(s.GetPhaseByID(0), a.GetPhaseByID(0));
			Assert.Equal(0.3, a.GetPhaseByID(0).ComponentMoleFractions[1].Value);
			Assert.Equal(60, b.GetPhaseByType(PhaseType.Overall).Density.Value);

			s.CombinedLiquidPhase = s.GetPhaseByType(PhaseType.Liquid);
			var liquid = (IFlowStream)s.Clone();
			var vapour = (IFlowStream)s.Clone();
			s.SplitStreamByPhase(s, liquid, vapour);

			Assert.Equal(1, liquid.NumberOfPhases);
			Assert.Same(s.GetPhaseByType(PhaseType.Liquid), liquid.GetPhaseByID(1));
			IPhase liqOverall = liquid.GetPhaseByID(0);
			Assert.Equal(700, liqOverall.Density.Value);
			Assert.Equal(0, liqOverall.MolarVapourFraction.Value);
			Assert.Equal(0.6, liqOverall.ComponentMoleFractions[2].Value);
			Assert.Equal(70, liquid.MassFlowrate.Value, 9);

			IPhase vapOverall = vapour.GetPhaseByID(0);
			Assert.Equal(20, vapOverall.Density.Value);
			Assert.Equal(1, vapOverall.MolarVapourFraction.Value);
			Assert.Equal(30, vapour.MassFlowrate.Value, 9);

			// The source keeps its own phases.
			Assert.Equal(700, s.GetPhaseByType(PhaseType.Liquid).Density.Value);
			Assert.Equal(0.3, s.GetPhaseByType(PhaseType.Vapour).MassFraction.Value);
			Assert.Equal(60, s.GetPhaseByID(0).Density.Value);

			var single = new FlowStream(1);
			Assert.Throws<Exception>(() => single.SplitStreamByPhase(single, null, null));
		}

		[Fact]
		public void AverageFlowStreamInterpolatesEveryPhase()
		{
			FlowStream f1 = TwoPhase(100, 300);
			FlowStream f2 = TwoPhase(100, 340);
			var m = new FlowStream(2);
			m.CombinedLiquidPhase = new Phase();
			m.AvarageFlowStream(f1, f2, 1, 4, false);
			for (int i = 0; i <= 2; i++)
			{
				Assert.Equal(310, m.GetPhaseByID(i).Temperature.Value, 9);
				Assert.Equal(f1.GetPhaseByID(i).PhaseType, m.GetPhaseByID(i).PhaseType);
			}
			Assert.Equal(310, m.CombinedLiquidPhase.Temperature.Value, 9);
			Assert.Equal(PhaseType.Liquid, m.CombinedLiquidPhase.PhaseType);

			// Known values are kept unless overriding is asked for.
			m.AvarageFlowStream(f1, f2, 3, 4, false);
			Assert.Equal(310, m.GetPhaseByID(1).Temperature.Value, 9);
			m.AvarageFlowStream(f1, f2, 3, 4, true);
			Assert.Equal(330, m.GetPhaseByID(1).Temperature.Value, 9);

			f2.GetPhaseByID(1).PhaseType = PhaseType.Aqueous;
			Assert.Throws<Exception>(() => m.AvarageFlowStream(f1, f2, 1, 4, true));
		}

		// Job 4
		[Fact]
		public void MergeStreamCompositionsAddsComponentFlows()
		{
			FlowStream s1 = Feed(100, new[] { 1, 2 }, new[] { 0.3, 0.7 });
			FlowStream s2 = Feed(50, new[] { 2, 3 }, new[] { 0.4, 0.6 });
			var m = new FlowStream();
			m.MergeStreamCompositions(s1, 1, s2, 1);
			Assert.Equal(150, m.MassFlowrate.Value);
			IPhase p = m.GetPhaseByType(PhaseType.Overall);
			Assert.Equal(3, p.NumberOfCompounds);
			double[] w = { 0.2, 0.6, 0.2 };
			double sumX = 0;
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal(i + 1, p.GetComponent(i).ID);
				Assert.Equal(w[i], p.ComponentMassFractions[i].Value, 9);
				sumX += p.ComponentMoleFractions[i].Value;
			}
			Assert.Equal(1, sumX, 9);
			Assert.False(m.IsBlackOil);

			// Streams sharing one ID merge by copying s1 with the total flow.
			var same = (FlowStream)s1.Clone();
			var m2 = new FlowStream();
			m2.MergeStreamCompositions(s1, 1, same, 1);
			Assert.Equal(200, m2.MassFlowrate.Value);
			Assert.Equal(0.7, m2.GetPhaseByID(0).ComponentMassFractions[1].Value, 9);

			// A reverse flow that leaves a negative component flow is refused.
			Assert.Throws<Exception>(() => new FlowStream().MergeStreamCompositions(s1, 1, s2, -1));
			Assert.Throws<Exception>(() => new FlowStream().MergeStreamCompositions(s1, 2, s2, 1));
		}

		[Fact]
		public void MergeStreamCompositionsMergesBlackOilData()
		{
			FlowStream s1 = BlackOil(60, 30, 10, 0.8, 0.7, 1.02);
			FlowStream s2 = BlackOil(40, 60, 0, 0.9, 0.65, FEMPTY);
			var m = new FlowStream();
			m.MergeStreamCompositions(s1, 1, s2, 1);
			Assert.True(m.IsBlackOil);
			Assert.Equal(200, m.MassFlowrate.Value);
			Assert.Equal(100, m.OilMassFlowrate.Value);
			Assert.Equal(90, m.GasMassFlowrate.Value);
			Assert.Equal(10, m.WaterMassFlowrate.Value);
			Assert.Equal(0.8372093, m.OilGravity.Value, 6);
			Assert.Equal(0.6658537, m.GasGravity.Value, 6);
			Assert.Equal(1.02, m.WaterGravity.Value, 9);
			Assert.True(m.OilWatsonK.IsUnknown);

			Assert.Throws<Exception>(() => new FlowStream().MergeStreamCompositions(s1, 1, s2, -1));
		}

		[Fact]
		public void MixingStreamsBlendsBlackOilByMassFraction()
		{
			FlowStream s1 = BlackOil(60, 30, 10, 0.8, 0.7, 1.02);
			FlowStream s2 = BlackOil(40, 60, 0, 0.9, 0.65, FEMPTY);
			s1.UserSpecifiedSurfaceTension.Value = 0.02;
			s2.UserSpecifiedSurfaceTension.Value = 0.03;
			s1.OilWatsonK.Value = 11.8;
			s2.OilWatsonK.Value = 12.2;
			var streams = new StreamCollection();
			streams.Add(s1);
			streams.Add(s2);
			var m = new FlowStream();
			m.MassFlowrate.Value = 200;
			m.MixingStreams(streams, new[] { 0.5, 0.5 });
			Assert.Equal(100, m.OilMassFlowrate.Value, 9);
			Assert.Equal(90, m.GasMassFlowrate.Value, 9);
			Assert.Equal(10, m.WaterMassFlowrate.Value, 9);
			Assert.Equal(0.8372093, m.OilGravity.Value, 6);
			Assert.Equal(1.02, m.WaterGravity.Value, 9);
			Assert.Equal(0.0237209, m.UserSpecifiedSurfaceTension.Value, 6);
			Assert.Equal(12.026593, m.OilWatsonK.Value, 5);

			// Streams without water: the water gravity is left unknown.
			FlowStream s3 = BlackOil(20, 80, 0, 0.85, 0.6, FEMPTY);
			var dry = new StreamCollection();
			dry.Add(s2);
			dry.Add(s3);
			var d = new FlowStream();
			d.MassFlowrate.Value = 100;
			d.MixingStreams(dry, new[] { 0.5, 0.5 });
			Assert.Equal(30, d.OilMassFlowrate.Value, 9);
			Assert.Equal(70, d.GasMassFlowrate.Value, 9);
			Assert.Equal(0, d.WaterMassFlowrate.Value);
			Assert.True(d.WaterGravity.IsUnknown);
			Assert.Equal(30 / (20 / 0.9 + 10 / 0.85), d.OilGravity.Value, 9);

			// One stream carrying the whole mix is copied at this stream's flow.
			var whole = new FlowStream();
			whole.MassFlowrate.Value = 50;
			whole.MixingStreams(streams, new[] { 1.0, 0.0 });
			Assert.Equal(30, whole.OilMassFlowrate.Value, 9);
			Assert.Throws<Exception>(() => m.MixingStreams(streams, new[] { 0.3, 0.6 }));
		}

		[Fact]
		public void CopyStreamCompositionAndBlackOilParameters()
		{
			FlowStream refStream = Feed(100, new[] { 1, 2, 3 }, new[] { 0.2, 0.5, 0.3 });
			refStream.OilMassFlowrate.Value = 80;
			refStream.GasMassFlowrate.Value = 20;
			refStream.WaterMassFlowrate.Value = 0;
			refStream.OilGravity.Value = 0.85;

			var t = new FlowStream();
			t.CopyStreamComposition(refStream);
			IPhase p = t.GetPhaseByID(0);
			Assert.Equal(3, p.NumberOfCompounds);
			Assert.Equal(PhaseType.Overall, p.PhaseType);
			for (int i = 0; i < 3; i++)
				Assert.Equal(refStream.GetPhaseByID(0).ComponentMoleFractions[i].Value, p.ComponentMoleFractions[i].Value, 12);
			Assert.Equal(0.3, p.ComponentMassFractions[2].Value, 9);
			Assert.Equal(80, t.OilMassFlowrate.Value);

			var half = new FlowStream();
			half.MassFlowrate.Value = 50;
			half.CopyBlackOilParameters(refStream);
			Assert.Equal(40, half.OilMassFlowrate.Value, 9);
			Assert.Equal(10, half.GasMassFlowrate.Value, 9);
			Assert.Equal(0.85, half.OilGravity.Value);
			Assert.True(half.IsBlackOil);

			var empty = new FlowStream();
			empty.CopyBlackOilParameters(refStream);
			Assert.Equal(100, empty.MassFlowrate.Value);
			Assert.Equal(80, empty.OilMassFlowrate.Value, 9);
		}

		// Job 5
		[Fact]
		public void PressureDropCurvesInterpolateAndExtrapolate()
		{
			var low = new PressureDropCurve(20);
			low.AddPoint(20, 300);
			low.AddPoint(10, 100);
			Assert.Equal(200, low.GetPressureDrop(15, false), 9);
			Assert.Equal(100, low.GetPressureDrop(5, false), 9);
			Assert.Equal(25, low.GetPressureDrop(5, true), 9);
			Assert.Equal(300, low.GetPressureDrop(40, false), 9);
			Assert.Equal(1200, low.GetPressureDrop(40, true), 9);

			var high = new PressureDropCurve(30);
			high.AddPoint(10, 200);
			high.AddPoint(20, 600);
			var curves = new PressureDropCurveCollection(288, true, true);
			curves.Add(high);
			curves.Add(low);
			Assert.Equal(300, curves.GetPressureDrop(25, 15), 9);
			Assert.Equal(400, curves.GetPressureDrop(30, 15), 9);
			// Below the lightest curve the drop scales inversely with molecular weight.
			Assert.Equal(400, curves.GetPressureDrop(10, 15), 9);
			curves.ExtrapolateMW = false;
			Assert.Equal(200, curves.GetPressureDrop(10, 15), 9);

			var flat = new PressureDropCurve(16);
			flat.AddPoint(0, 50);
			Assert.Equal(50, flat.GetPressureDrop(99, true));
		}

		// Job 6
		[Fact]
		public void EmulsionViscosityCorrelations()
		{
			IPhase oil = Liquid(10, 800, 0.6);
			IPhase water = Liquid(1, 1000, 0.4);
			Assert.Equal(14.015049, new BrinkmanEmulsionViscosityCorrelation().EmulsionViscosity(oil, water), 5);
			Assert.Equal(34.979389, new HYSYSEmulsionViscosityCorrelation().EmulsionViscosity(oil, water), 5);
			Assert.Equal(6.8695652, new VolumeEmulsionViscosityCorrelation().EmulsionViscosity(oil, water), 6);

			// Water (35 % by volume) is below the inversion point, so it is the dispersed phase.
			Assert.Equal(13.952569, new EmulsionViscosityUsingInversionPoint(0.5, new TaylorEmulsionViscosityCorrelation()).EmulsionViscosity(oil, water), 5);
			Assert.Equal(18.485398, new EmulsionViscosityUsingInversionPoint(0.5, new LevintonLeightonEmulsionViscosityCorrelation()).EmulsionViscosity(oil, water), 5);
			Assert.Equal(31.214761, new EmulsionViscosityUsingInversionPoint(0.5, new CubicPolynomialEmulsionViscosityCorrelation(2.5, 10, 1)).EmulsionViscosity(oil, water), 5);
			Assert.Equal(45.530142, new EmulsionViscosityUsingInversionPoint(0.5, new BarneaMizrahiGenEmulsionCorrelation(3.6, 0.5)).EmulsionViscosity(oil, water), 5);
			// Above a lower inversion point the oil is dispersed in water.
			var inverted = new EmulsionViscosityUsingInversionPoint(0.3, new TaylorEmulsionViscosityCorrelation());
			Assert.Equal(2.5415020, inverted.EmulsionViscosity(oil, water), 6);
			Assert.Equal(FEMPTY, new EmulsionViscosityUsingInversionPoint().EmulsionViscosity(oil, water));

			Assert.Equal(3.9810717, ViscosityCalculator.NonPolarMixingViscosity(oil, water), 6);
			Assert.Equal(6.8695652, ViscosityCalculator.VolumeWeightedViscosity(oil, water), 6);
		}

		// Job 7
		[Fact]
		public void RootAndMinimumFinders()
		{
			var secant = new SecantRootFinder();
			Assert.Equal(2, secant.FindRoot(0, 5, x => x * x - 4), 3);
			Assert.Equal(FEMPTY, secant.FindRoot(1, 5, x => x - 10));
			Assert.Equal(10, secant.FindRoot(1, 5, x => x - 10, BracketExpandType.IncreaseMaximum), 3);
			Assert.Equal(0.5, secant.FindRoot(1, 5, x => x - 0.5, BracketExpandType.ChangeBoth), 3);
			Assert.Equal(FEMPTY, secant.FindRoot(1, 5, x => x - 10, BracketExpandType.DecreaseMinimum));
			Assert.Equal(FEMPTY, secant.FindRoot(1, 5, x => x * x + 1, BracketExpandType.ChangeBoth));
			// A step past the upper end is brought back in; a root at zero is found.
			Assert.Equal(1, secant.FindRoot(0, 5, x => x * x * x - 1), 3);
			Assert.Equal(0, secant.FindRoot(-1, 2, x => Math.Sin(x)), 6);

			var golden = new GoldenMinimumFinder();
			Assert.Equal(3, golden.FindMinimum(1, 10, x => (x - 3) * (x - 3)), 3);
			Assert.Equal(2, golden.FindMinimum(0, 5, x => (x - 2) * (x - 2)), 3);
			Assert.Equal(2, golden.FindMinimum(-2, 5, x => (x - 2) * (x - 2)), 3);
			// The upper end is pushed out until the function rises again.
			Assert.Equal(12, golden.FindMinimum(1, 10, x => (x - 12) * (x - 12)), 3);
			Assert.Equal(1, golden.FindMinimum(1, 10, x => x));
			Assert.Equal(FEMPTY, golden.FindMinimum(1, 2, x => -x));
		}

		// Job 8
		[Fact]
		public void MessageLoggerKeepsMessagesByTypeAndHighestDiagnostic()
		{
			var logger = new MessageLogger();
			IMessageLog log = logger;
			log.Add(MessageLogType.Error, "a");
			log.Add(MessageLogType.Error, "a");
			log.Add(MessageLogType.Error, "b");
			log.Add(MessageLogType.WarningEvent, "a");
			Assert.Equal(3, logger.GetCount());
			Assert.Equal(2, logger.GetCount(MessageLogType.Error));
			Assert.Equal(new[] { "a", "b" }, logger.GetMessages(MessageLogType.Error));

			logger.AddDiagnostic("low", 50);
			logger.AddDiagnostic("high", 200);
			logger.AddDiagnostic("same level", 200);
			logger.AddDiagnostic("lower", 100);
			Assert.Equal("high", logger.GetDiagnostic());
			Assert.Equal(200, logger.GetDiagnosticLevel());

			// A stream reports a missing phase to the log it is given.
			FlowStream s = TwoPhase(10, 300);
			s.SetMessageLog(ref log);
			Assert.Null(s.GetPhaseByType(PhaseType.Aqueous));
			Assert.Contains("User trying to access non present phase", logger.GetMessages(MessageLogType.Error));

			logger.Clear();
			Assert.Equal(0, logger.GetCount());
			Assert.Null(logger.GetDiagnostic());
		}
	}
}
