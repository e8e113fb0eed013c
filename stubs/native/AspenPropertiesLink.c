/* Stand-in for the Aspen Properties link library AspenPropertiesLink.dll that
   AHPPPWithAspenProperties calls. It reads a plain definition file of its own and flashes and
   computes with the plain model of flash.c. Units across this interface: K, Pa, J/kmol, J/kmol/K,
   m3/kmol, kg/kmol (molar values; the caller divides by the molecular weight), Pa.s, W/m/K, N/m,
   m/s. Enthalpies are relative to the ideal gas at 298.15 K (no heats of formation, so KBase
   changes nothing).

   Definition file (INITFROMPDFFILE): one component a line, fields separated by blanks; '#' starts
   a comment, blank lines are skipped:
       NAME  MW  TC  PC  OMEGA  [RHOL  [CPA  CPB  CPC  CPD]]
   NAME without blanks (WATER is water, which forms its own liquid phase), MW kg/kmol, TC K,
   PC kPa, OMEGA acentric factor, RHOL liquid density at 20 C in kg/m3 (0 or absent: Rackett from
   the critical data), ideal-gas Cp = CPA + CPB T + CPC T^2 + CPD T^3 in J/kmol/K (absent: estimated
   from MW). A line that cannot be read leaves the engine with no components. */
#include <math.h>
#include <stdint.h>
#include <stdio.h>
#include <string.h>
#include <strings.h>
#include "flash.h"

enum { PH_VAPOUR = 1, PH_OVERALL = 3 };		/* PhaseType: Liquid 0, Vapour 1, Aqueous 2, Overall 3 */
enum {						/* PropertyType ordinals */
	P_INTERNALENERGY = 4, P_SONICVELOCITY = 9, P_VISCOSITY = 10, P_CONDUCTIVITY = 14, P_CP = 15,
	P_CV = 16, P_DRHODP = 48, P_DRHODT = 49, P_DUDP = 50, P_DUDT = 51
};

static fl_sys sys;
static char names[FL_MAXC][64];
static int sel;
static double lastliq;
static fl_props last[4];			/* last flash: vapour, liquid, liquid 1, liquid 2 */

void INITFROMPDFFILE(const char *fileName, int length)
{
	char path[1024], line[512];
	FILE *f;
	int n = length < (int)sizeof path - 1 ? length : (int)sizeof path - 1;

	n = (int)strnlen(fileName, n);
	memcpy(path, fileName, n);
	while (n > 0 && path[n - 1] == ' ')
		n--;
	path[n] = 0;
	sys.nc = sel = 0;
	memset(last, 0, sizeof last);
	if (!(f = fopen(path, "r")))
		return;
	while (fgets(line, sizeof line, f)) {
		fl_comp c = { 0 };
		double rho = 0, cp[4] = { 0 };
		char *hash = strchr(line, '#');
		int k;
		if (hash)
			*hash = 0;
		k = sscanf(line, "%63s %lf %lf %lf %lf %lf %lf %lf %lf %lf", names[sys.nc], &c.mw, &c.tc,
			&c.pc, &c.omega, &rho, &cp[0], &cp[1], &cp[2], &cp[3]);
		if (k <= 0)
			continue;
		c.pc *= 1e3;
		c.vl20 = rho > 0 ? c.mw / rho : 0;
		if (k >= 7)
			fl_cp_poly(&c, cp[0], cp[1], cp[2], cp[3]);
		c.water = strcasecmp(names[sys.nc], "WATER") == 0;
		if (k < 5 || sys.nc == FL_MAXC || fl_setup(&c) != 0) {
			sys.nc = 0;
			break;
		}
		sys.c[sys.nc++] = c;
	}
	fclose(f);
}

void GETNUMBEROFCOMPONENTS(int *nComp)
{
	*nComp = sys.nc;
}

/* selects component index (1-based) for GETCOMPONENTNAME and gives its molecular weight */
void GETCOMPONENT(int *index, double *mw)
{
	sel = *index >= 1 && *index <= sys.nc ? *index - 1 : sel;
	*mw = sys.nc > 0 ? sys.c[sel].mw : 0;
}

/* the selected component's name, blank-padded to length, without a NUL */
void GETCOMPONENTNAME(char *name, int length)
{
	int n = sys.nc > 0 ? (int)strlen(names[sel]) : 0;
	for (int i = 0; i < length; i++)
		name[i] = i < n ? names[sel][i] : ' ';
}

