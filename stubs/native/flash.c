/* Flash core shared by the thermodynamic stand-ins; see flash.h for the model and the units.
   Liquid: component i has the Wilson vapour pressure Psat = Pc exp(a (1 - Tc/T)), a = 5.373 (1 + w),
   the latent heat R a Tc that goes with it (Clausius-Clapeyron), so H_L = H_ig - R a Tc and
   S_L = S_ig(T, P0) - R (ln(Pc/P0) + a) - R ln x: vapour and liquid then meet at K = Psat/P. */
#include <math.h>
#include <string.h>
#include "flash.h"

static double wa(const fl_comp *c) { return 5.373 * (1 + c->omega); }
static double psat(const fl_comp *c, double T) { return c->pc * exp(wa(c) * (1 - c->tc / T)); }

static double hig(const fl_comp *c, double T)
{
	double h = 0;
	for (int k = 5; k >= 0; k--)
		h = h * T + c->h[k];
	return h;
}

static double cpig(const fl_comp *c, double T)
{
	double cp = 0;
	for (int k = 5; k >= 1; k--)
		cp = cp * T + k * c->h[k];
	return cp;
}

/* integral of Cp/T dT plus the constant: ideal-gas entropy at P0 */
static double sig(const fl_comp *c, double T)
{
	double s = c->h[1] * log(T) + c->s0;
	for (int k = 2; k < 6; k++)
		s += k * c->h[k] * pow(T, k - 1) / (k - 1);
	return s;
}

static double rackett(const fl_comp *c, double T)
{
	return FL_R * c->tc / c->pc * pow(c->zra, 1 + pow(1 - fmin(T / c->tc, 0.99), 2.0 / 7));
}

/* saturated (Rackett) volume compressed with the Tait form of Thomson, Brobst and Hankinson */
static double vliq(const fl_comp *c, double T, double P)
{
	double w = c->omega, tau = 1 - fmin(T / c->tc, 0.9), t3 = cbrt(tau);
	double B = c->pc * (-1 - 9.070217 * t3 + 62.45326 * t3 * t3 - 135.1102 * tau
		+ exp(4.79594 + 0.250047 * w + 1.14188 * w * w) * tau * t3);
	double C = 0.0861488 + 0.0344483 * w;
	return c->vscale * rackett(c, T) * (1 - C * log((B + P) / (B + fmin(psat(c, T), c->pc))));
}

/* Ideal-gas Cp = a + bT + cc T^2 + d T^3 (J/kmol/K), with H and S zero at 298.15 K */
void fl_cp_poly(fl_comp *c, double a, double b, double cc, double d)
{
	const double T0 = 298.15;
	memset(c->h, 0, sizeof c->h);
	c->h[1] = a; c->h[2] = b / 2; c->h[3] = cc / 3; c->h[4] = d / 4;
	c->s0 = 0;
	c->h[0] = -hig(c, T0);
	c->s0 = -sig(c, T0);
}

/* Checks the critical data and estimates what is missing; -1 if Tc, Pc or MW is missing. */
int fl_setup(fl_comp *c)
{
	int given = 0;
	if (!(c->mw > 0 && c->tc > 0 && c->pc > 0))
		return -1;
	if (!(c->omega > -1))
		c->omega = c->tb > 0 && c->tb < c->tc
			? fmax(log(c->pc / FL_P0) / (5.373 * (c->tc / c->tb - 1)) - 1, -0.5) : 0;
	if (!(c->tb > 0))
		c->tb = c->tc / (1 + log(c->pc / FL_P0) / wa(c));
	if (!(c->vc > 0))
		c->vc = (0.2918 - 0.0928 * c->omega) * FL_R * c->tc / c->pc;
	if (!(c->zra > 0))
		c->zra = 0.29056 - 0.08775 * c->omega;
	c->vscale = 1;
	if (c->vl20 > 0)
		c->vscale = c->vl20 / rackett(c, 293.15);
	for (int k = 1; k < 6; k++)
		given |= c->h[k] != 0;
	if (!given) {
		double k0 = (8 + 1.65 * c->mw) * 1000;
		fl_cp_poly(c, 0.55 * k0, 0.0015 * k0, 0, 0);
	}
	return 0;
}

