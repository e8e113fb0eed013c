using BelneLia.Hydraulics.PropertyUtilities;
using Xunit;

namespace PropertyUtilities.Tests
{
	public class ValueTests
	{
		[Fact]
		public void UnknownUntilSet()
		{
			var v = new RealValue();
			Assert.True(v.IsUnknown);
			v.Value = 3;
			Assert.False(v.IsUnknown);
		}
	}
}
