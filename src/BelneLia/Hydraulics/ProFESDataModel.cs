/*
 * Wraps the native library admdll.dll for managed callers. A set of StdCall imports reports the
 * library build, reads a tab-delimited file and fetches string, integer, double and pointer
 * values, and the public methods turn .NET strings into StringBuilder buffers, cast a Dsc member
 * to the Int32 the library expects and return its status code unchanged. The Dsc enum holds two
 * rising integer series, an unprefixed one and a P_ one, and a member of it is the first argument
 * of each Get method. GetCOMThermoID runs only in managed code: a fixed switch maps an upper-case
 * component name to a numeric id. The class declares no fields of its own, so no managed state
 * carries from one call to the next, and Initialise returns false when the library build differs
 * from the one it expects.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace BelneLia.Hydraulics
{
	/// <summary>
	/// ComVisible(false) keeps the class out of any COM type library generated for the assembly, so
	/// only .NET callers reach these wrappers. The nested enum carries the same attribute.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class ProFESDataModel
	{
		#region Fields

		/// <summary>
		/// Reports the library build by writing it into the int passed by reference, and the I4
		/// marshalling sends a pointer to a 32-bit integer. Since the import is private and
		/// Initialise is its only caller in the class, the value is only ever compared with the
		/// expected build of 33.
		/// </summary>
		[DllImport("admdll.dll", CallingConvention = CallingConvention.StdCall)]
		private static extern void ADM_DLL_BUILD([MarshalAs(UnmanagedType.I4)] ref int build);

		/// <summary>
		/// Takes the file name as an ANSI, null-terminated char pointer (LPStr) plus its length in
		/// characters, and returns a 32-bit status. ReadTabFile passes both straight through. The
		/// StdCall convention declared here has to match how the export was built.
		/// </summary>
		[DllImport("admdll.dll", CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.I4)]
		private static extern Int32 ADM_READ_TABFILE([MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder fileName, [MarshalAs(UnmanagedType.I4)] Int32 stringLength);

		/// <summary>
		/// Fetches a string value. admPointer is the Int32 cast of a Dsc member, description and
		/// descriptionLength name the attribute, offsetPointer selects the position, and the String
		/// buffer with stringLength receives the text. A StringBuilder marshalled as LPStr goes in
		/// and comes back out, so text the library writes is copied back into the builder after the
		/// call.
		/// </summary>
		[DllImport("admdll.dll", CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.I4)]
		private static extern Int32 ADM_STRFUN([MarshalAs(UnmanagedType.I4)] Int32 admPointer,
			[MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder description,
			[MarshalAs(UnmanagedType.I4)] Int32 descriptionLength,
			[MarshalAs(UnmanagedType.I4)] Int32 offsetPointer,
			[MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder String,
			[MarshalAs(UnmanagedType.I4)] Int32 stringLength);

		/// <summary>
		/// Takes the same first four arguments as ADM_STRFUN. The result is written through the
		/// pointer behind admInt, and the return value is the status, never the fetched integer.
		/// </summary>
		[DllImport("admdll.dll", CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.I4)]
		private static extern Int32 ADM_INTFUN([MarshalAs(UnmanagedType.I4)] Int32 admPointer,
			[MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder description,
			[MarshalAs(UnmanagedType.I4)] Int32 descriptionLength,
			[MarshalAs(UnmanagedType.I4)] Int32 offsetPointer,
			[MarshalAs(UnmanagedType.I4)] ref Int32 admInt);

		/// <summary>
		/// The double counterpart of ADM_INTFUN. R8 marshals admReal as a pointer to a 64-bit IEEE
		/// double, which the library fills in place, and the status comes back as the return value.
		/// </summary>
		[DllImport("admdll.dll", CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.I4)]
		private static extern Int32 ADM_RELFUN([MarshalAs(UnmanagedType.I4)] Int32 admPointer,
			[MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder description,
			[MarshalAs(UnmanagedType.I4)] Int32 descriptionLength,
			[MarshalAs(UnmanagedType.I4)] Int32 offsetPointer,
			[MarshalAs(UnmanagedType.R8)] ref double admReal);

		/// <summary>
		/// Has the same shape as ADM_INTFUN and is wrapped by GetValuePointer. The admDP result
		/// arrives as a plain 32-bit integer, not as a managed pointer, so no memory is owned or
		/// freed on the managed side.
		/// </summary>
		[DllImport("admdll.dll", CallingConvention = CallingConvention.StdCall)]
		[return: MarshalAs(UnmanagedType.I4)]
		private static extern Int32 ADM_DPFUN([MarshalAs(UnmanagedType.I4)] Int32 admPointer,
			[MarshalAs(UnmanagedType.LPStr)] System.Text.StringBuilder description,
			[MarshalAs(UnmanagedType.I4)] Int32 descriptionLength,
			[MarshalAs(UnmanagedType.I4)] Int32 offsetPointer,
			[MarshalAs(UnmanagedType.I4)] ref Int32 admDP);

		#endregion

		#region ProFESDataModel DSC Enum
		/// <summary>
		/// Enum containing the DSC attribute values
		/// </summary>
		[ComVisible(false)]
		public enum Dsc
		{
			/// <summary>
			/// Each member is an integer that the Get methods cast to Int32 and pass as the first
			/// native argument, so only the number reaches admdll.dll and renaming a member changes
			/// nothing at the call. In this unprefixed series the values rise in declaration order
			/// from 1 up to SLUG_MDE = 5157, and most neighbouring members differ by 5.
			/// </summary>
			DUM_NAM = 1,
			DUM_STR = 6,
			DUM_REL = 11,
			DUM_INT = 16,
			/// <summary>
			/// Members sharing a prefix sit together, and where a run has a member ending in _M,
			/// that member comes first with the lowest value. PPL_M = 21 is followed by PPL_NME =
			/// 56, so the gap after an _M member can be far wider than 5.
			/// </summary>
			PPL_M = 21,
			PPL_NME = 56,
			PPL_DSC = 61,
			PPL_FFR = 66,
			PPL_FTO = 71,
			/// <summary>
			/// FLD_CMP = 103 is followed by a nested run from FLD_CMP_N = 116 to FLD_CMP_SPL = 171.
			/// A name built on a shorter one still follows the rising order rather than starting a
			/// new range.
			/// </summary>
			FLD_M = 76,
			FLD_NME = 85,
			FLD_FTO = 90,
			FLD_DSC = 95,
			FLD_MOF = 100,
			FLD_CMP = 103,
			FLD_CMP_N = 116,
			FLD_CMP_F = 121,
			FLD_CMP_WAT = 126,
			FLD_CMP_G = 131,
			FLD_CMP_MW = 136,
			FLD_CMP_BP = 141,
			FLD_CMP_PC = 146,
			FLD_CMP_TC = 151,
			FLD_CMP_W = 156,
			FLD_CMP_OMA = 161,
			FLD_CMP_OMB = 166,
			FLD_CMP_SPL = 171,
			/// <summary>
			/// PRE_M = 176 jumps 84 to PRE_NME = 260. After that, the PRE_ run steps by exactly 5
			/// through PRE_ENT_SLD_SHC = 665.
			/// </summary>
			PRE_M = 176,
			PRE_NME = 260,
			PRE_SCE = 265,
			PRE_DSC = 270,
			PRE_LNME = 275,
			PRE_FNME = 280,
			PRE_TOPT = 285,
			PRE_P = 290,
			PRE_T = 295,
			PRE_TO = 300,
			PRE_GMLF = 305,
			PRE_GMSF = 310,
			PRE_GVLF = 315,
			PRE_GRHO = 320,
			PRE_GVIS = 325,
			PRE_GH = 330,
			PRE_GS = 335,
			PRE_GU = 340,
			PRE_GDHDT = 345,
			PRE_GDUDT = 350,
			PRE_GDSDT = 355,
			PRE_GDHDP = 360,
			PRE_GDUDP = 365,
			PRE_GDSDP = 370,
			PRE_GMW = 375,
			PRE_OMLF = 380,
			PRE_OMSF = 385,
			PRE_OVLF = 390,
			PRE_ORHO = 395,
			PRE_OVIS = 400,
			PRE_OH = 405,
			PRE_OS = 410,
			PRE_OU = 415,
			PRE_ODHDT = 420,
			PRE_ODUDT = 425,
			PRE_ODSDT = 430,
			PRE_ODHDP = 435,
			PRE_ODUDP = 440,
			PRE_ODSDP = 445,
			PRE_OMW = 450,
			PRE_WMLF = 455,
			PRE_WMSF = 460,
			PRE_WVLF = 465,
			PRE_WRHO = 470,
			PRE_WVIS = 475,
			PRE_WH = 480,
			PRE_WS = 485,
			PRE_WU = 490,
			PRE_WDHDT = 495,
			PRE_WDUDT = 500,
			PRE_WDSDT = 505,
			PRE_WDHDP = 510,
			PRE_WDUDP = 515,
			PRE_WDSDP = 520,
			PRE_WMW = 525,
			PRE_GOIT = 530,
			PRE_OWIT = 535,
			PRE_GWIT = 540,
			PRE_GDRDT = 545,
			PRE_GDRDP = 550,
			PRE_WDRDT = 555,
			PRE_WDRDP = 560,
			PRE_ODRDT = 565,
			PRE_ODRDP = 570,
			PRE_WXMLF = 575,
			PRE_WXMSF = 580,
			PRE_DWMDT = 585,
			PRE_WXMW = 590,
			PRE_HYMLF = 595,
			PRE_HYMW = 600,
			PRE_MRHO = 605,
			PRE_GPD = 610,
			PRE_OPD = 615,
			PRE_WPD = 620,
			PRE_WFT = 625,
			PRE_HFT = 630,
			PRE_PHS_P = 635,
			PRE_PHS_T = 640,
			PRE_PHS_TYP = 645,
			PRE_ENT_SLD_RHO = 650,
			PRE_ENT_SLD_DIA = 655,
			PRE_ENT_SLD_SPH = 660,
			PRE_ENT_SLD_SHC = 665,
			/// <summary>
			/// INF_M = 670 is followed by INF_P = 703, then steps of 5 up to INF_SLD_CON = 843.
			/// OUT_ and JUN_ repeat much of the same suffix list, each under its own values.
			/// </summary>
			INF_M = 670,
			INF_P = 703,
			INF_NME = 708,
			INF_TYP = 713,
			INF_DSC = 718,
			INF_FTO = 723,
			INF_FFM = 728,
			INF_PRI = 733,
			INF_SIP = 738,
			INF_TME = 743,
			INF_MSF = 748,
			INF_GMF = 753,
			INF_OMF = 758,
			INF_WMF = 763,
			INF_VLF = 768,
			INF_MLF = 773,
			INF_VG = 778,
			INF_VGS = 783,
			INF_FG = 788,
			INF_TG = 793,
			INF_VO = 798,
			INF_VOS = 803,
			INF_FO = 808,
			INF_TO = 813,
			INF_VW = 818,
			INF_VWS = 823,
			INF_FW = 828,
			INF_TW = 833,
			INF_LOC = 838,
			INF_SLD_CON = 843,
			/// <summary>
			/// OUT_M = 848 leads OUT_P = 875, and each later step is 5 up to OUT_LOC = 985, so the
			/// pattern matches INF_ with a different first gap.
			/// </summary>
			OUT_M = 848,
			OUT_P = 875,
			OUT_NME = 880,
			OUT_TYP = 885,
			OUT_DSC = 890,
			OUT_FFM = 895,
			OUT_FTO = 900,
			OUT_TME = 905,
			OUT_MSF = 910,
			OUT_VLF = 915,
			OUT_MLF = 920,
			OUT_VG = 925,
			OUT_VGS = 930,
			OUT_FG = 935,
			OUT_TG = 940,
			OUT_VO = 945,
			OUT_VOS = 950,
			OUT_FO = 955,
			OUT_TO = 960,
			OUT_VW = 965,
			OUT_VWS = 970,
			OUT_FW = 975,
			OUT_TW = 980,
			OUT_LOC = 985,
			/// <summary>
			/// PIP_INS = 1085 is followed by PIP_INS_TO = 1093, a step of 8. WEL_, starting at
			/// 3903, repeats most PIP_ suffixes, and WEL_INS = 4005 to WEL_INS_TO = 4013 shows the
			/// same step of 8.
			/// </summary>
			PIP_M = 990,
			PIP_NME = 1015,
			PIP_DSC = 1020,
			PIP_LOC = 1025,
			PIP_FFM = 1030,
			PIP_FTO = 1035,
			PIP_L = 1040,
			PIP_D = 1045,
			PIP_FA = 1050,
			PIP_V = 1055,
			PIP_GRD = 1060,
			PIP_RFN = 1065,
			PIP_ENV = 1070,
			PIP_ENV_T = 1075,
			PIP_ENV_EU = 1080,
			PIP_INS = 1085,
			PIP_INS_TO = 1093,
			PIP_INS_RHO = 1098,
			PIP_INS_CP = 1103,
			PIP_INS_THK = 1108,
			PIP_INS_MAT = 1113,
			PIP_INS_K = 1118,
			PIP_XO = 1123,
			PIP_YO = 1128,
			PIP_MXH = 1133,
			PIP_MXV = 1138,
			PIP_RAT = 1143,
			PIP_ENV_HT = 1148,
			PIP_FF = 1153,
			CON_M = 1158,
			/// <summary>
			/// CON_ENT_ members do not form a single run. This block ends at CON_ENT_SF = 1838, and
			/// further CON_ENT_ members sit at 3151 to 3191, 3497 to 3567 and 4890 to 4960, each
			/// placed where the rising order puts it rather than next to its prefix.
			/// </summary>
			CON_ENT = 1161,
			CON_ENT_NME = 1323,
			CON_ENT_SCE = 1328,
			CON_ENT_DSC = 1333,
			CON_ENT_TIM = 1338,
			CON_ENT_TO = 1343,
			CON_ENT_P = 1348,
			CON_ENT_MSF = 1353,
			CON_ENT_VLF = 1358,
			CON_ENT_MLF = 1363,
			CON_ENT_VG = 1368,
			CON_ENT_VGS = 1373,
			CON_ENT_FG = 1378,
			CON_ENT_GT = 1383,
			CON_ENT_VO = 1388,
			CON_ENT_VOS = 1393,
			CON_ENT_FO = 1398,
			CON_ENT_OT = 1403,
			CON_ENT_VW = 1408,
			CON_ENT_VWS = 1413,
			CON_ENT_FW = 1418,
			CON_ENT_WT = 1423,
			CON_ENT_WLT = 1428,
			CON_ENT_DTWDT = 1433,
			CON_ENT_RDL = 1438,
			CON_ENT_HFL = 1443,
			CON_ENT_K = 1448,
			CON_ENT_THD = 1453,
			CON_ENT_NPL = 1458,
			CON_ENT_WXV = 1463,
			CON_ENT_TWV = 1468,
			CON_ENT_WXT = 1473,
			CON_ENT_PRD = 1478,
			CON_ENT_AXN = 1483,
			CON_ENT_INT = 1488,
			CON_ENT_REL = 1493,
			CON_ENT_TST = 1498,
			CON_ENT_PLC = 1503,
			CON_ENT_PEL = 1508,
			CON_ENT_PLN = 1513,
			CON_ENT_ORO = 1518,
			CON_ENT_GRO = 1523,
			CON_ENT_WRO = 1528,
			CON_ENT_OMF = 1533,
			CON_ENT_GMF = 1538,
			CON_ENT_WMF = 1543,
			CON_ENT_TOIO = 1548,
			CON_ENT_TGIO = 1553,
			CON_ENT_TWIO = 1558,
			CON_ENT_TOM = 1563,
			CON_ENT_TGM = 1568,
			CON_ENT_TWM = 1573,
			CON_ENT_VA = 1578,
			CON_ENT_CDR = 1583,
			CON_ENT_LDF = 1588,
			CON_ENT_FTK = 1593,
			CON_ENT_MWR = 1598,
			CON_ENT_MWL = 1603,
			CON_ENT_MRHO = 1608,
			CON_ENT_MMF = 1613,
			CON_ENT_VM = 1618,
			CON_ENT_VMS = 1623,
			CON_ENT_FM = 1628,
			CON_ENT_MT = 1633,
			CON_ENT_HTD = 1638,
			CON_ENT_MEC = 1643,
			CON_ENT_FLP = 1648,
			CON_ENT_PIGNM = 1653,
			CON_ENT_CPIGC = 1658,
			CON_ENT_EPIGC = 1663,
			CON_ENT_OPIGC = 1668,
			CON_ENT_PIGCO = 1673,
			CON_ENT_SFRCE = 1678,
			CON_ENT_PICFL = 1683,
			CON_ENT_LTPIG = 1688,
			CON_ENT_PIGET = 1693,
			CON_ENT_PIGLT = 1698,
			CON_ENT_PIGPS = 1703,
			CON_ENT_LCHDP = 1708,
			CON_ENT_CPIGV = 1713,
			CON_ENT_OPIGV = 1718,
			CON_ENT_SGTVO = 1723,
			CON_ENT_SGFPS = 1728,
			CON_ENT_COHDP = 1733,
			CON_ENT_COLVL = 1738,
			CON_ENT_CTHDP = 1743,
			CON_ENT_CTLVL = 1748,
			CON_ENT_PDOM = 1753,
			CON_ENT_SCT = 1758,
			CON_ENT_SCH = 1763,
			CON_ENT_SCV = 1768,
			CON_ENT_SCLM = 1773,
			CON_ENT_SCGM = 1778,
			CON_ENT_SCLF = 1783,
			CON_ENT_SCGF = 1788,
			CON_ENT_SCGP = 1793,
			CON_ENT_NC = 1798,
			CON_ENT_SMF = 1803,
			CON_ENT_SC = 1808,
			CON_ENT_VS = 1813,
			CON_ENT_IOTS = 1818,
			CON_ENT_MTS = 1823,
			CON_ENT_FMTS = 1828,
			CON_ENT_BMTS = 1833,
			CON_ENT_SF = 1838,
			/// <summary>
			/// OPS_ members are interleaved with runs that have other prefixes. OPS_TRN = 2139 is
			/// followed by TRN_NME = 2218, and OPS_EPT = 2548 by OPS_EXP_NME = 2557, so searching
			/// by one prefix does not find every member of a block.
			/// </summary>
			OPS_M = 1843,
			OPS_NME = 1863,
			OPS_DSC = 1868,
			OPS_CNF = 1873,
			OPS_SLV = 1878,
			OPS_CNV = 1883,
			OPS_PLC = 1888,
			OPS_PCF = 1894,
			OPS_PCV = 1899,
			OPS_PFM = 1904,
			OPS_PRT = 1909,
			OPS_THM = 1914,
			OPS_ERO = 1926,
			OPS_ERO_NME = 1932,
			OPS_ERO_DSC = 1937,
			OPS_ERO_PD = 1942,
			OPS_ERO_PRHO = 1947,
			OPS_ERO_ERATE = 1952,
			OPS_ERO_PER = 1957,
			OPS_ERO_ETN = 1962,
			OPS_ERO_EYR = 1967,
			OPS_ERO_DAM = 1972,
			OPS_ERO_YEAR = 1977,
			OPS_COR = 1982,
			OPS_COR_SPR = 1989,
			OPS_COR_COR = 1994,
			OPS_COR_SCL = 1999,
			OPS_COR_MST = 2004,
			OPS_COR_WWT = 2009,
			OPS_EOS = 2014,
			OPS_PVT = 2019,
			OPS_VLT = 2024,
			OPS_WXM = 2029,
			OPS_WAT = 2034,
			OPS_BPS = 2039,
			OPS_BPV = 2044,
			OPS_HYM = 2049,
			OPS_NET = 2054,
			OPS_PTF = 2059,
			OPS_PHC = 2064,
			OPS_CHK = 2069,
			OPS_CSE = 2074,
			OPS_CSE_NME = 2081,
			OPS_CSE_DSC = 2086,
			OPS_CSE_BCF = 2091,
			OPS_CSE_VAR = 2096,
			OPS_CSE_VAR_NME = 2101,
			OPS_CSE_VAR_DSC = 2106,
			OPS_CSE_VAR_VAL = 2111,
			OPS_CSE_EVL = 2116,
			OPS_CSE_EVL_CRT = 2119,
			OPS_CSE_EVL_CRT_NME = 2124,
			OPS_CSE_EVL_CRT_DSC = 2129,
			OPS_CSE_EVL_CRT_CND = 2134,
			OPS_TRN = 2139,
			/// <summary>
			/// TRN_ appears in two runs: 2218 to 2543 here and 4965 to 5010 further down.
			/// </summary>
			TRN_NME = 2218,
			TRN_DSC = 2223,
			TRN_STM = 2228,
			TRN_RST = 2233,
			TRN_ETM = 2238,
			TRN_EST = 2243,
			TRN_ITS = 2248,
			TRN_DMI = 2253,
			TRN_GRI = 2258,
			TRN_GRS = 2263,
			TRN_DMT = 2268,
			TRN_TSL = 2273,
			TRN_DIS = 2278,
			TRN_RSF = 2283,
			TRN_WXT = 2288,
			TRN_THM = 2293,
			TRN_RDN = 2298,
			TRN_AXN = 2303,
			TRN_INC = 2308,
			TRN_DEC = 2313,
			TRN_NPL = 2318,
			TRN_STDY = 2323,
			TRN_TMIN = 2328,
			TRN_TMAX = 2333,
			TRN_REF = 2338,
			TRN_REI = 2343,
			TRN_OUT = 2348,
			TRN_MAXITS = 2353,
			TRN_MAXITS_S = 2358,
			TRN_CON = 2363,
			TRN_CON_S = 2368,
			TRN_MXA = 2373,
			TRN_MXV = 2378,
			TRN_NSC = 2383,
			TRN_DSP = 2388,
			TRN_PVT = 2393,
			TRN_IENG = 2398,
			TRN_NADT = 2403,
			TRN_ARFC = 2408,
			TRN_FIFG = 2413,
			TRN_RXPH = 2418,
			TRN_SLV = 2423,
			TRN_TYP = 2428,
			TRN_NGRD = 2433,
			TRN_SBDV = 2438,
			TRN_GRDDF = 2443,
			TRN_LBND = 2448,
			TRN_RBND = 2453,
			TRN_IMTHD = 2458,
			TRN_LFXD = 2463,
			TRN_LFC = 2468,
			TRN_LMN = 2473,
			TRN_LMX = 2478,
			TRN_LXNU = 2483,
			TRN_SITR = 2488,
			TRN_SLMBD = 2493,
			TRN_SMTHD = 2498,
			TRN_NRFN = 2503,
			TRN_RFPS = 2508,
			TRN_RFTYP = 2513,
			TRN_RFLVL = 2518,
			TRN_RFTON = 2523,
			TRN_RFTOFF = 2528,
			TRN_MGRD = 2533,
			TRN_GMMF = 2538,
			TRN_GMM = 2543,
			OPS_EPT = 2548,
			OPS_EPT_EXP = 2551,
			OPS_EXP_NME = 2557,
			OPS_EXP_DSC = 2562,
			OPS_EXP_CMD = 2567,
			OPS_EXP_CMP = 2572,
			/// <summary>
			/// Short gaps occur too. MTP_M = 2577 to MTP_NME = 2581 is 4, and MTP_MAT = 2586 to
			/// MAT_NME = 2593 is 7, so no single step size holds across the enum.
			/// </summary>
			MTP_M = 2577,
			MTP_NME = 2581,
			MTP_MAT = 2586,
			MAT_NME = 2593,
			MAT_DSC = 2598,
			MAT_RHO = 2603,
			MAT_K = 2608,
			MAT_CP = 2613,
			JUN_M = 2618,
			JUN_P = 2641,
			JUN_NME = 2646,
			JUN_DSC = 2651,
			JUN_FTO = 2656,
			JUN_FFM = 2661,
			JUN_TME = 2666,
			JUN_MSF = 2671,
			JUN_VLF = 2676,
			JUN_MLF = 2681,
			JUN_VG = 2686,
			JUN_VGS = 2691,
			JUN_FG = 2696,
			JUN_TG = 2701,
			JUN_VO = 2706,
			JUN_VOS = 2711,
			JUN_FO = 2716,
			JUN_TO = 2721,
			JUN_VW = 2726,
			JUN_VWS = 2731,
			JUN_FW = 2736,
			JUN_TW = 2741,
			UNT_M = 2746,
			UNT_NME = 2755,
			UNT_TYP = 2760,
			UNT_DSC = 2765,
			UNT_FLE = 2770,
			UNT_PRM = 2775,
			UNT_FFM = 2780,
			UNT_FTO = 2785,
			ACM_M = 2790,
			ACM_NME = 2803,
			ACM_DSC = 2808,
			ACM_GPN = 2813,
			ACM_SPN = 2818,
			ACM_NUM = 2823,
			ACM_MW1 = 2828,
			ACM_MW2 = 2833,
			ACM_ALP = 2838,
			ACM_NTA = 2843,
			ACM_STR = 2848,
			ACM_END = 2853,
			WXD_M = 2858,
			WXD_NME = 2870,
			WXD_DSC = 2875,
			WXD_CPT = 2880,
			WXD_FMF = 2885,
			WXD_FMT = 2890,
			WXD_TNC = 2895,
			WXD_TNS = 2900,
			WXD_SHR = 2905,
			WXD_T = 2910,
			WXD_SHD = 2915,
			SMY_M = 2920,
			SMY_NME = 2925,
			SMY_DSC = 2930,
			SMY_ITM = 2935,
			SMY_ITM_NME = 2940,
			SMY_ITM_DSC = 2945,
			SMY_ITM_VAL = 2950,
			ATM_M = 2955,
			ATM_NME = 2970,
			ATM_DSC = 2975,
			ATM_TYP = 2980,
			ATM_LEN = 2985,
			ATM_DIA = 2990,
			ATM_SWD = 2995,
			ATM_DP = 3000,
			ATM_MF = 3005,
			ATM_LOC = 3010,
			ATM_ORN = 3015,
			ATM_DD = 3020,
			ATM_SD = 3025,
			ATM_MOD = 3030,
			INH_M = 3035,
			INH_NME = 3043,
			INH_DSC = 3048,
			INH_TYP = 3053,
			INH_RHO = 3058,
			INH_VIS = 3063,
			INH_SFT = 3068,
			BRN_M = 3073,
			BRN_NME = 3081,
			BRN_DSC = 3086,
			BRN_RHO = 3091,
			BRN_VIS = 3096,
			BRN_SFT = 3101,
			BRN_CNC = 3106,
			/// <summary>
			/// SPR_ continues at SPR_CAT = 3487 and SPR_IMT = 3492, after the BND_ run and the
			/// first OPS_SPR_D run.
			/// </summary>
			SPR_D = 3111,
			SPR_ND = 3116,
			SPR_IMP = 3121,
			SPR_IMA = 3126,
			SPR_MND = 3131,
			SPR_SD = 3136,
			SPR_VEL = 3141,
			SPR_CAN = 3146,
			CON_ENT_UCR = 3151,
			CON_ENT_TCR = 3156,
			CON_ENT_INE = 3161,
			CON_ENT_TOL = 3166,
			CON_ENT_FOP = 3171,
			CON_ENT_NTC = 3176,
			CON_ENT_NFC = 3181,
			CON_ENT_OWS = 3186,
			CON_ENT_GWS = 3191,
			/// <summary>
			/// OPS_SPR_ runs from 3196 to 3337 here and resumes at OPS_SPR_DVE = 3457 through
			/// OPS_SPR_DHC = 3482.
			/// </summary>
			OPS_SPR_M = 3196,
			OPS_SPR_NME = 3227,
			OPS_SPR_DSC = 3232,
			OPS_SPR_SCN = 3237,
			OPS_SPR_HCN = 3242,
			OPS_SPR_SDC = 3247,
			OPS_SPR_HDC = 3252,
			OPS_SPR_EVP = 3257,
			OPS_SPR_HTS = 3262,
			OPS_SPR_LEN = 3267,
			OPS_SPR_BRK = 3272,
			OPS_SPR_NDP = 3277,
			OPS_SPR_COM = 3282,
			OPS_SPR_MAS = 3287,
			OPS_SPR_TEM = 3292,
			OPS_SPR_RHO = 3297,
			OPS_SPR_VIS = 3302,
			OPS_SPR_SFT = 3307,
			OPS_SPR_CCN = 3312,
			OPS_SPR_MDS = 3317,
			OPS_SPR_HRM = 3322,
			OPS_SPR_CRM = 3327,
			OPS_SPR_SEV = 3332,
			OPS_SPR_SRD = 3337,
			SCP_M = 3342,
			SCP_M_NME = 3348,
			SCP_M_DSC = 3353,
			SCP_M_SEL = 3358,
			SCP_SCA = 3363,
			SCP_SCA_NME = 3374,
			SCP_SCA_SNM = 3379,
			SCP_SCA_FRA = 3384,
			SCP_SCA_HRT = 3389,
			SCP_SCA_COA = 3394,
			SCP_SCA_COX = 3399,
			SCP_SCA_COY = 3404,
			SCP_SCA_COZ = 3409,
			SCP_SCA_SAT = 3414,
			BND_M = 3419,
			BND_NME = 3427,
			BND_DSC = 3432,
			BND_FFM = 3437,
			BND_FTO = 3442,
			BND_BR = 3447,
			BND_TYP = 3452,
			OPS_SPR_DVE = 3457,
			OPS_SPR_DSD = 3462,
			OPS_SPR_DCA = 3467,
			OPS_SPR_DMS = 3472,
			OPS_SPR_DMF = 3477,
			OPS_SPR_DHC = 3482,
			SPR_CAT = 3487,
			SPR_IMT = 3492,
			CON_ENT_H2S = 3497,
			CON_ENT_SLV = 3502,
			CON_ENT_CO2 = 3507,
			CON_ENT_CPL = 3512,
			CON_ENT_ELE = 3517,
			CON_ENT_IHS = 3522,
			CON_ENT_FHS = 3527,
			CON_ENT_RHS = 3532,
			CON_ENT_ICO = 3537,
			CON_ENT_FCO = 3542,
			CON_ENT_RCO = 3547,
			CON_ENT_ISO = 3552,
			CON_ENT_FSO = 3557,
			CON_ENT_RSO = 3562,
			CON_ENT_RSC = 3567,
			SYS_M = 3572,
			SYS_NME = 3578,
			SYS_DSC = 3583,
			SYS_CMP = 3588,
			SYS_CMP_M = 3591,
			SYS_CMP_NME = 3597,
			SYS_CMP_LOC = 3602,
			SYS_CMP_FFM = 3607,
			SYS_CMP_FTO = 3612,
			SYS_LNK = 3617,
			VLV_M = 3622,
			VLV_NME = 3637,
			VLV_DSC = 3642,
			VLV_FFM = 3647,
			VLV_FTO = 3652,
			VLV_CV = 3657,
			VLV_TME = 3662,
			VLV_DRP = 3667,
			VLV_MAS = 3672,
			VLV_FLA = 3677,
			VLV_FRAC = 3682,
			VLV_STEM = 3687,
			VLV_TYP = 3692,
			PMP_M = 3697,
			PMP_NME = 3705,
			PMP_DSC = 3710,
			PMP_FFM = 3715,
			PMP_FTO = 3720,
			PMP_RIS = 3725,
			PMP_MAS = 3730,
			JCN_M = 3735,
			JCN_NME = 3739,
			JCN_DSC = 3744,
			SGV_M = 3749,
			SGV_NME = 3759,
			SGV_DSC = 3764,
			SGV_TYP = 3769,
			SGV_CMP = 3774,
			SGV_LOC1 = 3779,
			SGV_LOC2 = 3784,
			SGV_FORM = 3789,
			SGV_VAL = 3794,
			SCR_M = 3799,
			SCR_NME = 3810,
			SCR_DSC = 3815,
			SCR_STA = 3820,
			SCR_END = 3825,
			SCR_STP = 3830,
			SCR_WAX = 3835,
			SCR_WAX_CLD = 3840,
			SCR_WAX_MIN = 3845,
			SCR_WAX_TIM = 3850,
			SCR_HYD = 3855,
			SCR_HYD_BRI = 3860,
			SCR_HYD_MIN = 3865,
			SCR_HYD_MAX = 3870,
			SCR_COR = 3875,
			SCR_COR_BRI = 3879,
			SCR_COR_MAX = 3884,
			SCR_SLG = 3889,
			SCR_SLG_CAT = 3893,
			SCR_SLG_SUR = 3898,
			WEL_M = 3903,
			WEL_NME = 3920,
			WEL_DSC = 3925,
			WEL_LOC = 3930,
			WEL_FFM = 3935,
			WEL_FTO = 3940,
			WEL_XO = 3945,
			WEL_YO = 3950,
			WEL_L = 3955,
			WEL_D = 3960,
			WEL_FA = 3965,
			WEL_V = 3970,
			WEL_GRD = 3975,
			WEL_RFN = 3980,
			WEL_ENV = 3985,
			WEL_ENV_T = 3990,
			WEL_ENV_EU = 3995,
			WEL_ENV_HT = 4000,
			WEL_INS = 4005,
			WEL_INS_TO = 4013,
			WEL_INS_RHO = 4018,
			WEL_INS_CP = 4023,
			WEL_INS_THK = 4028,
			WEL_INS_MAT = 4033,
			WEL_INS_K = 4038,
			PIGS_M = 4043,
			PIG_NME = 4054,
			PIG_DSC = 4059,
			PIG_MOD = 4064,
			PIG_COMP = 4069,
			PIG_CELL = 4074,
			PIG_TIME = 4079,
			PIG_LKG = 4084,
			PIG_VEL = 4089,
			PIG_LFQ = 4094,
			SEP_M = 4099,
			SEP_NME = 4107,
			SEP_DSC = 4112,
			/// <summary>
			/// SEP_PRY = 4117 jumps 36 to SEP_PRY_O = 4153. Further SEP_PRY_ members sit at 4578 to
			/// 4678 and 4870 to 4885.
			/// </summary>
			SEP_PRY = 4117,
			SEP_PRY_O = 4153,
			SEP_PRY_D = 4158,
			SEP_PRY_FDW = 4163,
			SEP_PRY_ID = 4168,
			SEP_PRY_CDO = 4173,
			SEP_PRY_CDW = 4178,
			SEP_PRY_VH = 4183,
			SEP_PRY_ENT = 4188,
			SEP_SCY = 4193,
			SEP_SCY_V_SPC = 4207,
			SEP_SCY_V_ANG = 4212,
			SEP_SCY_V_NUM = 4217,
			SEP_SCY_V_AMP = 4222,
			SEP_SCY_V_LEN = 4227,
			SEP_SCY_V_GAR = 4232,
			SEP_SCY_M_THK = 4237,
			SEP_SCY_M_WD = 4242,
			SEP_SCY_M_VDG = 4247,
			SEP_SCY_M_SPA = 4252,
			SEP_SCY_M_LMB = 4257,
			SEP_FLD = 4262,
			SEP_FLD_P = 4270,
			SEP_FLD_T = 4275,
			SEP_FLD_G = 4280,
			SEP_FLD_G_FRT = 4289,
			SEP_FLD_G_MFR = 4294,
			SEP_FLD_G_VFR = 4299,
			SEP_FLD_G_ZF = 4304,
			SEP_FLD_G_MW = 4309,
			SEP_FLD_G_VIS = 4314,
			SEP_FLD_O = 4319,
			SEP_FLD_O_FRT = 4328,
			SEP_FLD_O_MFR = 4333,
			SEP_FLD_O_VFR = 4338,
			SEP_FLD_O_ST = 4343,
			SEP_FLD_O_DEN = 4348,
			SEP_FLD_O_VIS = 4353,
			SEP_FLD_W = 4358,
			SEP_FLD_W_FRT = 4367,
			SEP_FLD_W_MFR = 4372,
			SEP_FLD_W_VFR = 4377,
			SEP_FLD_W_ST = 4382,
			SEP_FLD_W_DEN = 4387,
			SEP_FLD_W_VIS = 4392,
			/// <summary>
			/// SEP_OUT_ nests up to four name levels, as in SEP_OUT_O_SY_EF_LM. Each parent sits
			/// below all its children: SEP_OUT_O_SY = 4425 comes before its first child at 4439.
			/// </summary>
			SEP_OUT = 4397,
			SEP_OUT_O = 4401,
			SEP_OUT_O_PY = 4405,
			SEP_OUT_O_PY_B = 4410,
			SEP_OUT_O_PY_PDO = 4415,
			SEP_OUT_O_PY_CO = 4420,
			SEP_OUT_O_SY = 4425,
			SEP_OUT_O_SY_EF_LM = 4439,
			SEP_OUT_O_SY_CO_LM = 4444,
			SEP_OUT_O_SY_EF_COS = 4449,
			SEP_OUT_O_SY_CO_COS = 4454,
			SEP_OUT_O_SY_EF_B = 4459,
			SEP_OUT_O_SY_CO_B = 4464,
			SEP_OUT_O_SY_EF_G = 4469,
			SEP_OUT_O_SY_CO_G = 4474,
			SEP_OUT_O_SY_TCO_LM = 4479,
			SEP_OUT_O_SY_TCO_COS = 4484,
			SEP_OUT_O_SY_TCO_B = 4489,
			SEP_OUT_O_SY_TCO_G = 4494,
			SEP_OUT_W = 4499,
			SEP_OUT_W_PY = 4503,
			SEP_OUT_W_PY_B = 4508,
			SEP_OUT_W_PY_PDW = 4513,
			SEP_OUT_W_PY_CO = 4518,
			SEP_OUT_W_SY = 4523,
			SEP_OUT_W_SY_EF_LM = 4533,
			SEP_OUT_W_SY_CO_LM = 4538,
			SEP_OUT_W_SY_EF_COS = 4543,
			SEP_OUT_W_SY_CO_COS = 4548,
			SEP_OUT_W_SY_EF_B = 4553,
			SEP_OUT_W_SY_CO_B = 4558,
			SEP_OUT_W_SY_EF_G = 4563,
			SEP_OUT_W_SY_CO_G = 4568,
			SEP_UNT = 4573,
			SEP_PRY_TVF = 4578,
			SEP_PRY_VEL = 4583,
			SEP_PRY_DEN = 4588,
			SEP_PRY_MOM = 4593,
			SEP_PRY_SUP = 4598,
			SEP_PRY_VCS_O = 4603,
			SEP_PRY_VCS_W = 4608,
			SEP_PRY_VD_O = 4613,
			SEP_PRY_VD_W = 4618,
			SEP_PRY_HCS = 4623,
			SEP_PRY_HCSG = 4628,
			SEP_PRY_HL_O = 4633,
			SEP_PRY_HL_W = 4638,
			SEP_PRY_LOD_O = 4643,
			SEP_PRY_LOD_W = 4648,
			SEP_PRY_GLD_O = 4653,
			SEP_PRY_GLD_W = 4658,
			SEP_PRY_TLF = 4663,
			SEP_PRY_OCO = 4668,
			SEP_PRY_PCO = 4673,
			SEP_PRY_ENTR = 4678,
			SEP_TOL_M = 4683,
			SEP_TOL_NME = 4697,
			SEP_TOL_DSC = 4702,
			SEP_TOL_SLV = 4707,
			SEP_TOL_KSS = 4712,
			SEP_TOL_KSU = 4717,
			SEP_TOL_KSV = 4722,
			SEP_TOL_KCS = 4727,
			SEP_TOL_ESS = 4732,
			SEP_TOL_ESU = 4737,
			SEP_TOL_EHV = 4742,
			SEP_TOL_ELV = 4747,
			SEP_TOL_EST = 4752,
			OPS_MGS = 4757,
			MGS_NME = 4765,
			MGS_DSC = 4770,
			MGS_KT = 4775,
			MGS_KT_SVD = 4785,
			MGS_KT_SVA = 4790,
			MGS_KT_SVO = 4795,
			MGS_KT_SVE = 4800,
			MGS_KT_SZD = 4805,
			MGS_KT_SZA = 4810,
			MGS_KT_SZO = 4815,
			MGS_KT_SZE = 4820,
			MGS_PET = 4825,
			MGS_PET_CCP = 4830,
			MGS_PET_SSF = 4835,
			MGS_PET_BSF = 4840,
			MGS_CKV = 4845,
			MGS_CKV_LOC = 4850,
			MGS_CKV_DIA = 4855,
			MGS_CKV_TVD = 4860,
			MGS_WCM = 4865,
			SEP_PRY_SHS = 4870,
			SEP_PRY_12J = 4875,
			SEP_PRY_SCM = 4880,
			SEP_PRY_SMH = 4885,
			CON_ENT_KSV = 4890,
			CON_ENT_KSZ = 4895,
			CON_ENT_KPR = 4900,
			CON_ENT_MTM = 4905,
			CON_ENT_CPR = 4910,
			CON_ENT_SCR = 4915,
			CON_ENT_SFC = 4920,
			CON_ENT_SPC = 4925,
			CON_ENT_BWC = 4930,
			CON_ENT_MBC = 4935,
			CON_ENT_MCO = 4940,
			CON_ENT_SPP = 4945,
			CON_ENT_TPP = 4950,
			CON_ENT_MFR = 4955,
			CON_ENT_GRT = 4960,
			TRN_NPHS = 4965,
			TRN_VCMD = 4970,
			TRN_INPT = 4975,
			TRN_GOIC = 4980,
			TRN_OWIC = 4985,
			TRN_IFFR = 4990,
			TRN_SLFM = 4995,
			TRN_SSWR = 5000,
			TRN_SRM = 5005,
			TRN_SR = 5010,
			SLUG_M = 5015,
			SLUG_NME = 5042,
			SLUG_TYP = 5047,
			SLUG_DSC = 5052,
			SLUG_DIA = 5057,
			SLUG_LEN = 5062,
			SLUG_GMXF = 5067,
			SLUG_OMXF = 5072,
			SLUG_GMNF = 5077,
			SLUG_OMNF = 5082,
			SLUG_RLL = 5087,
			SLUG_RGP = 5092,
			SLUG_LPG = 5097,
			SLUG_LIT = 5102,
			SLUG_LDT = 5107,
			SLUG_PPG = 5112,
			SLUG_PIT = 5117,
			SLUG_PDT = 5122,
			SLUG_ILL = 5127,
			SLUG_IGP = 5132,
			SLUG_GVP = 5137,
			SLUG_GVC = 5142,
			SLUG_LVP = 5147,
			SLUG_LVC = 5152,
			SLUG_MDE = 5157,
			/// <summary>
			/// The P_ series restarts at 1 and rises to P_SLUG_MDE = 35083, so its values overlap
			/// the unprefixed ones. P_DUM_NAM and DUM_NAM are both 1, and P_PPL_NME = 11 equals
			/// DUM_REL. C# allows such duplicate values, but casting an int to Dsc or calling
			/// ToString on it may show either name, while the native call only ever sees the
			/// integer.
			/// </summary>
			P_DUM_NAM = 1,
			P_DUM_STR = 3,
			P_DUM_REL = 5,
			P_DUM_INT = 7,
			P_PPL_M = 9,
			P_PPL_NME = 11,
			P_PPL_DSC = 13,
			P_PPL_FFR = 15,
			P_PPL_FTO = 17,
			P_FLD_M = 19,
			P_FLD_NME = 49,
			P_FLD_FTO = 51,
			P_FLD_DSC = 53,
			P_FLD_MOF = 55,
			/// <summary>
			/// Gaps in the P_ series are uneven. P_FLD_CMP = 57 to P_FLD_CMP_N = 457 is 400, while
			/// P_FLD_CMP_WAT = 1257 to P_FLD_CMP_G = 1259 is 2, so a neighbour's value cannot be
			/// inferred from a fixed step.
			/// </summary>
			P_FLD_CMP = 57,
			P_FLD_CMP_N = 457,
			P_FLD_CMP_F = 857,
			P_FLD_CMP_WAT = 1257,
			P_FLD_CMP_G = 1259,
			P_FLD_CMP_MW = 1659,
			P_FLD_CMP_BP = 2059,
			P_FLD_CMP_PC = 2459,
			P_FLD_CMP_TC = 2859,
			P_FLD_CMP_W = 3259,
			P_FLD_CMP_OMA = 3659,
			P_FLD_CMP_OMB = 4059,
			P_FLD_CMP_SPL = 4459,
			/// <summary>
			/// The P_PRE_ run steps by exactly 10, from P_PRE_M = 4859 to P_PRE_ENT_SLD_SHC = 5679.
			/// </summary>
			P_PRE_M = 4859,
			P_PRE_NME = 4869,
			P_PRE_SCE = 4879,
			P_PRE_DSC = 4889,
			P_PRE_LNME = 4899,
			P_PRE_FNME = 4909,
			P_PRE_TOPT = 4919,
			P_PRE_P = 4929,
			P_PRE_T = 4939,
			P_PRE_TO = 4949,
			P_PRE_GMLF = 4959,
			P_PRE_GMSF = 4969,
			P_PRE_GVLF = 4979,
			P_PRE_GRHO = 4989,
			P_PRE_GVIS = 4999,
			P_PRE_GH = 5009,
			P_PRE_GS = 5019,
			P_PRE_GU = 5029,
			P_PRE_GDHDT = 5039,
			P_PRE_GDUDT = 5049,
			P_PRE_GDSDT = 5059,
			P_PRE_GDHDP = 5069,
			P_PRE_GDUDP = 5079,
			P_PRE_GDSDP = 5089,
			P_PRE_GMW = 5099,
			P_PRE_OMLF = 5109,
			P_PRE_OMSF = 5119,
			P_PRE_OVLF = 5129,
			P_PRE_ORHO = 5139,
			P_PRE_OVIS = 5149,
			P_PRE_OH = 5159,
			P_PRE_OS = 5169,
			P_PRE_OU = 5179,
			P_PRE_ODHDT = 5189,
			P_PRE_ODUDT = 5199,
			P_PRE_ODSDT = 5209,
			P_PRE_ODHDP = 5219,
			P_PRE_ODUDP = 5229,
			P_PRE_ODSDP = 5239,
			P_PRE_OMW = 5249,
			P_PRE_WMLF = 5259,
			P_PRE_WMSF = 5269,
			P_PRE_WVLF = 5279,
			P_PRE_WRHO = 5289,
			P_PRE_WVIS = 5299,
			P_PRE_WH = 5309,
			P_PRE_WS = 5319,
			P_PRE_WU = 5329,
			P_PRE_WDHDT = 5339,
			P_PRE_WDUDT = 5349,
			P_PRE_WDSDT = 5359,
			P_PRE_WDHDP = 5369,
			P_PRE_WDUDP = 5379,
			P_PRE_WDSDP = 5389,
			P_PRE_WMW = 5399,
			P_PRE_GOIT = 5409,
			P_PRE_OWIT = 5419,
			P_PRE_GWIT = 5429,
			P_PRE_GDRDT = 5439,
			P_PRE_GDRDP = 5449,
			P_PRE_WDRDT = 5459,
			P_PRE_WDRDP = 5469,
			P_PRE_ODRDT = 5479,
			P_PRE_ODRDP = 5489,
			P_PRE_WXMLF = 5499,
			P_PRE_WXMSF = 5509,
			P_PRE_DWMDT = 5519,
			P_PRE_WXMW = 5529,
			P_PRE_HYMLF = 5539,
			P_PRE_HYMW = 5549,
			P_PRE_MRHO = 5559,
			P_PRE_GPD = 5569,
			P_PRE_OPD = 5579,
			P_PRE_WPD = 5589,
			P_PRE_WFT = 5599,
			P_PRE_HFT = 5609,
			P_PRE_PHS_P = 5619,
			P_PRE_PHS_T = 5629,
			P_PRE_PHS_TYP = 5639,
			P_PRE_ENT_SLD_RHO = 5649,
			P_PRE_ENT_SLD_DIA = 5659,
			P_PRE_ENT_SLD_SPH = 5669,
			P_PRE_ENT_SLD_SHC = 5679,
			/// <summary>
			/// From P_INF_M = 5689 through P_OUT_LOC = 7279, each step is 30. The same step returns
			/// for the P_JUN_ run, from 18749 to 19379.
			/// </summary>
			P_INF_M = 5689,
			P_INF_P = 5719,
			P_INF_NME = 5749,
			P_INF_TYP = 5779,
			P_INF_DSC = 5809,
			P_INF_FTO = 5839,
			P_INF_FFM = 5869,
			P_INF_PRI = 5899,
			P_INF_SIP = 5929,
			P_INF_TME = 5959,
			P_INF_MSF = 5989,
			P_INF_GMF = 6019,
			P_INF_OMF = 6049,
			P_INF_WMF = 6079,
			P_INF_VLF = 6109,
			P_INF_MLF = 6139,
			P_INF_VG = 6169,
			P_INF_VGS = 6199,
			P_INF_FG = 6229,
			P_INF_TG = 6259,
			P_INF_VO = 6289,
			P_INF_VOS = 6319,
			P_INF_FO = 6349,
			P_INF_TO = 6379,
			P_INF_VW = 6409,
			P_INF_VWS = 6439,
			P_INF_FW = 6469,
			P_INF_TW = 6499,
			P_INF_LOC = 6529,
			P_INF_SLD_CON = 6559,
			P_OUT_M = 6589,
			P_OUT_P = 6619,
			P_OUT_NME = 6649,
			P_OUT_TYP = 6679,
			P_OUT_DSC = 6709,
			P_OUT_FFM = 6739,
			P_OUT_FTO = 6769,
			P_OUT_TME = 6799,
			P_OUT_MSF = 6829,
			P_OUT_VLF = 6859,
			P_OUT_MLF = 6889,
			P_OUT_VG = 6919,
			P_OUT_VGS = 6949,
			P_OUT_FG = 6979,
			P_OUT_TG = 7009,
			P_OUT_VO = 7039,
			P_OUT_VOS = 7069,
			P_OUT_FO = 7099,
			P_OUT_TO = 7129,
			P_OUT_VW = 7159,
			P_OUT_VWS = 7189,
			P_OUT_FW = 7219,
			P_OUT_TW = 7249,
			P_OUT_LOC = 7279,
			P_PIP_M = 7309,
			P_PIP_NME = 7389,
			P_PIP_DSC = 7469,
			P_PIP_LOC = 7549,
			P_PIP_FFM = 7629,
			P_PIP_FTO = 7709,
			P_PIP_L = 7789,
			P_PIP_D = 7869,
			P_PIP_FA = 7949,
			P_PIP_V = 8029,
			P_PIP_GRD = 8109,
			P_PIP_RFN = 8189,
			P_PIP_ENV = 8269,
			P_PIP_ENV_T = 8289,
			P_PIP_ENV_EU = 8309,
			P_PIP_INS = 8329,
			P_PIP_INS_TO = 8349,
			P_PIP_INS_RHO = 8369,
			P_PIP_INS_CP = 8389,
			P_PIP_INS_THK = 8409,
			P_PIP_INS_MAT = 8429,
			P_PIP_INS_K = 8449,
			P_PIP_XO = 8469,
			P_PIP_YO = 8549,
			P_PIP_MXH = 8629,
			P_PIP_MXV = 8709,
			P_PIP_RAT = 8789,
			P_PIP_ENV_HT = 8869,
			P_PIP_FF = 8889,
			/// <summary>
			/// Most P_PIP_ and P_CON_ neighbours differ by 80, as with P_CON_M = 8969 to P_CON_ENT
			/// = 9049. The P_PIP_ENV and P_PIP_INS members step by 20 instead.
			/// </summary>
			P_CON_M = 8969,
			P_CON_ENT = 9049,
			P_CON_ENT_NME = 9129,
			P_CON_ENT_SCE = 9209,
			P_CON_ENT_DSC = 9289,
			P_CON_ENT_TIM = 9369,
			P_CON_ENT_TO = 9449,
			P_CON_ENT_P = 9529,
			P_CON_ENT_MSF = 9609,
			P_CON_ENT_VLF = 9689,
			P_CON_ENT_MLF = 9769,
			P_CON_ENT_VG = 9849,
			P_CON_ENT_VGS = 9929,
			P_CON_ENT_FG = 10009,
			P_CON_ENT_GT = 10089,
			P_CON_ENT_VO = 10169,
			P_CON_ENT_VOS = 10249,
			P_CON_ENT_FO = 10329,
			P_CON_ENT_OT = 10409,
			P_CON_ENT_VW = 10489,
			P_CON_ENT_VWS = 10569,
			P_CON_ENT_FW = 10649,
			P_CON_ENT_WT = 10729,
			P_CON_ENT_WLT = 10809,
			P_CON_ENT_DTWDT = 10889,
			P_CON_ENT_RDL = 10969,
			P_CON_ENT_HFL = 11049,
			P_CON_ENT_K = 11129,
			P_CON_ENT_THD = 11209,
			P_CON_ENT_NPL = 11289,
			P_CON_ENT_WXV = 11369,
			P_CON_ENT_TWV = 11449,
			P_CON_ENT_WXT = 11529,
			P_CON_ENT_PRD = 11609,
			P_CON_ENT_AXN = 11689,
			P_CON_ENT_INT = 11769,
			P_CON_ENT_REL = 11849,
			P_CON_ENT_TST = 11929,
			P_CON_ENT_PLC = 12009,
			P_CON_ENT_PEL = 12089,
			P_CON_ENT_PLN = 12169,
			P_CON_ENT_ORO = 12249,
			P_CON_ENT_GRO = 12329,
			P_CON_ENT_WRO = 12409,
			P_CON_ENT_OMF = 12489,
			P_CON_ENT_GMF = 12569,
			P_CON_ENT_WMF = 12649,
			P_CON_ENT_TOIO = 12729,
			P_CON_ENT_TGIO = 12809,
			P_CON_ENT_TWIO = 12889,
			P_CON_ENT_TOM = 12969,
			P_CON_ENT_TGM = 13049,
			P_CON_ENT_TWM = 13129,
			P_CON_ENT_VA = 13209,
			P_CON_ENT_CDR = 13289,
			P_CON_ENT_LDF = 13369,
			P_CON_ENT_FTK = 13449,
			P_CON_ENT_MWR = 13529,
			P_CON_ENT_MWL = 13609,
			P_CON_ENT_MRHO = 13689,
			P_CON_ENT_MMF = 13769,
			P_CON_ENT_VM = 13849,
			P_CON_ENT_VMS = 13929,
			P_CON_ENT_FM = 14009,
			P_CON_ENT_MT = 14089,
			P_CON_ENT_HTD = 14169,
			P_CON_ENT_MEC = 14249,
			P_CON_ENT_FLP = 14329,
			P_CON_ENT_PIGNM = 14409,
			P_CON_ENT_CPIGC = 14489,
			P_CON_ENT_EPIGC = 14569,
			P_CON_ENT_OPIGC = 14649,
			P_CON_ENT_PIGCO = 14729,
			P_CON_ENT_SFRCE = 14809,
			P_CON_ENT_PICFL = 14889,
			P_CON_ENT_LTPIG = 14969,
			P_CON_ENT_PIGET = 15049,
			P_CON_ENT_PIGLT = 15129,
			P_CON_ENT_PIGPS = 15209,
			P_CON_ENT_LCHDP = 15289,
			P_CON_ENT_CPIGV = 15369,
			P_CON_ENT_OPIGV = 15449,
			P_CON_ENT_SGTVO = 15529,
			P_CON_ENT_SGFPS = 15609,
			P_CON_ENT_COHDP = 15689,
			P_CON_ENT_COLVL = 15769,
			P_CON_ENT_CTHDP = 15849,
			P_CON_ENT_CTLVL = 15929,
			P_CON_ENT_PDOM = 16009,
			P_CON_ENT_SCT = 16089,
			P_CON_ENT_SCH = 16169,
			P_CON_ENT_SCV = 16249,
			P_CON_ENT_SCLM = 16329,
			P_CON_ENT_SCGM = 16409,
			P_CON_ENT_SCLF = 16489,
			P_CON_ENT_SCGF = 16569,
			P_CON_ENT_SCGP = 16649,
			P_CON_ENT_NC = 16729,
			P_CON_ENT_SMF = 16809,
			P_CON_ENT_SC = 16889,
			P_CON_ENT_VS = 16969,
			P_CON_ENT_IOTS = 17049,
			P_CON_ENT_MTS = 17129,
			P_CON_ENT_FMTS = 17209,
			P_CON_ENT_BMTS = 17289,
			P_CON_ENT_SF = 17369,
			P_OPS_M = 17449,
			P_OPS_NME = 17451,
			P_OPS_DSC = 17453,
			P_OPS_CNF = 17455,
			P_OPS_SLV = 17457,
			P_OPS_CNV = 17459,
			P_OPS_PLC = 17461,
			P_OPS_PCF = 17463,
			P_OPS_PCV = 17465,
			P_OPS_PFM = 17467,
			P_OPS_PRT = 17469,
			P_OPS_THM = 17471,
			P_OPS_ERO = 17473,
			P_OPS_ERO_NME = 17475,
			P_OPS_ERO_DSC = 17477,
			P_OPS_ERO_PD = 17479,
			P_OPS_ERO_PRHO = 17481,
			P_OPS_ERO_ERATE = 17483,
			/// <summary>
			/// P_OPS_ERO_ERATE = 17483 breaks the steps of 2 with a step of 80 to P_OPS_ERO_PER =
			/// 17563. Steps of 80 continue to P_OPS_COR = 17963, where steps of 2 resume.
			/// </summary>
			P_OPS_ERO_PER = 17563,
			P_OPS_ERO_ETN = 17643,
			P_OPS_ERO_EYR = 17723,
			P_OPS_ERO_DAM = 17803,
			P_OPS_ERO_YEAR = 17883,
			P_OPS_COR = 17963,
			P_OPS_COR_SPR = 17965,
			P_OPS_COR_COR = 17967,
			P_OPS_COR_SCL = 17969,
			P_OPS_COR_MST = 17971,
			P_OPS_COR_WWT = 17973,
			P_OPS_EOS = 17975,
			P_OPS_PVT = 17977,
			P_OPS_VLT = 17979,
			P_OPS_WXM = 17981,
			P_OPS_WAT = 17983,
			P_OPS_BPS = 17985,
			P_OPS_BPV = 17987,
			P_OPS_HYM = 17989,
			P_OPS_NET = 17991,
			P_OPS_PTF = 17993,
			P_OPS_PHC = 17995,
			P_OPS_CHK = 17997,
			P_OPS_CSE = 17999,
			P_OPS_CSE_NME = 18001,
			P_OPS_CSE_DSC = 18003,
			P_OPS_CSE_BCF = 18005,
			P_OPS_CSE_VAR = 18007,
			P_OPS_CSE_VAR_NME = 18027,
			P_OPS_CSE_VAR_DSC = 18047,
			P_OPS_CSE_VAR_VAL = 18067,
			P_OPS_CSE_EVL = 18087,
			P_OPS_CSE_EVL_CRT = 18089,
			P_OPS_CSE_EVL_CRT_NME = 18109,
			P_OPS_CSE_EVL_CRT_DSC = 18129,
			P_OPS_CSE_EVL_CRT_CND = 18149,
			P_OPS_TRN = 18169,
			P_TRN_NME = 18171,
			P_TRN_DSC = 18173,
			P_TRN_STM = 18175,
			P_TRN_RST = 18177,
			P_TRN_ETM = 18179,
			P_TRN_EST = 18181,
			P_TRN_ITS = 18183,
			P_TRN_DMI = 18185,
			P_TRN_GRI = 18187,
			P_TRN_GRS = 18189,
			P_TRN_DMT = 18191,
			P_TRN_TSL = 18193,
			P_TRN_DIS = 18195,
			P_TRN_RSF = 18197,
			P_TRN_WXT = 18199,
			P_TRN_THM = 18201,
			P_TRN_RDN = 18203,
			P_TRN_AXN = 18205,
			P_TRN_INC = 18207,
			P_TRN_DEC = 18209,
			P_TRN_NPL = 18211,
			P_TRN_STDY = 18213,
			P_TRN_TMIN = 18215,
			P_TRN_TMAX = 18217,
			P_TRN_REF = 18219,
			P_TRN_REI = 18221,
			P_TRN_OUT = 18223,
			P_TRN_MAXITS = 18225,
			P_TRN_MAXITS_S = 18227,
			P_TRN_CON = 18229,
			P_TRN_CON_S = 18231,
			P_TRN_MXA = 18233,
			P_TRN_MXV = 18235,
			P_TRN_NSC = 18237,
			P_TRN_DSP = 18239,
			P_TRN_PVT = 18241,
			P_TRN_IENG = 18243,
			P_TRN_NADT = 18245,
			P_TRN_ARFC = 18247,
			P_TRN_FIFG = 18249,
			P_TRN_RXPH = 18251,
			P_TRN_SLV = 18253,
			P_TRN_TYP = 18255,
			P_TRN_NGRD = 18257,
			P_TRN_SBDV = 18259,
			P_TRN_GRDDF = 18261,
			P_TRN_LBND = 18263,
			P_TRN_RBND = 18265,
			P_TRN_IMTHD = 18267,
			P_TRN_LFXD = 18269,
			P_TRN_LFC = 18271,
			P_TRN_LMN = 18273,
			P_TRN_LMX = 18275,
			P_TRN_LXNU = 18277,
			P_TRN_SITR = 18279,
			P_TRN_SLMBD = 18281,
			P_TRN_SMTHD = 18283,
			P_TRN_NRFN = 18285,
			P_TRN_RFPS = 18287,
			P_TRN_RFTYP = 18289,
			P_TRN_RFLVL = 18291,
			P_TRN_RFTON = 18293,
			P_TRN_RFTOFF = 18295,
			P_TRN_MGRD = 18297,
			P_TRN_GMMF = 18299,
			P_TRN_GMM = 18301,
			P_OPS_EPT = 18303,
			P_OPS_EPT_EXP = 18305,
			P_OPS_EXP_NME = 18345,
			P_OPS_EXP_DSC = 18385,
			P_OPS_EXP_CMD = 18425,
			P_OPS_EXP_CMP = 18465,
			P_MTP_M = 18505,
			P_MTP_NME = 18507,
			P_MTP_MAT = 18509,
			P_MAT_NME = 18549,
			P_MAT_DSC = 18589,
			P_MAT_RHO = 18629,
			P_MAT_K = 18669,
			P_MAT_CP = 18709,
			P_JUN_M = 18749,
			P_JUN_P = 18779,
			P_JUN_NME = 18809,
			P_JUN_DSC = 18839,
			P_JUN_FTO = 18869,
			P_JUN_FFM = 18899,
			P_JUN_TME = 18929,
			P_JUN_MSF = 18959,
			P_JUN_VLF = 18989,
			P_JUN_MLF = 19019,
			P_JUN_VG = 19049,
			P_JUN_VGS = 19079,
			P_JUN_FG = 19109,
			P_JUN_TG = 19139,
			P_JUN_VO = 19169,
			P_JUN_VOS = 19199,
			P_JUN_FO = 19229,
			P_JUN_TO = 19259,
			P_JUN_VW = 19289,
			P_JUN_VWS = 19319,
			P_JUN_FW = 19349,
			P_JUN_TW = 19379,
			P_UNT_M = 19409,
			P_UNT_NME = 19419,
			P_UNT_TYP = 19429,
			P_UNT_DSC = 19439,
			P_UNT_FLE = 19449,
			P_UNT_PRM = 19459,
			P_UNT_FFM = 19469,
			P_UNT_FTO = 19479,
			P_ACM_M = 19489,
			P_ACM_NME = 19491,
			P_ACM_DSC = 19493,
			P_ACM_GPN = 19495,
			P_ACM_SPN = 19497,
			P_ACM_NUM = 19499,
			P_ACM_MW1 = 19501,
			P_ACM_MW2 = 19503,
			P_ACM_ALP = 19505,
			P_ACM_NTA = 19507,
			P_ACM_STR = 19509,
			P_ACM_END = 19511,
			P_WXD_M = 19513,
			P_WXD_NME = 19515,
			P_WXD_DSC = 19517,
			P_WXD_CPT = 19519,
			P_WXD_FMF = 19521,
			P_WXD_FMT = 19523,
			P_WXD_TNC = 19525,
			P_WXD_TNS = 19527,
			P_WXD_SHR = 19529,
			P_WXD_T = 19531,
			P_WXD_SHD = 19533,
			/// <summary>
			/// P_SMY_ moves by 80 from 19535 to 20015, and P_ATM_M = 20095 is a further 80 above
			/// before the P_ATM_ members drop back to steps of 2.
			/// </summary>
			P_SMY_M = 19535,
			P_SMY_NME = 19615,
			P_SMY_DSC = 19695,
			P_SMY_ITM = 19775,
			P_SMY_ITM_NME = 19855,
			P_SMY_ITM_DSC = 19935,
			P_SMY_ITM_VAL = 20015,
			P_ATM_M = 20095,
			P_ATM_NME = 20097,
			P_ATM_DSC = 20099,
			P_ATM_TYP = 20101,
			P_ATM_LEN = 20103,
			P_ATM_DIA = 20105,
			P_ATM_SWD = 20107,
			P_ATM_DP = 20109,
			P_ATM_MF = 20111,
			P_ATM_LOC = 20113,
			P_ATM_ORN = 20115,
			P_ATM_DD = 20117,
			P_ATM_SD = 20119,
			P_ATM_MOD = 20121,
			P_INH_M = 20123,
			P_INH_NME = 20125,
			P_INH_DSC = 20127,
			P_INH_TYP = 20129,
			P_INH_RHO = 20131,
			P_INH_VIS = 20133,
			P_INH_SFT = 20135,
			P_BRN_M = 20137,
			P_BRN_NME = 20139,
			P_BRN_DSC = 20141,
			P_BRN_RHO = 20143,
			P_BRN_VIS = 20145,
			P_BRN_SFT = 20147,
			P_BRN_CNC = 20149,
			P_SPR_D = 20151,
			P_SPR_ND = 20231,
			P_SPR_IMP = 20311,
			P_SPR_IMA = 20391,
			P_SPR_MND = 20471,
			P_SPR_SD = 20551,
			P_SPR_VEL = 20631,
			P_SPR_CAN = 20711,
			P_CON_ENT_UCR = 20791,
			P_CON_ENT_TCR = 20871,
			P_CON_ENT_INE = 20951,
			P_CON_ENT_TOL = 21031,
			P_CON_ENT_FOP = 21111,
			P_CON_ENT_NTC = 21191,
			P_CON_ENT_NFC = 21271,
			P_CON_ENT_OWS = 21351,
			P_CON_ENT_GWS = 21431,
			P_OPS_SPR_M = 21511,
			P_OPS_SPR_NME = 21513,
			P_OPS_SPR_DSC = 21515,
			P_OPS_SPR_SCN = 21517,
			P_OPS_SPR_HCN = 21519,
			P_OPS_SPR_SDC = 21521,
			P_OPS_SPR_HDC = 21523,
			P_OPS_SPR_EVP = 21525,
			P_OPS_SPR_HTS = 21527,
			P_OPS_SPR_LEN = 21529,
			P_OPS_SPR_BRK = 21531,
			P_OPS_SPR_NDP = 21533,
			P_OPS_SPR_COM = 21535,
			P_OPS_SPR_MAS = 21537,
			P_OPS_SPR_TEM = 21539,
			P_OPS_SPR_RHO = 21541,
			P_OPS_SPR_VIS = 21543,
			P_OPS_SPR_SFT = 21545,
			P_OPS_SPR_CCN = 21547,
			P_OPS_SPR_MDS = 21549,
			P_OPS_SPR_HRM = 21551,
			P_OPS_SPR_CRM = 21553,
			P_OPS_SPR_SEV = 21555,
			P_OPS_SPR_SRD = 21557,
			P_SCP_M = 21559,
			P_SCP_M_NME = 21561,
			P_SCP_M_DSC = 21563,
			P_SCP_M_SEL = 21565,
			P_SCP_SCA = 21567,
			P_SCP_SCA_NME = 21607,
			P_SCP_SCA_SNM = 21647,
			P_SCP_SCA_FRA = 21687,
			P_SCP_SCA_HRT = 21727,
			P_SCP_SCA_COA = 21767,
			P_SCP_SCA_COX = 21807,
			P_SCP_SCA_COY = 21847,
			P_SCP_SCA_COZ = 21887,
			P_SCP_SCA_SAT = 21927,
			P_BND_M = 21967,
			P_BND_NME = 22007,
			P_BND_DSC = 22047,
			P_BND_FFM = 22087,
			P_BND_FTO = 22127,
			P_BND_BR = 22167,
			P_BND_TYP = 22207,
			P_OPS_SPR_DVE = 22247,
			P_OPS_SPR_DSD = 22249,
			P_OPS_SPR_DCA = 22251,
			P_OPS_SPR_DMS = 22253,
			P_OPS_SPR_DMF = 22255,
			P_OPS_SPR_DHC = 22257,
			P_SPR_CAT = 22259,
			P_SPR_IMT = 22339,
			P_CON_ENT_H2S = 22419,
			P_CON_ENT_SLV = 22499,
			P_CON_ENT_CO2 = 22579,
			P_CON_ENT_CPL = 22659,
			P_CON_ENT_ELE = 22739,
			P_CON_ENT_IHS = 22819,
			P_CON_ENT_FHS = 22899,
			P_CON_ENT_RHS = 22979,
			P_CON_ENT_ICO = 23059,
			P_CON_ENT_FCO = 23139,
			P_CON_ENT_RCO = 23219,
			P_CON_ENT_ISO = 23299,
			P_CON_ENT_FSO = 23379,
			P_CON_ENT_RSO = 23459,
			P_CON_ENT_RSC = 23539,
			/// <summary>
			/// Steps change inside one block. P_SYS_ moves by 2 up to P_SYS_CMP_M = 23627, then by
			/// 40 to P_SYS_LNK = 23827, and the P_VLV_ members that follow move by 20.
			/// </summary>
			P_SYS_M = 23619,
			P_SYS_NME = 23621,
			P_SYS_DSC = 23623,
			P_SYS_CMP = 23625,
			P_SYS_CMP_M = 23627,
			P_SYS_CMP_NME = 23667,
			P_SYS_CMP_LOC = 23707,
			P_SYS_CMP_FFM = 23747,
			P_SYS_CMP_FTO = 23787,
			P_SYS_LNK = 23827,
			P_VLV_M = 23829,
			P_VLV_NME = 23849,
			P_VLV_DSC = 23869,
			P_VLV_FFM = 23889,
			P_VLV_FTO = 23909,
			P_VLV_CV = 23929,
			P_VLV_TME = 23949,
			P_VLV_DRP = 23969,
			P_VLV_MAS = 23989,
			P_VLV_FLA = 24009,
			P_VLV_FRAC = 24029,
			P_VLV_STEM = 24049,
			P_VLV_TYP = 24069,
			P_PMP_M = 24089,
			P_PMP_NME = 24091,
			P_PMP_DSC = 24093,
			P_PMP_FFM = 24095,
			P_PMP_FTO = 24097,
			P_PMP_RIS = 24099,
			P_PMP_MAS = 24101,
			P_JCN_M = 24103,
			P_JCN_NME = 24105,
			P_JCN_DSC = 24107,
			P_SGV_M = 24109,
			P_SGV_NME = 24129,
			P_SGV_DSC = 24149,
			P_SGV_TYP = 24169,
			P_SGV_CMP = 24189,
			P_SGV_LOC1 = 24209,
			P_SGV_LOC2 = 24229,
			P_SGV_FORM = 24249,
			P_SGV_VAL = 24269,
			P_SCR_M = 24289,
			P_SCR_NME = 24291,
			P_SCR_DSC = 24293,
			P_SCR_STA = 24295,
			P_SCR_END = 24297,
			P_SCR_STP = 24299,
			P_SCR_WAX = 24301,
			P_SCR_WAX_CLD = 24303,
			P_SCR_WAX_MIN = 24305,
			P_SCR_WAX_TIM = 24307,
			P_SCR_HYD = 24309,
			P_SCR_HYD_BRI = 24311,
			P_SCR_HYD_MIN = 24313,
			P_SCR_HYD_MAX = 24315,
			P_SCR_COR = 24317,
			P_SCR_COR_BRI = 24319,
			P_SCR_COR_MAX = 24321,
			P_SCR_SLG = 24323,
			P_SCR_SLG_CAT = 24325,
			P_SCR_SLG_SUR = 24327,
			P_WEL_M = 24329,
			P_WEL_NME = 24349,
			P_WEL_DSC = 24369,
			P_WEL_LOC = 24389,
			P_WEL_FFM = 24409,
			P_WEL_FTO = 24429,
			P_WEL_XO = 24449,
			P_WEL_YO = 24469,
			P_WEL_L = 24489,
			P_WEL_D = 24509,
			P_WEL_FA = 24529,
			P_WEL_V = 24549,
			P_WEL_GRD = 24569,
			P_WEL_RFN = 24589,
			P_WEL_ENV = 24609,
			P_WEL_ENV_T = 24629,
			P_WEL_ENV_EU = 24649,
			P_WEL_ENV_HT = 24669,
			P_WEL_INS = 24689,
			P_WEL_INS_TO = 24709,
			P_WEL_INS_RHO = 24729,
			P_WEL_INS_CP = 24749,
			P_WEL_INS_THK = 24769,
			P_WEL_INS_MAT = 24789,
			P_WEL_INS_K = 24809,
			P_PIGS_M = 24829,
			P_PIG_NME = 24831,
			P_PIG_DSC = 24833,
			P_PIG_MOD = 24835,
			P_PIG_COMP = 24837,
			P_PIG_CELL = 24839,
			P_PIG_TIME = 24841,
			P_PIG_LKG = 24843,
			P_PIG_VEL = 24845,
			P_PIG_LFQ = 24847,
			P_SEP_M = 24849,
			P_SEP_NME = 24929,
			P_SEP_DSC = 25009,
			P_SEP_PRY = 25089,
			P_SEP_PRY_O = 25169,
			P_SEP_PRY_D = 25249,
			P_SEP_PRY_FDW = 25329,
			P_SEP_PRY_ID = 25409,
			P_SEP_PRY_CDO = 25489,
			P_SEP_PRY_CDW = 25569,
			P_SEP_PRY_VH = 25649,
			P_SEP_PRY_ENT = 25729,
			P_SEP_SCY = 25809,
			P_SEP_SCY_V_SPC = 25889,
			P_SEP_SCY_V_ANG = 25969,
			P_SEP_SCY_V_NUM = 26049,
			P_SEP_SCY_V_AMP = 26129,
			P_SEP_SCY_V_LEN = 26209,
			P_SEP_SCY_V_GAR = 26289,
			P_SEP_SCY_M_THK = 26369,
			P_SEP_SCY_M_WD = 26449,
			P_SEP_SCY_M_VDG = 26529,
			P_SEP_SCY_M_SPA = 26609,
			P_SEP_SCY_M_LMB = 26689,
			P_SEP_FLD = 26769,
			P_SEP_FLD_P = 26849,
			P_SEP_FLD_T = 26929,
			P_SEP_FLD_G = 27009,
			P_SEP_FLD_G_FRT = 27089,
			P_SEP_FLD_G_MFR = 27169,
			P_SEP_FLD_G_VFR = 27249,
			P_SEP_FLD_G_ZF = 27329,
			P_SEP_FLD_G_MW = 27409,
			P_SEP_FLD_G_VIS = 27489,
			P_SEP_FLD_O = 27569,
			P_SEP_FLD_O_FRT = 27649,
			P_SEP_FLD_O_MFR = 27729,
			P_SEP_FLD_O_VFR = 27809,
			P_SEP_FLD_O_ST = 27889,
			P_SEP_FLD_O_DEN = 27969,
			P_SEP_FLD_O_VIS = 28049,
			P_SEP_FLD_W = 28129,
			P_SEP_FLD_W_FRT = 28209,
			P_SEP_FLD_W_MFR = 28289,
			P_SEP_FLD_W_VFR = 28369,
			P_SEP_FLD_W_ST = 28449,
			P_SEP_FLD_W_DEN = 28529,
			P_SEP_FLD_W_VIS = 28609,
			P_SEP_OUT = 28689,
			P_SEP_OUT_O = 28769,
			P_SEP_OUT_O_PY = 28849,
			P_SEP_OUT_O_PY_B = 28869,
			P_SEP_OUT_O_PY_PDO = 28889,
			P_SEP_OUT_O_PY_CO = 28909,
			P_SEP_OUT_O_SY = 28929,
			/// <summary>
			/// The P_SEP_OUT_O_SY_ members step by 100, from 29029 to 30129, which is wider than
			/// the step of 20 used by the P_SEP_OUT_O_PY_ members just above.
			/// </summary>
			P_SEP_OUT_O_SY_EF_LM = 29029,
			P_SEP_OUT_O_SY_CO_LM = 29129,
			P_SEP_OUT_O_SY_EF_COS = 29229,
			P_SEP_OUT_O_SY_CO_COS = 29329,
			P_SEP_OUT_O_SY_EF_B = 29429,
			P_SEP_OUT_O_SY_CO_B = 29529,
			P_SEP_OUT_O_SY_EF_G = 29629,
			P_SEP_OUT_O_SY_CO_G = 29729,
			P_SEP_OUT_O_SY_TCO_LM = 29829,
			P_SEP_OUT_O_SY_TCO_COS = 29929,
			P_SEP_OUT_O_SY_TCO_B = 30029,
			P_SEP_OUT_O_SY_TCO_G = 30129,
			P_SEP_OUT_W = 30229,
			P_SEP_OUT_W_PY = 30309,
			P_SEP_OUT_W_PY_B = 30329,
			P_SEP_OUT_W_PY_PDW = 30349,
			P_SEP_OUT_W_PY_CO = 30369,
			P_SEP_OUT_W_SY = 30389,
			P_SEP_OUT_W_SY_EF_LM = 30489,
			P_SEP_OUT_W_SY_CO_LM = 30589,
			P_SEP_OUT_W_SY_EF_COS = 30689,
			P_SEP_OUT_W_SY_CO_COS = 30789,
			P_SEP_OUT_W_SY_EF_B = 30889,
			P_SEP_OUT_W_SY_CO_B = 30989,
			P_SEP_OUT_W_SY_EF_G = 31089,
			P_SEP_OUT_W_SY_CO_G = 31189,
			P_SEP_UNT = 31289,
			P_SEP_PRY_TVF = 31369,
			P_SEP_PRY_VEL = 31449,
			P_SEP_PRY_DEN = 31529,
			P_SEP_PRY_MOM = 31609,
			P_SEP_PRY_SUP = 31689,
			P_SEP_PRY_VCS_O = 31769,
			P_SEP_PRY_VCS_W = 31849,
			P_SEP_PRY_VD_O = 31929,
			P_SEP_PRY_VD_W = 32009,
			P_SEP_PRY_HCS = 32089,
			P_SEP_PRY_HCSG = 32169,
			P_SEP_PRY_HL_O = 32249,
			P_SEP_PRY_HL_W = 32329,
			P_SEP_PRY_LOD_O = 32409,
			P_SEP_PRY_LOD_W = 32489,
			P_SEP_PRY_GLD_O = 32569,
			P_SEP_PRY_GLD_W = 32649,
			P_SEP_PRY_TLF = 32729,
			P_SEP_PRY_OCO = 32809,
			P_SEP_PRY_PCO = 32889,
			P_SEP_PRY_ENTR = 32969,
			P_SEP_TOL_M = 33049,
			P_SEP_TOL_NME = 33051,
			P_SEP_TOL_DSC = 33053,
			P_SEP_TOL_SLV = 33055,
			P_SEP_TOL_KSS = 33057,
			P_SEP_TOL_KSU = 33059,
			P_SEP_TOL_KSV = 33061,
			P_SEP_TOL_KCS = 33063,
			P_SEP_TOL_ESS = 33065,
			P_SEP_TOL_ESU = 33067,
			P_SEP_TOL_EHV = 33069,
			P_SEP_TOL_ELV = 33071,
			P_SEP_TOL_EST = 33073,
			P_OPS_MGS = 33075,
			P_MGS_NME = 33095,
			P_MGS_DSC = 33115,
			P_MGS_KT = 33135,
			P_MGS_KT_SVD = 33155,
			P_MGS_KT_SVA = 33175,
			P_MGS_KT_SVO = 33195,
			P_MGS_KT_SVE = 33215,
			P_MGS_KT_SZD = 33235,
			P_MGS_KT_SZA = 33255,
			P_MGS_KT_SZO = 33275,
			P_MGS_KT_SZE = 33295,
			P_MGS_PET = 33315,
			P_MGS_PET_CCP = 33335,
			P_MGS_PET_SSF = 33355,
			P_MGS_PET_BSF = 33375,
			P_MGS_CKV = 33395,
			P_MGS_CKV_LOC = 33415,
			P_MGS_CKV_DIA = 33435,
			P_MGS_CKV_TVD = 33455,
			P_MGS_WCM = 33475,
			P_SEP_PRY_SHS = 33495,
			P_SEP_PRY_12J = 33575,
			P_SEP_PRY_SCM = 33655,
			/// <summary>
			/// This member is spelled with a lower-case p. C# names are case-sensitive, so code
			/// reaches it only as Dsc.p_SEP_PRY_SMH. Its value still follows the rising order, 80
			/// above P_SEP_PRY_SCM.
			/// </summary>
			p_SEP_PRY_SMH = 33735,
			P_CON_ENT_KSV = 33815,
			P_CON_ENT_KSZ = 33895,
			P_CON_ENT_KPR = 33975,
			P_CON_ENT_MTM = 34055,
			P_CON_ENT_CPR = 34135,
			P_CON_ENT_SCR = 34215,
			P_CON_ENT_SFC = 34295,
			P_CON_ENT_SPC = 34375,
			P_CON_ENT_BWC = 34455,
			P_CON_ENT_MBC = 34535,
			P_CON_ENT_MCO = 34615,
			P_CON_ENT_SPP = 34695,
			P_CON_ENT_TPP = 34775,
			P_CON_ENT_MFR = 34855,
			P_CON_ENT_GRT = 34935,
			P_TRN_NPHS = 35015,
			P_TRN_VCMD = 35017,
			P_TRN_INPT = 35019,
			P_TRN_GOIC = 35021,
			P_TRN_OWIC = 35023,
			P_TRN_IFFR = 35025,
			P_TRN_SLFM = 35027,
			P_TRN_SSWR = 35029,
			P_TRN_SRM = 35031,
			P_TRN_SR = 35033,
			P_SLUG_M = 35035,
			P_SLUG_NME = 35037,
			P_SLUG_TYP = 35039,
			P_SLUG_DSC = 35041,
			P_SLUG_DIA = 35043,
			P_SLUG_LEN = 35045,
			P_SLUG_GMXF = 35047,
			P_SLUG_OMXF = 35049,
			P_SLUG_GMNF = 35051,
			P_SLUG_OMNF = 35053,
			P_SLUG_RLL = 35055,
			P_SLUG_RGP = 35057,
			P_SLUG_LPG = 35059,
			P_SLUG_LIT = 35061,
			P_SLUG_LDT = 35063,
			P_SLUG_PPG = 35065,
			P_SLUG_PIT = 35067,
			P_SLUG_PDT = 35069,
			P_SLUG_ILL = 35071,
			P_SLUG_IGP = 35073,
			P_SLUG_GVP = 35075,
			P_SLUG_GVC = 35077,
			P_SLUG_LVP = 35079,
			P_SLUG_LVC = 35081,
			/// <summary>
			/// The P_SLUG_ run steps by 2 from 35035 and ends the enum at 35083, the highest value
			/// in either series. Every value fits well inside the Int32 the native calls take, so
			/// the casts in the Get methods cannot overflow.
			/// </summary>
			P_SLUG_MDE = 35083,
		}
		#endregion



		#region "ProFESDataModel Class"

		#region "ProFESDataModel Functions"

		/// <summary>
		/// Gets a string typed DSC attribute value
		/// </summary>
		/// <param name="valuePointer">The ADM pointer to the location containing the record data</param>
		/// <param name="description">A string containing the symbolic name of the DSC attribute</param>
		/// <param name="offsetPointer">The position within the record data of the required value</param>
		/// <param name="value">The value of the DSC attribute</param>
		/// <returns>An integer indicating the status of the function - ADM_NOERROR indicates no error, any other value indicates an error.</returns>
		public int GetStringValue(Dsc valuePointer, string description, int offsetPointer, ref string value)
		{
			//Convert the description to a string-builder and copy to a fixed length buffer

			StringBuilder sDescription = new System.Text.StringBuilder(description.ToString());

			// This padded builder is the output buffer, and its length, passed as stringLength,
			// tells ADM_STRFUN how many characters it may write, so the length of the literal sets
			// the limit. The description builder above copies the string, so its Length equals
			// description.Length: "PPL_NME" gives 7. A null description throws
			// NullReferenceException at the ToString call before any native code runs.
			StringBuilder sValue = new System.Text.StringBuilder("                                                                                                    ");

			// The Dsc value is cast to Int32, so the enum's integer is what the library receives;
			// Dsc.PPL_NME, for example, becomes 56. The status is held so value can be filled in
			// before returning.
			int retVal = ADM_STRFUN((Int32)valuePointer, sDescription, sDescription.Length, offsetPointer, sValue, sValue.Length);
			// The text is read back whatever the status, and Trim strips padding from both ends,
			// along with any leading spaces the library wrote. If the call leaves the buffer
			// untouched, the result is an empty string, because the buffer held only spaces.
			value = sValue.ToString().Trim();

			return retVal;
		}

		/// <summary>
		/// Gets an integer typed DSC attribute value
		/// </summary>
		/// <param name="valuePointer">The ADM pointer to the location containing the record data</param>
		/// <param name="description">A string containing the symbolic name of the DSC attribute</param>
		/// <param name="offsetPointer">The position within the record data of the required value</param>
		/// <param name="value">The value of the DSC attribute</param>
		/// <returns>An integer indicating the status of the function - ADM_NOERROR indicates no error, any other value indicates an error.</returns>
		public int GetIntegerValue(Dsc valuePointer, string description, int offsetPointer, ref int value)
		{
			// As in GetStringValue, the description is copied into a builder so it can be
			// marshalled as an ANSI LPStr, and its Length goes along as descriptionLength.
			StringBuilder sDescription = new System.Text.StringBuilder(description.ToString());

			// value is passed by reference. The library receives a pointer to the caller's int and
			// may overwrite it, so when the status reports an error the caller can still hold its
			// own earlier value. The status, not the value, is returned.
			return ADM_INTFUN((Int32)valuePointer, sDescription, sDescription.Length, offsetPointer, ref value);
		}

		/// <summary>
		/// Gets a double typed DSC attribute value
		/// </summary>
		/// <param name="valuePointer">The ADM pointer to the location containing the record data</param>
		/// <param name="description">A string containing the symbolic name of the DSC attribute</param>
		/// <param name="offsetPointer">The position within the record data of the required value</param>
		/// <param name="theValue">The value of the DSC attribute</param>
		/// <returns>An integer indicating the status of the function - ADM_NOERROR indicates no error, any other value indicates an error.</returns>
		public int GetDoubleValue(Dsc valuePointer, string description, int offsetPointer, ref double theValue)
		{
			// The description is marshalled exactly as in the other Get methods, so the same null
			// and length rules apply.
			StringBuilder sDescription = new System.Text.StringBuilder(description.ToString());

			// theValue is passed as a pointer to a double. A caller that seeds it with 0.0 keeps
			// 0.0 if the library writes nothing, so the returned status is the only sign of
			// whether a value arrived.
			return ADM_RELFUN((Int32)valuePointer, sDescription, sDescription.Length, offsetPointer, ref theValue);
		}

		/// <summary>
		/// Gets a value pointer type DSC attribute value
		/// </summary>
		/// <param name="admPointer">The ADM pointer to the location containing the record data</param>
		/// <param name="description">A string containing the symbolic name of the DSC attribute</param>
		/// <param name="offsetPointer">The position within the record data of the required value</param>
		/// <param name="value">The admDP value of the DSC attribute</param>
		/// <returns>An integer indicating the status of the function - ADM_NOERROR indicates no error, any other value indicates an error.</returns>
		public int GetValuePointer(Dsc admPointer, string description, int offsetPointer, ref int value)
		{
			// The Dsc parameter is named admPointer here, but it is converted and passed the same
			// way as valuePointer in the other Get methods.
			StringBuilder sDescription = new System.Text.StringBuilder(description.ToString());

			// The result goes into an int. Feeding that int back into a Get method as a Dsc needs
			// an explicit cast, which C# accepts even when no member has that value.
			return ADM_DPFUN((Int32)admPointer, sDescription, sDescription.Length, offsetPointer, ref value);
		}

		/// <summary>
		/// Gets the component thermo ID number
		/// Provides a link between a conventional component identifier and the corresponding thermodynamic ID number.
		/// </summary>
		/// <param name="admComponent">The ADM component string</param>
		/// <param name="id">The thermo ID number corresponding to the admComponent</param>
		/// <returns>Returns an error if the admComponent is not recognised.</returns>
		public int GetCOMThermoID(string admComponent, ref int id)
		{
			#region ADM - ThermoID Switch Statement
			// Only Trim is applied, and a string switch compares ordinally, so matching is
			// case-sensitive. " BUTANE " becomes "BUTANE" and yields 5, while " Butane " becomes
			// "Butane" and falls to default. A null admComponent throws NullReferenceException
			// here.
			switch (admComponent.Trim())
			{
				// Each case assigns id before its break, and default covers all other input, so id
				// is set whenever the switch ends, whatever value the caller passed in.
				case "METHANE":
					id = 1;
					break;
				case "ETHANE":
					id = 2;
					break;
				case "PROPANE":
					id = 3;
					break;
				// Stacked case labels give synonyms one id: I-BUTANE and ISOBUTANE both yield 4.
				// The same pattern serves the BUTANE, PENTANE and HEXANE forms and H2S.
				case "I-BUTANE":
				case "ISOBUTANE":
					id = 4;
					break;
				case "N-BUTANE":
				case "BUTANE":
					id = 5;
					break;
				case "I-PENTANE":
				case "ISOPENTANE":
					id = 6;
					break;
				case "N-PENTANE":
				case "PENTANE":
					id = 7;
					break;
				case "N-HEXANE":
				case "HEXANE":
					id = 8;
					break;
				case "HEPTANE":
					id = 9;
					break;
				case "OCTANE":
					id = 10;
					break;
				case "NONANE":
					id = 11;
					break;
				case "DECANE":
					id = 12;
					break;
				case "NITROGEN":
					id = 13;
					break;
				case "CARBON DIOXIDE":
					id = 14;
					break;
				case "HYDROGEN SULPHIDE":
				case "H2S":
					id = 15;
					break;
				case "AMMONIA":
					id = 27;
					break;
				case "WATER":
					id = 19;
					break;
				case "UNDECANE":
					id = 31;
					break;
				case "DODECANE":
					id = 32;
					break;
				case "TRIDECANE":
					id = 33;
					break;
				case "TETRADECANE":
					id = 34;
					break;
				case "PENTADECANE":
					id = 35;
					break;
				case "HEXADECANE":
					id = 36;
					break;
				// -1 marks a name this switch knows but maps to no id. The caller can tell it
				// apart from an unknown name, which gets -2 from default, because the method
				// returns the negative id itself.
				case "EICOSANE":
					id = -1;
					break;
				case "METHANOL":
					id = 29;
					break;
				// The mapping is not one-to-one. MEG and DODECANE both yield 32, and VINYL
				// CHLORIDE and CHLOROETHANE both yield 770, so an id cannot be turned back into a
				// single name.
				case "MEG":
					id = 32;
					break;
				case "DEG":
					id = 511;
					break;
				case "TEG":
					id = 54;
					break;
				case "ETHYLENE":
					id = 23;
					break;
				case "ACETYLENE":
					id = 388;
					break;
				case "CYCLOPROPANE":
					id = 207;
					break;
				case "PROPYLENE":
					id = 55;
					break;
				case "PROPYNE":
					id = -1;
					break;
				case "CYCLOBUTANE":
					id = 208;
					break;
				case "BUT-1-ENE":
					id = 56;
					break;
				case "CIS-BUT-2-ENE":
					id = 268;
					break;
				case "TRANS-BUT-2-ENE":
					id = 269;
					break;
				case "2-METHYLPROPENE":
					id = -1;
					break;
				case "2-BUTYNE":
					id = -1;
					break;
				case "1,2-BUTADIENE":
					id = 57;
					break;
				case "NEOPENTANE":
					id = 69;
					break;
				case "CYCLOPENTANE":
					id = 51;
					break;
				case "PENT-1-ENE":
					id = -1;
					break;
				case "CIS-PENT-2-ENE":
					id = 271;
					break;
				case "TRANS-PENT-2-ENE":
					id = 272;
					break;
				case "CYCLOHEXANE":
					id = 18;
					break;
				case "BENZENE":
					id = 17;
					break;
				case "TOLUENE":
					id = 16;
					break;
				case "O-XYLENE":
					id = 323;
					break;
				case "M-XYLENE":
					id = 324;
					break;
				case "P-XYLENE":
					id = 325;
					break;
				case "ETHYLBENZENE":
					id = 24;
					break;
				case "STYRENE":
					id = 361;
					break;
				case "HEPTADECANE":
					id = 37;
					break;
				case "OCTADECANE":
					id = 38;
					break;
				case "NONADECANE":
					id = 39;
					break;
				case "ETHANOL":
					id = 451;
					break;
				case "PROPANOL":
					id = 582;
					break;
				case "ISOPROPANOL":
					id = 454;
					break;
				case "BUTANOL":
					id = 456;
					break;
				case "BUTAN-2-OL":
					id = 457;
					break;
				case "2-METHYLPROPAN-2-OL":
					id = 459;
					break;
				case "ISOBUTANOL":
					id = 458;
					break;
				case "OXYGEN":
					id = 28;
					break;
				case "ARGON":
					id = 22;
					break;
				case "HYDROGEN":
					id = 20;
					break;
				case "CARBON MONOXIDE":
					id = 21;
					break;
				case "OZONE":
					id = 3020;
					break;
				case "SULPHUR":
					id = 529;
					break;
				case "HYDROGEN BROMIDE":
					id = 394;
					break;
				// The label includes the bracketed text, so the input must contain it exactly,
				// with its spaces and brackets, to match.
				case "PHOSGENE (CARBONYL CHLORIDE)":
					id = 953;
					break;
				case "HYDROGEN CYANIDE":
					id = 3022;
					break;
				case "CARBON DISULPHIDE":
					id = 364;
					break;
				case "CARBON SULPHIDE":
					id = 355;
					break;
				case "HYDROGEN IODIDE":
					id = 395;
					break;
				case "HYDRAZINE":
					id = 386;
					break;
				case "NITRIC OXIDE":
					id = 374;
					break;
				case "NITROGEN DIOXIDE":
					id = 376;
					break;
				case "NITROUS OXIDE":
					id = -1;
					break;
				case "SULPHUR DIOXIDE":
					id = 396;
					break;
				case "SULPHUR TRIOXIDE":
					id = 377;
					break;
				case "BROMINE":
					id = 392;
					break;
				case "FLUORINE":
					id = 372;
					break;
				case "HYDROGEN CHLORIDE":
					id = 371;
					break;
				case "HYDROGEN FLUORIDE":
					id = 373;
					break;
				case "CHLORINE":
					id = 370;
					break;
				case "ACETONE":
					id = 532;
					break;
				case "BUTANONE":
					id = 533;
					break;
				case "METHANAL":
					id = 580;
					break;
				case "ACETALDEHYDE":
					id = 581;
					break;
				case "PROPANAL":
					id = -1;
					break;
				case "DIMETHYL ETHER":
					id = 900;
					break;
				case "ETHYL METHYL ETHER":
					id = -1;
					break;
				case "DIETHYL ETHER":
					id = 904;
					break;
				case "METHYL FORMATE":
					id = 620;
					break;
				case "ETHYL ACETATE":
					id = 625;
					break;
				case "METHANETHIOL":
					id = -1;
					break;
				case "ETHANETHIOL":
					id = -1;
					break;
				case "THIOPHENE":
					id = 384;
					break;
				case "CARBON TETRACHLORIDE":
					id = 751;
					break;
				case "CHLOROETHANE":
					id = 770;
					break;
				case "1,2-DICHLOROETHANE":
					id = 769;
					break;
				case "1,1,2-TRICHLOROETHANE":
					id = 767;
					break;
				case "VINYL CHLORIDE":
					id = 770;
					break;
				case "TRICHLOROETHYLENE":
					id = 761;
					break;
				// The leading asterisk is part of each label, so "PETROLEUM CUT 1" without it
				// reaches default and yields -2, not -1. All sixteen cut labels yield -1.
				case "*PETROLEUM CUT 1":
					id = -1;
					break;
				case "*PETROLEUM CUT 2":
					id = -1;
					break;
				case "*PETROLEUM CUT 3":
					id = -1;
					break;
				case "*PETROLEUM CUT 4":
					id = -1;
					break;
				case "*PETROLEUM CUT 5":
					id = -1;
					break;
				case "*PETROLEUM CUT 6":
					id = -1;
					break;
				case "*PETROLEUM CUT 7":
					id = -1;
					break;
				case "*PETROLEUM CUT 8":
					id = -1;
					break;
				case "*PETROLEUM CUT 9":
					id = -1;
					break;
				case "*PETROLEUM CUT 10":
					id = -1;
					break;
				case "*PETROLEUM CUT 11":
					id = -1;
					break;
				case "*PETROLEUM CUT 12":
					id = -1;
					break;
				case "*PETROLEUM CUT 13":
					id = -1;
					break;
				case "*PETROLEUM CUT 14":
					id = -1;
					break;
				case "*PETROLEUM CUT 15":
					id = -1;
					break;
				case "*PETROLEUM CUT 16":
					id = -1;
					break;
				// Any other text, such as a lower-case name or a different spelling, ends here
				// with -2.
				default:
					id = -2;
					break;
			}
			#endregion
			// No case assigns 0, so a non-negative id is always positive. The method returns 0 on
			// success and the negative id otherwise: "WATER" returns 0 with id 19, and "PROPYNE"
			// returns -1 with id -1.
			if (id < 0)
				return id;
			else
				return 0;
		}


		/// <summary>
		/// Initialises the ADM.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <returns>A boolean value indicating whether the initialisation was successful or not.</returns>
		public bool Initialise(string message)
		{
			// Starts at 0, so if the library writes nothing the value stays 0 and the comparison
			// below fails.
			Int32 version = 0;
			// This is the single accepted build. Any other reported value, higher or lower, fails
			// the check below.
			Int32 vBuild = 33;

			// The first call into admdll.dll loads it. If the file cannot be found, the runtime
			// throws DllNotFoundException here instead of returning false, and a missing export
			// gives EntryPointNotFoundException.
			ADM_DLL_BUILD(ref version);
			if (version != vBuild)
			{
				// For a library reporting build 32, the text reads "Different version of
				// admdll.dll installed - build found = ADM32, build expected = ADM33".
				message = "Different version of admdll.dll installed - build found = ADM" + version.ToString() + ", build expected = ADM" + vBuild.ToString();
				return false;
			}
			else
			{
				// An exact match is the only success path, and nothing else about the library is
				// checked.
				return true;
			}
		}

		/// <summary>
		/// Reads a tab-delimited spreadsheet file
		/// </summary>
		/// <param name="fName">Name of the file</param>
		/// <returns>An integer indicating the status of the function - ADM_NOERROR indicates no error, any other value indicates an error.</returns>
		public int ReadTabFile(string fName)
		{
			// fName.ToString() throws NullReferenceException for a null name before the native
			// call. Otherwise the builder copies the path and its Length becomes stringLength: 9
			// for "input.tab".
			StringBuilder sFileName = new System.Text.StringBuilder(fName.ToString());
			// The path is marshalled as ANSI text, so characters outside the system code page may
			// not survive the conversion. The library's status is returned unchanged.
			return ADM_READ_TABFILE(sFileName, sFileName.Length);
		}

		#endregion

		#endregion
	}
}