/* Rachford-Rice: vapour fraction of feed z with K-values K */
static double rr(int n, const double *z, const double *K)
{
	double f0 = -1, f1 = 1, lo = 0, hi = 1, v = 0.5, f, g, d;
	for (int i = 0; i < n; i++)
		f0 += z[i] * K[i];
	if (f0 <= 0)
		return 0;
	for (int i = 0; i < n; i++)
		f1 -= z[i] / K[i];
	if (f1 >= 0)
		return 1;
	for (int it = 0; it < 200 && hi - lo > 1e-15; it++) {
		f = g = 0;
		for (int i = 0; i < n; i++) {
			d = 1 + v * (K[i] - 1);
			f += z[i] * (K[i] - 1) / d;
			g -= z[i] * (K[i] - 1) * (K[i] - 1) / (d * d);
		}
		if (fabs(f) < 1e-14)
			break;
		if (f > 0) lo = v; else hi = v;
		v -= f / g;
		if (!(v > lo && v < hi))
			v = 0.5 * (lo + hi);
	}
	return v;
}

static void tidy(int n, fl_state *st)
{
	for (int j = 0; j < 3; j++) {
		double sum = 0;
		if (st->beta[j] < 1e-12)
			st->beta[j] = 0;
		for (int i = 0; i < n; i++)
			sum += st->x[j][i];
		for (int i = 0; sum > 0 && i < n; i++)
			st->x[j][i] /= sum;
	}
}

/* PT flash. force: 0 equilibrium, 1 all vapour, 2 all one liquid. Water (if any) goes to a pure
   aqueous phase while its vapour pressure is below P: the hydrocarbons then split at P - Psat(w). */
static void pt(const fl_sys *s, double T, double P, const double *z, int force, fl_state *st)
{
	int n = s->nc, w = -1;
	double K[FL_MAXC] = { 0 }, zd[FL_MAXC], Kd[FL_MAXC], b, V, W;

	memset(st, 0, sizeof *st);
	st->T = T;
	st->P = P;
	if (force) {
		st->beta[force == 1 ? FL_V : FL_L] = 1;
		memcpy(st->x[force == 1 ? FL_V : FL_L], z, n * sizeof(double));
		tidy(n, st);
		return;
	}
	for (int i = 0; i < n; i++) {
		K[i] = psat(&s->c[i], T) / P;
		if (s->c[i].water && z[i] > 0 && w < 0)
			w = i;
	}
	if (w >= 0 && K[w] < 1) {
		if (z[w] > 1 - 1e-12) {
			st->beta[FL_W] = 1;
			st->x[FL_W][w] = 1;
			return;
		}
		for (int i = 0; i < n; i++) {
			zd[i] = s->c[i].water ? 0 : z[i] / (1 - z[w]);
			Kd[i] = K[i] / (1 - K[w]);
		}
		b = rr(n, zd, Kd);
		V = b * (1 - z[w]) / (1 - K[w]);
		W = z[w] - V * K[w];
		if (W >= 0) {
			st->beta[FL_V] = V;
			st->beta[FL_L] = (1 - z[w]) * (1 - b);
			st->beta[FL_W] = W;
			for (int i = 0; i < n; i++) {
				st->x[FL_L][i] = zd[i] / (1 + b * (Kd[i] - 1));
				st->x[FL_V][i] = Kd[i] * st->x[FL_L][i] * (1 - K[w]);
			}
			st->x[FL_V][w] = K[w];
			st->x[FL_W][w] = 1;
			tidy(n, st);
			return;
		}
	}
	/* no free water: water stays out of the hydrocarbon liquid */
	for (int i = 0; i < n; i++)
		if (s->c[i].water)
			K[i] = 1e20;
	b = rr(n, z, K);
	st->beta[FL_V] = b;
	st->beta[FL_L] = 1 - b;
	for (int i = 0; i < n; i++) {
		st->x[FL_L][i] = s->c[i].water ? 0 : z[i] / (1 + b * (K[i] - 1));
		st->x[FL_V][i] = s->c[i].water ? (b > 0 ? z[i] / b : 0) : K[i] * st->x[FL_L][i];
	}
	tidy(n, st);
}

void fl_phase(const fl_sys *s, int liquid, double T, double P, const double *x, fl_props *o)
{
	double sum = 0, xi, dT = 1e-4 * T, dP = 1e-4 * P;

	memset(o, 0, sizeof *o);
	for (int i = 0; i < s->nc; i++)
		sum += x[i];
	for (int i = 0; sum > 0 && i < s->nc; i++) {
		const fl_comp *c = &s->c[i];
		if ((xi = x[i] / sum) <= 0)
			continue;
		o->mw += xi * c->mw;
		o->cp += xi * cpig(c, T);
		o->h += xi * (hig(c, T) - (liquid ? FL_R * wa(c) * c->tc : 0));
		o->s += xi * (sig(c, T) - FL_R * (log(xi) + (liquid ? log(c->pc / FL_P0) + wa(c) : log(P / FL_P0))));
		if (liquid) {
			o->v += xi * vliq(c, T, P);
			o->dvdT += xi * (vliq(c, T + dT, P) - vliq(c, T - dT, P)) / (2 * dT);
			o->dvdP += xi * (vliq(c, T, P + dP) - vliq(c, T, P - dP)) / (2 * dP);
		}
	}
	if (!liquid && sum > 0) {
		o->v = FL_R * T / P;
		o->dvdT = FL_R / P;
		o->dvdP = -o->v / P;
	}
}

