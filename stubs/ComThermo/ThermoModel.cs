// Stand-in for the COMThermo engine's thermodynamics: one plain model for every package. Wilson
// K-values (times a two-suffix Margules activity coefficient when interaction parameters are given)
// and Rachford-Rice for the phase split; ideal gas for the vapour; the liquid volume from the
// compounds' standard liquid density (Rackett or COSTALD temperature function, with a small
// compressibility); ideal-gas enthalpy from the compounds' polynomial with the Clausius-Clapeyron
// latent heat of the Wilson vapour pressure for the liquid; Stiel-Thodos/Eucken for the vapour and
// simple boiling-point functions, Sato-Riedel and Brock-Bird for the liquid transport properties.
// Units are the engine's: K, kPa, kJ/kmol, m3/kmol, cP, W/m/K, mN/m.
using System;
using System.Collections.Generic;

namespace BelneLia.Interop.ThContainers
{
	internal enum VolumeMethod { IdealGas, Rackett, Costald }

	/// <summary>The constants the model takes from one compound's data.</summary>
	internal sealed class PureConstants
	{
		public readonly double MW, Tc, Pc, Omega, Tb, VStd, CostaldOmega, CostaldV;
		public readonly double[] Igh;

		public PureConstants(COTHCompoundClass c)
		{
			MW = Need(c, "MW");
			Tc = Need(c, "TC");
			Pc = Need(c, "PC");
			Omega = Need(c, "ACEN");
			Tb = Need(c, "NBP");
			VStd = MW / Need(c, "SLDN");
			Equation igh;
			if (!c.Equations.TryGetValue("IGH", out igh))
				throw new InvalidOperationException("Compound " + c.ZenrevikID + " has no ideal gas enthalpy");
			Igh = igh.Coefficients;
			double w = c.Point("COSTALDACEN");
			CostaldOmega = w != ThermoModel.Empty ? w : Omega;
			double v = c.Point("COSTALDVCHAR");
			// Without a characteristic volume, COSTALD is fitted to the standard liquid density.
			CostaldV = v != ThermoModel.Empty ? v : VStd / ThermoModel.CostaldReduced(ThermoModel.TStd / Tc, CostaldOmega);
		}

		static double Need(COTHCompoundClass c, string name)
		{
			double v = c.Point(name);
			if (v == ThermoModel.Empty)
				throw new InvalidOperationException("Compound " + c.ZenrevikID + " has no " + name);
			return v;
		}
	}

	/// <summary>A phase of given kind, composition, temperature and pressure.</summary>
	internal sealed class PhaseState
	{
		public PureConstants[] C;
		public double[] X;
		public double T, P;
		public bool Liquid;
		public VolumeMethod Volume;
		/// <summary>The liquid compressibility held by a state that At moved to, so the derivatives
		/// take it as constant; NaN computes it from the state.</summary>
		public double Kappa = double.NaN;

		public PhaseState At(double t, double p)
		{
			double kappa = Volume == VolumeMethod.IdealGas ? double.NaN : ThermoModel.LiquidCompressibility(this);
			return new PhaseState { C = C, X = X, T = t, P = p, Liquid = Liquid, Volume = Volume, Kappa = kappa };
		}
	}

	internal static class ThermoModel
	{
		public const double R = 8.31446, P0 = 101.325, TRef = 298.15, TStd = 288.15, Empty = -32767.0;

		static double Poly(double[] a, double t, int derivative)
		{
			double s = 0.0;
			for (int k = a.Length - 1; k >= derivative; k--)
				s = s * t + (derivative == 0 ? a[k] : k * a[k]);
			return s;
		}

		public static double IdealH(PureConstants c, double t) { return Poly(c.Igh, t, 0) - Poly(c.Igh, TRef, 0); }

		public static double IdealCp(PureConstants c, double t) { return Poly(c.Igh, t, 1); }

		/// <summary>Integral of Cp/T from the reference temperature.</summary>
		public static double IdealS(PureConstants c, double t)
		{
			double s = c.Igh.Length > 1 ? c.Igh[1] * Math.Log(t / TRef) : 0.0;
			for (int k = 2; k < c.Igh.Length; k++)
				s += k * c.Igh[k] * (Math.Pow(t, k - 1) - Math.Pow(TRef, k - 1)) / (k - 1);
			return s;
		}

		/// <summary>Wilson's vapour pressure, ln kPa.</summary>
		public static double LnPsat(PureConstants c, double t) { return Math.Log(c.Pc) + 5.373 * (1.0 + c.Omega) * (1.0 - c.Tc / t); }

