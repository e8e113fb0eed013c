/* Stand-in for the Flarenet engine library FnCalc32.dll that AHPPPWithFlarenet calls: OpenProps
   keeps the components (and the kij matrices, which the plain model of flash.c does not use),
   Prop3 flashes with that model, the transport calls compute from the composition, temperature
   and density they are given. Units across this interface: K, kPa (critical pressure in MPa),
   kJ/kmol, kJ/kmol/K, m3/kmol, kg/kmol; viscosity cP, conductivity W/m/K, surface tension N/m.
   Water (molecular weight 18.015 within 0.01) goes to the heavy-liquid slot. */
#include <math.h>
#include <string.h>
#include "flash.h"

#define FEMPTY (-32767.0)		/* the caller's "not given" value */

#pragma pack(push, 1)
typedef struct {			/* AHPPPWithFlarenet.FlarenetCompStructure, 160 bytes */
	int id, type;
	double molwt, stdden, nbp, watson, pc, tc, vc, vchar, ac, acsrk;
	double enth[6], s, viscA, viscB;
} FlarenetComp;
typedef struct { double temp, enth, entr, vapf; } FlarenetFlashTol;
#pragma pack(pop)
typedef char flarenet_comp_is_160_bytes[sizeof(FlarenetComp) == 160 ? 1 : -1];

static fl_sys sys;
static int ready;
static double kij[2][FL_MAXC * FL_MAXC];

void OpenProps(int nc1, const FlarenetComp *cd1, const double *kij1, const double *kij2)
{
	ready = nc1 > 0 && nc1 <= FL_MAXC;
	sys.nc = ready ? nc1 : 0;
	for (int i = 0; i < sys.nc; i++) {
		const FlarenetComp *d = &cd1[i];
		fl_comp *c = &sys.c[i];
		memset(c, 0, sizeof *c);
		c->mw = d->molwt;
		c->tc = d->tc;
		c->pc = d->pc * 1e6;
		c->omega = d->ac;
		c->tb = d->nbp;
		c->vl20 = d->stdden > 0 ? d->molwt / d->stdden : 0;
		c->vc = d->vc;
		c->zra = d->acsrk > -1 ? 0.29056 - 0.08775 * d->acsrk : 0;
		for (int k = 0; k < 6; k++)
			c->h[k] = d->enth[k] * 1000;
		c->s0 = d->s * 1000;
		c->water = fabs(d->molwt - 18.015) < 0.01;
		if (fl_setup(c) != 0)
			ready = 0;
	}
	if (sys.nc > 0) {
		memcpy(kij[0], kij1, sys.nc * sys.nc * sizeof(double));
		memcpy(kij[1], kij2, sys.nc * sys.nc * sizeof(double));
	}
}

void CloseProps(void)
{
	ready = 0;
	sys.nc = 0;
}

/* Phase slots of phf, hi, si, cp, vi, mw: 0 vapour, 1 light liquid, 2 heavy liquid, 3 overall,
   4 the two liquids together (compm). The specification is told by which inputs are not FEMPTY:
   t and p (PT), p and hi[3] (PH), p and si[3] (PS), p and phf[0] (PV, molar vapour fraction),
   t and phf[0] (TV), t and hi[3] (TH). prpack, enpack, guess, ft and db do not change the plain
   model. Returns 0, or 1 (not opened), 2 (no specification), 3 (no solution). */
int Prop3(int prpack, int enpack, double *t, double *p, const double *compf, double *compv,
	double *compl, double *compw, double *compm, int *phase, double *phf, double *hi, double *si,
	double *cp, double *vi, double *mw, double guess, FlarenetFlashTol *ft, int db)
{
	fl_state st;
	fl_props o[5];
	double *x[5];
	int r, gt = *t != FEMPTY, gp = *p != FEMPTY, gh = hi[3] != FEMPTY, gs = si[3] != FEMPTY, gv = phf[0] != FEMPTY;

	if (!ready)
		return 1;
	if (gt && gp) r = fl_flash(&sys, FL_PT, *t, *p * 1e3, compf, 0, &st);
	else if (gp && gh) r = fl_flash(&sys, FL_PH, *p * 1e3, hi[3] * 1e3, compf, 0, &st);
	else if (gp && gs) r = fl_flash(&sys, FL_PS, *p * 1e3, si[3] * 1e3, compf, 0, &st);
	else if (gp && gv) r = fl_flash(&sys, FL_PV, *p * 1e3, phf[0], compf, 0, &st);
	else if (gt && gv) r = fl_flash(&sys, FL_TV, *t, phf[0], compf, 0, &st);
	else if (gt && gh) r = fl_flash(&sys, FL_TH, *t, hi[3] * 1e3, compf, 0, &st);
	else return 2;
	if (r != 0)
		return 3;

	*t = st.T;
	*p = st.P / 1e3;
	memcpy(compv, st.x[FL_V], sys.nc * sizeof(double));
	memcpy(compl, st.x[FL_L], sys.nc * sizeof(double));
	memcpy(compw, st.x[FL_W], sys.nc * sizeof(double));
	fl_liquid(&sys, &st, compm);
	x[0] = compv; x[1] = compl; x[2] = compw; x[4] = compm;
	memset(&o[3], 0, sizeof o[3]);
	for (int j = 0; j < 5; j++) {
		if (j == 3)
			continue;
		fl_phase(&sys, j != 0, st.T, st.P, x[j], &o[j]);
		if (j < 3) {
			phase[j] = st.beta[j] > 0;
			phf[j] = st.beta[j];
			o[3].h += st.beta[j] * o[j].h;
			o[3].s += st.beta[j] * o[j].s;
			o[3].cp += st.beta[j] * o[j].cp;
			o[3].v += st.beta[j] * o[j].v;
			o[3].mw += st.beta[j] * o[j].mw;
		}
	}
	phf[3] = 1;
	phf[4] = st.beta[FL_L] + st.beta[FL_W];
	for (int j = 0; j < 5; j++) {
		hi[j] = o[j].h / 1e3;
		si[j] = o[j].s / 1e3;
		cp[j] = o[j].cp / 1e3;
		vi[j] = o[j].v;
		mw[j] = o[j].mw;
	}
	return 0;
}

int ViscVapour(const double *compv, double tk, double *vapvisc)
{
	*vapvisc = fl_visc(&sys, tk, 0, compv) * 1e3;
	return ready ? 0 : 1;
}

/* the pressure (kPa) acts through the density the caller passes */
int ViscLiquid(const double *compl, double pr, double tk, double density, double *liqvisc)
{
	*liqvisc = fl_visc(&sys, tk, density, compl) * 1e3;
	return ready ? 0 : 1;
}

int ThermCondVapour(const double *compv, double tk, double density, double *vapthermcond)
{
	*vapthermcond = fl_cond_vap(&sys, tk, density, compv);
	return ready ? 0 : 1;
}

int ThermCondLiquid(const double *compl, double tk, double *liqthermcond)
{
	*liqthermcond = fl_cond_liq(&sys, tk, compl);
	return ready ? 0 : 1;
}

int SurfTenLiquid(const double *compl, double tk, double *surften)
{
	*surften = fl_surften(&sys, tk, compl);
	return ready ? 0 : 1;
}