/* the two liquids together (the light liquid's composition when there is no liquid) */
void fl_liquid(const fl_sys *s, const fl_state *st, double *x)
{
	double bl = st->beta[FL_L] + st->beta[FL_W];
	for (int i = 0; i < s->nc; i++)
		x[i] = bl > 0 ? (st->beta[FL_L] * st->x[FL_L][i] + st->beta[FL_W] * st->x[FL_W][i]) / bl
			: st->x[FL_L][i];
}

static double value(const fl_sys *s, int spec, const fl_state *st)
{
	fl_props o;
	double v = 0;
	if (spec == FL_PV || spec == FL_TV)
		return st->beta[FL_V];
	for (int j = 0; j < 3; j++)
		if (st->beta[j] > 0) {
			fl_phase(s, j != FL_V, st->T, st->P, st->x[j], &o);
			v += st->beta[j] * (spec == FL_PS ? o.s : o.h);
		}
	return v;
}

/* Flash at (a, b): PT (T, P), PH (P, H), PS (P, S), PV (P, vapour fraction), TV (T, vapour
   fraction), TH (T, H). The others bisect on T (PH, PS, PV) or on -ln P (TV, TH) over PT flashes,
   the specified value rising along the variable; the two bracketing states are then blended so
   the specification is met exactly (a pure component's phase change included). 0 or -1. */
int fl_flash(const fl_sys *s, int spec, double a, double b, const double *z, int force, fl_state *st)
{
	fl_state lo, hi, m;
	int onT = spec == FL_PH || spec == FL_PS || spec == FL_PV, vf = spec == FL_PV || spec == FL_TV;
	int f0 = vf ? 0 : force;
	double ulo = onT ? 20 : -log(1e9), uhi = onT ? 3000 : 0, flo, fhi, f, w;
#define AT(u, st) pt(s, onT ? (u) : a, onT ? a : exp(-(u)), z, f0, st)
#define CRIT(f) (vf && b <= 0 ? (f) > b : (f) >= b)

	if (s->nc <= 0 || a <= 0)
		return -1;
	if (spec == FL_PT) {
		if (b <= 0)
			return -1;
		pt(s, a, b, z, force, st);
		return 0;
	}
	AT(ulo, &lo);
	AT(uhi, &hi);
	flo = value(s, spec, &lo);
	fhi = value(s, spec, &hi);
	if (CRIT(flo) || !CRIT(fhi))
		return -1;
	while (uhi - ulo > 1e-10) {
		double um = 0.5 * (ulo + uhi);
		AT(um, &m);
		f = value(s, spec, &m);
		if (CRIT(f)) { hi = m; fhi = f; uhi = um; }
		else { lo = m; flo = f; ulo = um; }
	}
	w = fhi != flo ? fmin(fmax((b - flo) / (fhi - flo), 0), 1) : 1;
	memset(st, 0, sizeof *st);
	st->T = lo.T + w * (hi.T - lo.T);
	st->P = lo.P + w * (hi.P - lo.P);
	for (int j = 0; j < 3; j++) {
		double nl = (1 - w) * lo.beta[j], nh = w * hi.beta[j];
		st->beta[j] = nl + nh;
		for (int i = 0; i < s->nc; i++)
			st->x[j][i] = st->beta[j] > 0 ? (nl * lo.x[j][i] + nh * hi.x[j][i]) / st->beta[j] : hi.x[j][i];
	}
	if (force && vf)
		pt(s, st->T, st->P, z, force, st);
	tidy(s->nc, st);
	return 0;
#undef AT
#undef CRIT
}

/* Thodos reducing parameter (Pc in atm) for viscosities in cP */
static double xi_(double tc, double pc, double mw)
{
	return pow(tc, 1.0 / 6) / sqrt(mw) / pow(pc / FL_P0, 2.0 / 3);
}