		/// <summary>Clausius-Clapeyron latent heat of Wilson's vapour pressure.</summary>
		public static double Latent(PureConstants c) { return R * 5.373 * (1.0 + c.Omega) * c.Tc; }

		/// <summary>Hankinson-Thomson reduced volume V/V*.</summary>
		public static double CostaldReduced(double tr, double omega)
		{
			tr = Math.Min(Math.Max(tr, 0.25), 0.95);
			double u = 1.0 - tr;
			double v0 = 1.0 - 1.52816 * Math.Pow(u, 1.0 / 3) + 1.43907 * Math.Pow(u, 2.0 / 3) - 0.81446 * u + 0.190454 * Math.Pow(u, 4.0 / 3);
			double vd = (-0.296123 + 0.386914 * tr - 0.0427258 * tr * tr - 0.0480645 * tr * tr * tr) / (tr - 1.00001);
			return v0 * (1.0 - omega * vd);
		}

		static double SaturatedVolume(PureConstants c, double t, VolumeMethod m)
		{
			if (m == VolumeMethod.Costald)
				return c.CostaldV * CostaldReduced(t / c.Tc, c.CostaldOmega);
			double zra = 0.29056 - 0.08775 * c.Omega;
			return c.VStd * Math.Pow(zra, Math.Pow(Math.Max(1.0 - t / c.Tc, 0.01), 2.0 / 7) - Math.Pow(Math.Max(1.0 - TStd / c.Tc, 0.01), 2.0 / 7));
		}

		static double Sum(PhaseState s, Func<PureConstants, double> f)
		{
			double v = 0.0;
			for (int i = 0; i < s.C.Length; i++)
				if (s.X[i] > 0.0)
					v += s.X[i] * f(s.C[i]);
			return v;
		}

		static double MixingEntropy(PhaseState s)
		{
			double v = 0.0;
			foreach (double xi in s.X)
				if (xi > 0.0)
					v -= R * xi * Math.Log(xi);
			return v;
		}

		public static double MolecularWeight(PhaseState s) { return Sum(s, c => c.MW); }

		public static double Enthalpy(PhaseState s)
		{
			return Sum(s, c => IdealH(c, s.T) - (s.Liquid ? Latent(c) : 0.0));
		}

		public static double Entropy(PhaseState s)
		{
			if (s.Liquid)
				return Sum(s, c => IdealS(c, s.T) - R * (LnPsat(c, s.T) - Math.Log(P0)) - Latent(c) / s.T) + MixingEntropy(s);
			return Sum(s, c => IdealS(c, s.T)) - R * Math.Log(s.P / P0) + MixingEntropy(s);
		}

		public static double Cp(PhaseState s) { return Sum(s, c => IdealCp(c, s.T)); }

		/// <summary>Liquid isothermal compressibility, 1/kPa: grows with the reduced temperature and
		/// keeps Cp - Cv below half of Cp. A state moved by At keeps the one it was moved from, else
		/// dV/dT would take its change with T, times P - P0, and Cv could turn negative.</summary>
		internal static double LiquidCompressibility(PhaseState s)
		{
			if (!double.IsNaN(s.Kappa))
				return s.Kappa;
			double h = 1e-3 * s.T;
			double v = Sum(s, c => SaturatedVolume(c, s.T, s.Volume));
			double alpha = (Sum(s, c => SaturatedVolume(c, s.T + h, s.Volume)) - Sum(s, c => SaturatedVolume(c, s.T - h, s.Volume))) / (2 * h * v);
			double tr = s.T / Sum(s, c => c.Tc);
			return Math.Max(1e-6 * Math.Exp(5.0 * (tr - 0.5)), 2.0 * s.T * v * alpha * alpha / Cp(s));
		}

		public static double MolarVolume(PhaseState s)
		{
			if (s.Volume == VolumeMethod.IdealGas)
				return R * s.T / s.P;
			return Sum(s, c => SaturatedVolume(c, s.T, s.Volume)) * (1.0 - LiquidCompressibility(s) * (s.P - P0));
		}

		/// <summary>dV/dT (m3/kmol/K) and dV/dP (m3/kmol/kPa) of the model's volume.</summary>
		public static void VolumeDerivatives(PhaseState s, out double dVdT, out double dVdP)
		{
			double ht = 1e-4 * s.T, hp = 1e-4 * s.P;
			dVdT = (MolarVolume(s.At(s.T + ht, s.P)) - MolarVolume(s.At(s.T - ht, s.P))) / (2 * ht);
			dVdP = (MolarVolume(s.At(s.T, s.P + hp)) - MolarVolume(s.At(s.T, s.P - hp))) / (2 * hp);
		}

