/*
 * `IPPPCollection` keeps package and stream pairs by index and flashes an entry's stream with that
 * entry's package. Deleting an entry shifts later entries down by one. Out-of-range indices are
 * refused with messages that depend on which check meets them first. `Timer` is checked separately
 * for elapsed seconds and for restarting from zero.
 */
using System;
using BelneLia.Hydraulics.PropertyUtilities;
using Xunit;

namespace PropertyUtilities.Tests
{
	[Collection("FnCalc32")]
	public class PackageCollectionTests
	{
		[Fact]
		public void FlashesTheStreamOfThePackageAtAnIndex()
		{
			FlowStream gas = Fluids.Stream(Fluids.Gas), twoPhase = Fluids.Stream(Fluids.TwoPhase);
			AHPPPWithFlarenet gasPkg = Fluids.Package(gas), twoPhasePkg = Fluids.Package(twoPhase);
			var collection = new IPPPCollection();
			// Entries keep the order they were added in, so the gas pair is index 0 and the
			// two-phase pair is index 1.
			collection.add(gasPkg, gas);
			collection.add(twoPhasePkg, twoPhase);
			Assert.Equal(2, collection.Count);
			Assert.Same(twoPhasePkg, collection.getIPPP(1));
			Assert.Same(twoPhase, collection.getStream(1));

			// The stream handed back is the stored stream object itself, flashed in place. The gas
			// entry's stream is untouched, and its temperature is still unknown.
			collection.FlashIPPP(1, out IFlowStream flashed, FlashType.PTFlash, 2e6, 300);
			Assert.Same(twoPhase, flashed);
			Assert.InRange(flashed.GetPhaseByID(0).MolarVapourFraction.Value, 0.05, 0.95);
			Assert.Equal(300, flashed.GetPhaseByID(0).Temperature.Value);
			Assert.True(gas.GetPhaseByID(0).Temperature.IsUnknown);

			// After deleting index 0, the two-phase pair moves to index 0 and is flashed from
			// there.
			collection.DeleteWithIndex(0);
			Assert.Equal(1, collection.Count);
			Assert.Same(twoPhasePkg, collection.getIPPP(0));
			Assert.Same(twoPhase, collection.getStream(0));
			collection.FlashIPPP(0, out flashed, FlashType.PTFlash, 1e6, 350);
			Assert.Equal(350, twoPhase.GetPhaseByID(0).Temperature.Value);
		}

		[Fact]
		public void IndexErrors()
		{
			FlowStream gas = Fluids.Stream(Fluids.Gas);
			var collection = new IPPPCollection();
			collection.add(Fluids.Package(gas), gas);
			IFlowStream outStream;
			// `FlashIPPP` has its own negative and greater-than-count checks. Those messages
			// differ from the "Index larger than count" given by `getIPPP`, `getStream` and
			// `DeleteWithIndex`.
			Assert.Equal("Index is negative", Assert.Throws<Exception>(() => collection.FlashIPPP(-1, out outStream, FlashType.PTFlash, 1e6, 350)).Message);
			Assert.Equal("Index is larger than count", Assert.Throws<Exception>(() => collection.FlashIPPP(2, out outStream, FlashType.PTFlash, 1e6, 350)).Message);
			// an index equal to the count passes the first check and fails in getIPPP
			Assert.Equal("Index larger than count", Assert.Throws<Exception>(() => collection.FlashIPPP(1, out outStream, FlashType.PTFlash, 1e6, 350)).Message);
			Assert.Equal("Index larger than count", Assert.Throws<Exception>(() => collection.getIPPP(1)).Message);
			Assert.Equal("Index larger than count", Assert.Throws<Exception>(() => collection.getStream(1)).Message);
			Assert.Equal("Index larger than count", Assert.Throws<Exception>(() => collection.DeleteWithIndex(1)).Message);
			// A negative index to `DeleteWithIndex` gets `ArgumentOutOfRangeException` rather than
			// a message. None of the failed calls changes the count.
			Assert.Throws<ArgumentOutOfRangeException>(() => collection.DeleteWithIndex(-1));
			Assert.Equal(1, collection.Count);
		}

		[Fact]
		public void TimerMeasuresAWait()
		{
			// `Duration` is in seconds, so a 200 ms sleep must read 0.19 to 5.
			var timer = new Timer();
			timer.Start();
			System.Threading.Thread.Sleep(200);
			timer.Stop();
			Assert.InRange(timer.Duration, 0.19, 5.0);
			double first = timer.Duration;
			// A second Start and Stop measures only its own interval, which must be under a tenth
			// of the first.
			timer.Start();
			timer.Stop();
			Assert.InRange(timer.Duration, 0.0, first / 10);
		}
	}
}
