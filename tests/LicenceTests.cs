/*
 * Drives `SLM.CSecServer` against a licence server that refuses every request, and against a
 * client that was never loaded. After `Load`, each call passes the refusal back as an error text,
 * a zero cookie, `NoLic` or false. Without `Load`, the calls answer with the client's own "not
 * loaded" text. `GenerateErrorMessageFromLastError` turns the error text into readable lines, one
 * per entry.
 */
using System.Collections.Generic;
using SLM;
using Xunit;

namespace PropertyUtilities.Tests
{
	public class LicenceTests
	{
		[Fact]
		public void EveryLicenceCallReportsTheRefusal()
		{
			var server = new CSecServer();
			Assert.True(server.Load());

			string error = server.CheckOut("FLARENET", "1.0", out int cookie);
			Assert.NotEqual("", error);
			Assert.Equal(0, cookie);

			var failed = new List<string>();
			// The deferred checkout returns an empty string and instead reports the failure
			// through the second delegate, the checkout-failure callback. That callback receives
			// the same text that the plain checkout returned. The first delegate, for licence
			// failures, is never called.
			Assert.Equal("", server.CheckOutDeferred("FLARENET", "1.0", out int deferred,
				(c, e) => failed.Add("licence " + e), (c, e) => failed.Add("checkout " + e)));
			Assert.Equal(0, deferred);
			Assert.Equal(new[] { "checkout " + error }, failed);

			Assert.Equal(LicenseStatus.NoLic, server.ValidateLicense(cookie));
			Assert.False(server.CheckLicense("FLARENET", "1.0"));
			Assert.False(server.RegisterSoftLicense("FLARENET", "1.0", 1, cookie, out int soft));
			Assert.Equal(0, soft);

			// Code 1 has a reason text. A refusal's error string is rendered as the quoted server
			// name followed by that quoted reason.
			string reason = server.GetLastError(1);
			Assert.NotEqual("", reason);
			Assert.Equal("Server: \"localhost\" returned error: \"" + reason + "\"\n",
				server.GenerateErrorMessageFromLastError(error));
		}

		[Fact]
		public void ErrorMessageReadsConfigurationFlagsAndUnknownCodes()
		{
			var server = new CSecServer();
			server.Load();
			// A code the server has no text for is shown in hex and decimal; code 0 adds only the
			// quoted server name.
			Assert.Equal("Configuration Flag: \"ForceServer\"\nServer: \"host2\" returned error: 0xFF 255\nServer: \"host3\"\n",
				server.GenerateErrorMessageFromLastError("cfg:ForceServer on\r\nhost2 255\r\nhost3 0\r"));
			// An empty error string gives an empty message.
			Assert.Equal("", server.GenerateErrorMessageFromLastError(""));
		}

		[Fact]
		public void UnloadedServerRefusesWithItsOwnMessage()
		{
			var server = new CSecServer();
			const string notLoaded = "SLM COM object has not been loaded.";
			// `CheckOutDeferred` with both callbacks null still returns the not-loaded text.
			// `StopAuth` returns false in this state.
			Assert.Equal(notLoaded, server.CheckOut("FLARENET", "1.0", out int cookie));
			Assert.Equal(notLoaded, server.CheckOutDeferred("FLARENET", "1.0", out cookie, null, null));
			Assert.Equal(notLoaded, server.GetLastError(1));
			Assert.Equal(LicenseStatus.NoLic, server.ValidateLicense(1));
			Assert.False(server.RegisterSoftLicense("FLARENET", "1.0", 1, 1, out cookie));
			Assert.False(server.StopAuth(1));
		}
	}
}