		/// <summary>Cv = Cp - T V alpha^2 / kappa.</summary>
		public static double Cv(PhaseState s)
		{
			double dVdT, dVdP;
			VolumeDerivatives(s, out dVdT, out dVdP);
			return Cp(s) + s.T * dVdT * dVdT / dVdP;
		}

		/// <summary>Speed of sound, m/s: sqrt(gamma / (rho kappa)).</summary>
		public static double SonicVelocity(PhaseState s)
		{
			double dVdT, dVdP;
			VolumeDerivatives(s, out dVdT, out dVdP);
			double v = MolarVolume(s);
			double cp = Cp(s);
			double cv = cp + s.T * dVdT * dVdT / dVdP;
			double kappa = -dVdP / v / 1000.0;
			return Math.Sqrt(cp / cv / (MolecularWeight(s) / v * kappa));
		}

		public static double Viscosity(PhaseState s)
		{
			if (s.Liquid)
				return Math.Exp(Sum(s, c => Math.Log(0.2) + 2.7 * (c.Tb / s.T - 1.0)));
			return Sum(s, c => GasViscosity(c, s.T));
		}

		static double GasViscosity(PureConstants c, double t)
		{
			double tr = t / c.Tc;
			double xi = Math.Pow(c.Tc, 1.0 / 6) / (Math.Sqrt(c.MW) * Math.Pow(c.Pc / P0, 2.0 / 3));
			return (tr <= 1.5 ? 34e-5 * Math.Pow(tr, 0.94) : 17.78e-5 * Math.Pow(4.58 * tr - 1.67, 0.625)) / xi;
		}

		public static double ThermalConductivity(PhaseState s)
		{
			if (s.Liquid)
				return Sum(s, c => 1.11 / Math.Sqrt(c.MW) * (3.0 + 20.0 * Math.Pow(Math.Max(1.0 - s.T / c.Tc, 0.0), 2.0 / 3))
					/ (3.0 + 20.0 * Math.Pow(Math.Max(1.0 - c.Tb / c.Tc, 0.0), 2.0 / 3)));
			return Sum(s, c => GasViscosity(c, s.T) * 1e-3 * (IdealCp(c, s.T) - R + 2.25 * R) * 1000.0 / c.MW);
		}

		/// <summary>Brock-Bird, mole-fraction average; zero above the critical temperature.</summary>
		public static double SurfaceTension(PhaseState s)
		{
			return Sum(s, c =>
			{
				double tr = s.T / c.Tc, tbr = c.Tb / c.Tc, pc = c.Pc / 100.0;
				if (tr >= 1.0)
					return 0.0;
				double q = 0.1196 * (1.0 + tbr * Math.Log(pc / 1.01325) / (1.0 - tbr)) - 0.279;
				return Math.Pow(pc, 2.0 / 3) * Math.Pow(c.Tc, 1.0 / 3) * Math.Max(q, 0.0) * Math.Pow(1.0 - tr, 11.0 / 9);
			});
		}
	}

	internal sealed class FlashResult
	{
		public double T, P, Beta;
		public double[] X, Y;
	}

	/// <summary>The flash: a PT flash, and one-variable searches on it for the other specifications.</summary>
	internal static class FlashCore
	{
		/// <summary>ln gamma from the symmetric part of the interaction matrix (null: ideal liquid).</summary>
		static double[] LnGamma(double[,] a, double[] x)
		{
			int n = x.Length;
			double[] g = new double[n];
			if (a == null)
				return g;
			double q = 0.0;
			for (int j = 0; j < n; j++)
				for (int k = 0; k < n; k++)
					q += 0.5 * (a[j, k] + a[k, j]) * x[j] * x[k];
			for (int i = 0; i < n; i++)
			{
				for (int j = 0; j < n; j++)
					g[i] += 0.5 * (a[i, j] + a[j, i]) * x[j];
				g[i] -= 0.5 * q;
			}
			return g;
		}

		static double[] KValues(PureConstants[] c, double[,] a, double[] x, double t, double p)
		{
			double[] g = LnGamma(a, x);
			double[] k = new double[c.Length];
			for (int i = 0; i < c.Length; i++)
				k[i] = Math.Exp(ThermoModel.LnPsat(c[i], t) + g[i]) / p;
			return k;
		}

		static double Rr(double[] z, double[] k, double beta)
		{
			double f = 0.0;
			for (int i = 0; i < z.Length; i++)
				f += z[i] * (k[i] - 1.0) / (1.0 + beta * (k[i] - 1.0));
			return f;
		}

