/* Flash core shared by the thermodynamic stand-ins (FnCalc32.c, AspenPropertiesLink.c), not a
   stand-in itself. Plain model: Wilson K-values (Raoult's law with the Wilson vapour
   pressure) and Rachford-Rice for the vapour/liquid split, water (where present) in a separate
   aqueous liquid, ideal gas for the vapour, Rackett/Tait liquid volume, ideal-gas enthalpy with a
   latent heat for the liquid, consistent entropy, corresponding-states transport properties.
   Units: K, Pa, J/kmol, J/kmol/K, m3/kmol, kg/kmol, Pa.s, W/m/K, N/m. */
#ifndef FLASH_H
#define FLASH_H

#define FL_MAXC 100
#define FL_R 8314.46		/* J/kmol/K */
#define FL_P0 101325.0		/* Pa, reference pressure of the ideal-gas entropy */

enum { FL_V, FL_L, FL_W };	/* phase slots: vapour, light (hydrocarbon) liquid, aqueous liquid */
enum { FL_PT, FL_PH, FL_PS, FL_PV, FL_TV, FL_TH };	/* specifications (first, second value) */

typedef struct {
	double mw, tc, pc, omega;	/* kg/kmol, K, Pa, - (omega <= -1: unknown) */
	double tb, vl20, vc, zra;	/* normal boiling point K, liquid volume at 20 C and critical
					   volume m3/kmol, Rackett factor; <= 0: estimated */
	double h[6], s0;		/* ideal gas H = sum h[k] T^k (J/kmol), entropy constant (J/kmol/K);
					   h[1..5] all 0: Cp estimated from the molecular weight */
	double vscale;			/* set by fl_setup */
	int water;			/* 1: goes to the aqueous phase */
} fl_comp;

typedef struct { int nc; fl_comp c[FL_MAXC]; } fl_sys;

typedef struct { double T, P, beta[3], x[3][FL_MAXC]; } fl_state;

typedef struct { double mw, h, s, cp, v, dvdT, dvdP; } fl_props;

#pragma GCC visibility push(hidden)
int fl_setup(fl_comp *c);
void fl_cp_poly(fl_comp *c, double a, double b, double cc, double d);
int fl_flash(const fl_sys *s, int spec, double a, double b, const double *z, int force, fl_state *st);
void fl_phase(const fl_sys *s, int liquid, double T, double P, const double *x, fl_props *o);
void fl_liquid(const fl_sys *s, const fl_state *st, double *x);
double fl_visc(const fl_sys *s, double T, double rho, const double *x);
double fl_cond_vap(const fl_sys *s, double T, double rho, const double *x);
double fl_cond_liq(const fl_sys *s, double T, const double *x);
double fl_surften(const fl_sys *s, double T, const double *x);
#pragma GCC visibility pop

#endif