/* flashType: 1 PH (spec1 P, spec2 H), 2 PT (T, P), 3 PV (P, molar vapour fraction), 4 TH (T, H),
   5 TV (T, vapour fraction), 6 PS (P, S). calculatedPhases: 12 vapour-liquid-liquid (liquid 1
   hydrocarbon, liquid 2 aqueous, lf = liquid 1 share of the liquid), 2 vapour-liquid (lf = 1, the
   liquids together in liquidMF), 1 one phase given by whatPhase (1 vapour, 2 liquid). Returns T, P,
   the overall molar enthalpy, the compositions and the K-values y/x (0 where x is 0); error 0 or
   -1. The phase results are kept for FLSH_GETPFPROP. */
void DOFLASH(int *flashType, double *spec1, double *spec2, const double *moleFrac,
	int *calculatedPhases, int *whatPhase, double *t, double *p, double *h, double *vapourMoleFrac,
	double *liquidMoleFrac, double *liquidMF, double *liquid1MF, double *liquid2MF, double *vapourMF,
	double *VLK, double *VLK2, int *KBase, int *error)
{
	static const int spec[7] = { -1, FL_PH, FL_PT, FL_PV, FL_TH, FL_TV, FL_PS };
	int ft = *flashType, force = *calculatedPhases == 1 ? (*whatPhase == 1 ? 1 : 2) : 0;
	double *x[4] = { vapourMF, liquidMF, liquid1MF, liquid2MF };
	fl_state st;

	*error = -1;
	if (ft < 1 || ft > 6 || sys.nc == 0 || fl_flash(&sys, spec[ft], *spec1, *spec2, moleFrac, force, &st) != 0)
		return;
	fl_liquid(&sys, &st, liquidMF);
	for (int i = 0; i < sys.nc; i++) {
		vapourMF[i] = st.x[FL_V][i];
		liquid1MF[i] = force == 2 ? liquidMF[i] : st.x[FL_L][i];
		liquid2MF[i] = force == 2 ? liquidMF[i] : st.x[FL_W][i];
		VLK[i] = liquid1MF[i] > 0 ? vapourMF[i] / liquid1MF[i] : 0;
		VLK2[i] = liquid2MF[i] > 0 ? vapourMF[i] / liquid2MF[i] : 0;
	}
	*t = st.T;
	*p = st.P;
	*vapourMoleFrac = st.beta[FL_V];
	lastliq = st.beta[FL_L] + st.beta[FL_W];
	*liquidMoleFrac = *calculatedPhases == 2 || force || lastliq <= 0 ? 1 : st.beta[FL_L] / lastliq;
	for (int j = 0; j < 4; j++)
		fl_phase(&sys, j > 0, st.T, st.P, x[j], &last[j]);
	if (!force && lastliq > 0)	/* the liquids together have the entropy of the two liquids */
		last[1].s = (st.beta[FL_L] * last[2].s + st.beta[FL_W] * last[3].s) / lastliq;
	if (force == 2) {		/* so has one liquid that holds water: its water apart */
		double hc[FL_MAXC], wat[FL_MAXC], xw = 0;
		fl_props a, b;
		for (int i = 0; i < sys.nc; i++) {
			hc[i] = sys.c[i].water ? 0 : liquidMF[i];
			wat[i] = sys.c[i].water ? liquidMF[i] : 0;
			xw += wat[i];
		}
		fl_phase(&sys, 1, st.T, st.P, hc, &a);
		fl_phase(&sys, 1, st.T, st.P, wat, &b);
		if (xw > 0 && xw < 1)
			last[1].s = last[2].s = last[3].s = (1 - xw) * a.s + xw * b.s;
	}
	*h = st.beta[FL_V] * last[0].h + (force == 2 ? last[1].h
		: st.beta[FL_L] * last[2].h + st.beta[FL_W] * last[3].h);
	*error = 0;
}