		static void Split(double[] z, double[] k, double beta, double[] x, double[] y)
		{
			double sx = 0.0, sy = 0.0;
			for (int i = 0; i < z.Length; i++)
			{
				x[i] = z[i] / (1.0 + beta * (k[i] - 1.0));
				y[i] = k[i] * x[i];
				sx += x[i];
				sy += y[i];
			}
			for (int i = 0; i < z.Length; i++)
			{
				x[i] /= sx;
				y[i] /= sy;
			}
		}

		public static FlashResult PT(PureConstants[] c, double[,] a, double[] z, double t, double p)
		{
			int n = z.Length;
			FlashResult r = new FlashResult { T = t, P = p, X = (double[])z.Clone(), Y = (double[])z.Clone() };
			for (int it = 0; it < 200; it++)
			{
				double[] k = KValues(c, a, r.X, t, p);
				double szk = 0.0, szok = 0.0;
				for (int i = 0; i < n; i++)
				{
					szk += z[i] * k[i];
					szok += z[i] / k[i];
				}
				double[] x = new double[n], y = new double[n];
				if (szk <= 1.0)
					r.Beta = 0.0;
				else if (szok <= 1.0)
					r.Beta = 1.0;
				else
				{
					double lo = 0.0, hi = 1.0;
					for (int i = 0; i < 100; i++)
					{
						double mid = 0.5 * (lo + hi);
						if (Rr(z, k, mid) > 0.0)
							lo = mid;
						else
							hi = mid;
					}
					r.Beta = 0.5 * (lo + hi);
				}
				Split(z, k, r.Beta, x, y);
				if (r.Beta == 0.0)
					x = (double[])z.Clone();
				if (r.Beta == 1.0)
					y = (double[])z.Clone();
				double change = 0.0;
				for (int i = 0; i < n; i++)
					change = Math.Max(change, Math.Abs(x[i] - r.X[i]));
				r.X = x;
				r.Y = y;
				if (a == null || change < 1e-12)
					break;
			}
			return r;
		}

		/// <summary>Rachford-Rice residual at a fixed vapour fraction (rises with T, falls with P).</summary>
		public static double FractionResidual(PureConstants[] c, double[,] a, double[] z, double t, double p, double beta)
		{
			double[] k = null, x = (double[])z.Clone(), y = new double[z.Length];
			for (int it = 0; it < (a == null ? 1 : 50); it++)
			{
				k = KValues(c, a, x, t, p);
				Split(z, k, beta, x, y);
			}
			return Rr(z, k, beta);
		}

		/// <summary>Root of a monotonic f: steps out from the estimate (step doubling) within the bounds
		/// until the sign changes, then bisects to the relative tolerance.</summary>
		public static double Solve(Func<double, double> f, double[] v, string name)
		{
			double lo = v[1], hi = v[2];
			double step = v[3] > 0.0 ? v[3] : (hi - lo) / 10.0;
			double tol = v[4] > 0.0 ? v[4] : 1e-9;
			double x0 = (v[0] > lo && v[0] < hi) ? v[0] : 0.5 * (lo + hi);
			double f0 = f(x0);
			if (f0 == 0.0)
				return x0;
			double a = x0, fa = f0, b = x0, fb = f0;
			bool found = false;
			for (double d = step; !found; d *= 2.0)
			{
				bool moved = false;
				if (a > lo)
				{
					double na = Math.Max(lo, x0 - d), fna = f(na);
					moved = true;
					if (Math.Sign(fna) != Math.Sign(fa))
					{
						b = a;
						fb = fa;
						found = true;
					}
					a = na;
					fa = fna;
				}
				if (!found && b < hi)
				{
					double nb = Math.Min(hi, x0 + d), fnb = f(nb);
					moved = true;
					if (Math.Sign(fnb) != Math.Sign(fb))
					{
						a = b;
						fa = fb;
						found = true;
					}
					b = nb;
					fb = fnb;
				}
				if (!found && !moved)
					throw new InvalidOperationException("Flash specification not reached between the " + name + " bounds " + lo + " and " + hi);
			}
			for (int i = 0; i < 200 && Math.Abs(b - a) > tol * Math.Abs(b); i++)
			{
				double m = 0.5 * (a + b), fm = f(m);
				if (Math.Sign(fm) == Math.Sign(fa))
				{
					a = m;
					fa = fm;
				}
				else
					b = m;
			}
			return 0.5 * (a + b);
		}
	}
}
