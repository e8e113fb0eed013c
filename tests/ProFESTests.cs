/*
 * Checks `ProFESDataModel` in three areas: initialisation, and reading a tab-separated file into
 * values keyed by Dsc code and offset. It then reads those values back through typed getters that
 * return 0 when a value is found. The third area is the lookup of component names to integer IDs,
 * with negative codes for names that give none.
 */
using System;
using System.IO;
using BelneLia.Hydraulics;
using Xunit;

namespace PropertyUtilities.Tests
{
	public class ProFESTests
	{
		[Fact]
		public void InitialiseAcceptsBuild33()
		{
			Assert.True(new ProFESDataModel().Initialise(""));
		}

		[Fact]
		public void TabFileValuesByDscAndOffset()
		{
			string dir = Path.Combine(Path.GetTempPath(), "profes" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			string file = Path.Combine(dir, "case.tab");
			// Each line is "code, tab, offset, tab, value", where the code is the Dsc member as an
			// int. The padded first name is expected back with its outer spaces trimmed.
			File.WriteAllText(file,
				(int)ProFESDataModel.Dsc.PIP_NME + "\t1\t  EXPORT LINE 2  \n" +
				(int)ProFESDataModel.Dsc.PIP_NME + "\t2\tRISER\n" +
				(int)ProFESDataModel.Dsc.PIP_INS + "\t1\t3\n" +
				(int)ProFESDataModel.Dsc.PIP_D + "\t1\t0.3048\n" +
				(int)ProFESDataModel.Dsc.PIP_M + "\t2\t1015\n");
			var adm = new ProFESDataModel();
			Assert.Equal(0, adm.ReadTabFile(file));

			string s = null;
			int i = 0, p = 0;
			double d = 0;
			Assert.Equal(0, adm.GetStringValue(ProFESDataModel.Dsc.PIP_NME, "PIP_NME", 1, ref s));
			Assert.Equal("EXPORT LINE 2", s);
			Assert.Equal(0, adm.GetStringValue(ProFESDataModel.Dsc.PIP_NME, "PIP_NME", 2, ref s));
			Assert.Equal("RISER", s);
			Assert.Equal(0, adm.GetIntegerValue(ProFESDataModel.Dsc.PIP_INS, "PIP_INS", 1, ref i));
			Assert.Equal(3, i);
			Assert.Equal(0, adm.GetDoubleValue(ProFESDataModel.Dsc.PIP_D, "PIP_D", 1, ref d));
			Assert.Equal(0.3048, d);
			// `GetValuePointer` is expected to give the integer stored for `PIP_M` at offset 2.
			Assert.Equal(0, adm.GetValuePointer(ProFESDataModel.Dsc.PIP_M, "PIP_M", 2, ref p));
			Assert.Equal(1015, p);

			// A value that is not there (other offset, other Dsc) gives a status and leaves the value.
			Assert.NotEqual(0, adm.GetDoubleValue(ProFESDataModel.Dsc.PIP_D, "PIP_D", 2, ref d));
			Assert.Equal(0.3048, d);
			Assert.NotEqual(0, adm.GetIntegerValue(ProFESDataModel.Dsc.PIP_L, "PIP_L", 1, ref i));
			Assert.NotEqual(0, adm.GetStringValue(ProFESDataModel.Dsc.PPL_NME, "PPL_NME", 1, ref s));
			// The double getter keeps its previous value on a miss, but the string getter sets the
			// string to empty.
			Assert.Equal("", s);

			// A file that does not exist gives a nonzero status.
			Assert.NotEqual(0, adm.ReadTabFile(Path.Combine(dir, "missing.tab")));
			Directory.Delete(dir, true);
		}

		[Fact]
		public void COMThermoIDKnownNoIdAndUnknown()
		{
			var adm = new ProFESDataModel();
			int id = 0;
			// Outer spaces around the name are ignored. Both failing lookups also write their
			// return code into `id`, so -1 and -2 can be told apart from either.
			Assert.Equal(0, adm.GetCOMThermoID(" CARBON DIOXIDE ", ref id));
			Assert.Equal(14, id);
			Assert.Equal(-1, adm.GetCOMThermoID("EICOSANE", ref id));
			Assert.Equal(-1, id);
			Assert.Equal(-2, adm.GetCOMThermoID("Methane", ref id));
			Assert.Equal(-2, id);
		}
	}
}