void FLSH_GETPFPROP(double *solidPhaseFrac, double *liquidPhaseFrac,
	double *HV, double *HL, double *HL1, double *HL2, double *SV, double *SL, double *SL1, double *SL2,
	double *VV, double *VL, double *VL1, double *VL2, double *XMWV, double *XMWL, double *XMWL1, double *XMWL2)
{
	*solidPhaseFrac = 0;
	*liquidPhaseFrac = lastliq;
	*HV = last[0].h; *HL = last[1].h; *HL1 = last[2].h; *HL2 = last[3].h;
	*SV = last[0].s; *SL = last[1].s; *SL1 = last[2].s; *SL2 = last[3].s;
	*VV = last[0].v; *VL = last[1].v; *VL1 = last[2].v; *VL2 = last[3].v;
	*XMWV = last[0].mw; *XMWL = last[1].mw; *XMWL1 = last[2].mw; *XMWL2 = last[3].mw;
}

/* one property of one phase (vapour or liquid) of composition x at T, P; -1 if unknown */
static int phaseprop(int liquid, int prop, double T, double P, const double *x, double *out)
{
	fl_props o;
	double cv;

	fl_phase(&sys, liquid, T, P, x, &o);
	if (o.mw <= 0)
		return -1;
	cv = liquid ? o.cp : o.cp - FL_R;
	switch (prop) {
	case P_INTERNALENERGY: *out = o.h - P * o.v; break;
	case P_SONICVELOCITY: *out = sqrt(o.cp / cv * o.v * o.v / (-o.mw * o.dvdP)); break;
	case P_VISCOSITY: *out = fl_visc(&sys, T, o.mw / o.v, x); break;
	case P_CONDUCTIVITY: *out = liquid ? fl_cond_liq(&sys, T, x) : fl_cond_vap(&sys, T, o.mw / o.v, x); break;
	case P_CP: *out = o.cp; break;
	case P_CV: *out = cv; break;
	case P_DRHODP: *out = -o.dvdP / (o.v * o.v); break;	/* kmol/m3/Pa */
	case P_DRHODT: *out = -o.dvdT / (o.v * o.v); break;	/* kmol/m3/K */
	case P_DUDP: *out = -o.v - P * o.dvdP; break;		/* J/kmol/Pa, H independent of P */
	case P_DUDT: *out = o.cp - P * o.dvdT; break;		/* J/kmol/K at constant P */
	default: return -1;
	}
	return 0;
}

/* PhaseType Vapour: the vapour; Liquid or Aqueous: the liquid; Overall: a PT flash of the
   composition and the phase values weighted by the phase fractions. */
static void property(int phase, int prop, double T, double P, const double *x, double *out, int64_t *err)
{
	fl_state st;
	double v, sum = 0;

	*err = -1;
	*out = 0;
	if (sys.nc == 0 || !(T > 0 && P > 0))
		return;
	if (phase == PH_OVERALL) {
		if (fl_flash(&sys, FL_PT, T, P, x, 0, &st) != 0)
			return;
		for (int j = 0; j < 3; j++)
			if (st.beta[j] > 0) {
				if (phaseprop(j != FL_V, prop, T, P, st.x[j], &v) != 0)
					return;
				sum += st.beta[j] * v;
			}
		*out = sum;
	}
	else if (phaseprop(phase != PH_VAPOUR, prop, T, P, x, out) != 0)
		return;
	*err = 0;
}

void CALCULATEPROPERTY(int *PhaseType, int *PropType, double *t, double *p, const double *MoleFrac,
	double *boy, int *KBase, int64_t *ERR)
{
	property(*PhaseType, *PropType, *t, *p, MoleFrac, boy, ERR);
}

void CALCULATEPROPERTY2(int *PhaseType, int *PropType, double *t, double *p, const double *MoleFrac,
	double *boy, int *KBase, int64_t *ERR)
{
	property(*PhaseType, *PropType, *t, *p, MoleFrac, boy, ERR);
}

/* Liquid surface tension, scaled by (1 - vapour/liquid molar density)^4 as in Macleod-Sugden; the
   ideal-gas molar density P/RT needs no vapour composition. */
void CALCULATEST(double *t, double *p, const double *vapourMF, const double *liquidMF, double *boy, int64_t *ERR)
{
	fl_props o;

	*ERR = -1;
	*boy = 0;
	if (sys.nc == 0 || !(*t > 0 && *p > 0))
		return;
	fl_phase(&sys, 1, *t, *p, liquidMF, &o);
	if (o.v <= 0)
		return;
	*boy = fl_surften(&sys, *t, liquidMF) * pow(fmax(1 - *p / (FL_R * *t) * o.v, 0), 4);
	*ERR = 0;
}