/* dilute gas viscosity, Pa.s (Yoon and Thodos) */
static double visc0(const fl_comp *c, double T)
{
	double tr = T / c->tc;
	return 1e-8 * (46.1 * pow(tr, 0.618) - 20.4 * exp(-0.449 * tr) + 19.4 * exp(-4.058 * tr) + 1)
		/ xi_(c->tc, c->pc, c->mw);
}

/* mole fraction weighted pseudo-critical values; returns the sum of x */
static double pseudo(const fl_sys *s, const double *x, double *tc, double *pc, double *vc, double *mw)
{
	double sum = 0;
	*tc = *pc = *vc = *mw = 0;
	for (int i = 0; i < s->nc; i++)
		sum += x[i];
	for (int i = 0; sum > 0 && i < s->nc; i++) {
		*tc += x[i] / sum * s->c[i].tc;
		*pc += x[i] / sum * s->c[i].pc;
		*vc += x[i] / sum * s->c[i].vc;
		*mw += x[i] / sum * s->c[i].mw;
	}
	return sum;
}

/* Viscosity, Pa.s: dilute gas mixed by sqrt(MW) weights, plus the Jossi-Stiel-Thodos
   dense-fluid term from the density rho (kg/m3; 0 for none) */
double fl_visc(const fl_sys *s, double T, double rho, const double *x)
{
	double tc, pc, vc, mw, num = 0, den = 0, r, q;
	if (pseudo(s, x, &tc, &pc, &vc, &mw) <= 0)
		return 0;
	for (int i = 0; i < s->nc; i++) {
		num += x[i] * visc0(&s->c[i], T) * sqrt(s->c[i].mw);
		den += x[i] * sqrt(s->c[i].mw);
	}
	if (rho <= 0)
		return num / den;
	r = rho * vc / mw;
	q = 0.1023 + r * (0.023364 + r * (0.058533 + r * (-0.040758 + r * 0.0093324)));
	return num / den + 1e-3 * (pow(q, 4) - pow(0.1023, 4)) / xi_(tc, pc, mw);
}

/* Vapour thermal conductivity, W/m/K: modified Eucken, plus the Stiel-Thodos dense-gas term */
double fl_cond_vap(const fl_sys *s, double T, double rho, const double *x)
{
	double tc, pc, vc, mw, num = 0, den = 0, zc, gam;
	if (pseudo(s, x, &tc, &pc, &vc, &mw) <= 0)
		return 0;
	for (int i = 0; i < s->nc; i++) {
		const fl_comp *c = &s->c[i];
		num += x[i] * visc0(c, T) * (1.32 * (cpig(c, T) - FL_R) + 1.77 * FL_R) / sqrt(c->mw);
		den += x[i] * sqrt(c->mw);
	}
	if (rho <= 0)
		return num / den;
	zc = pc * vc / (FL_R * tc);
	gam = 210 * pow(tc * mw * mw * mw / pow(pc / 1e5, 4), 1.0 / 6);
	return num / den + 1.22e-2 * (exp(0.535 * rho * vc / mw) - 1) / (gam * pow(zc, 5));
}

/* Liquid thermal conductivity, W/m/K (Sato-Riedel), mole fraction average */
double fl_cond_liq(const fl_sys *s, double T, const double *x)
{
	double sum = 0, k = 0;
	for (int i = 0; i < s->nc; i++) {
		const fl_comp *c = &s->c[i];
		double tr = fmin(T / c->tc, 0.99), tbr = fmin(c->tb / c->tc, 0.99);
		sum += x[i];
		k += x[i] * 1.11 / sqrt(c->mw) * (3 + 20 * pow(1 - tr, 2.0 / 3)) / (3 + 20 * pow(1 - tbr, 2.0 / 3));
	}
	return sum > 0 ? k / sum : 0;
}

/* Liquid surface tension, N/m (Brock-Bird), mole fraction average; 0 above Tc */
double fl_surften(const fl_sys *s, double T, const double *x)
{
	double sum = 0, st = 0;
	for (int i = 0; i < s->nc; i++) {
		const fl_comp *c = &s->c[i];
		double pb = c->pc / 1e5, tbr = fmin(c->tb / c->tc, 0.99);
		double q = 0.1196 * (1 + tbr * log(pb / 1.01325) / (1 - tbr)) - 0.279;
		sum += x[i];
		if (T < c->tc)
			st += x[i] * fmax(1e-3 * pow(pb, 2.0 / 3) * cbrt(c->tc) * q * pow(1 - T / c->tc, 11.0 / 9), 0);
	}
	return sum > 0 ? st / sum : 0;
}
