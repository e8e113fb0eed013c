using System;
using System.Runtime.InteropServices;

namespace SLM { 

	/// <summary>
	/// Callback class for deffered license checkouts.
	/// </summary>
	[ComVisible(false)]
	public class CSecCallback: ISecCallback
	{
		#region Private Variables
		private FailedLicenseCallBack failedLicense;
		private FailedCheckoutCallBack failedCheckout;
		#endregion

		/// <summary>
		/// Default contructor.
		/// </summary>
		public CSecCallback()
		{
			failedLicense = null;
			failedCheckout = null;
		}

		/// <summary>
		/// Contructor that accepts FailedLicense delegate and FailedCheckout delegate.
		/// </summary>
		/// <param name="_failedLicense">The FailedLicense delegate to be executed</param>
		/// <param name="_failedCheckout">The FailedCheckout delegate to be executed</param>
		public CSecCallback(FailedLicenseCallBack _failedLicense, FailedCheckoutCallBack _failedCheckout)
		{
			failedLicense = _failedLicense;
			failedCheckout = _failedCheckout;
		}

		#region Public Properties
		/// <summary>
		/// Set or retrieve the FailedLicense delegate.
		/// </summary>
		public FailedLicenseCallBack FailedLicense
		{
			get
			{
				return failedLicense;
			}

			set
			{
				failedLicense = value;
			}
		}

		/// <summary>
		/// Set or retrieve the FailedCheckout delegate.
		/// </summary>
		public FailedCheckoutCallBack FailedCheckout
		{
			get
			{
				return failedCheckout;
			}

			set
			{
				failedCheckout = value;
			}
		}
		#endregion

		#region ISecCallback Interface
		/// <summary>
		/// Both interface methods forward to whatever delegate is set at the moment the call
		/// arrives. A null delegate drops the event.
		/// </summary>
		void ISecCallback.CheckoutFail(int cookie, string error)
		{
			if (failedCheckout != null)
			{
				failedCheckout(cookie, error);
			}
		}

		void ISecCallback.LicenseFail(int cookie, string error)
		{
			if (failedLicense != null)
			{
				failedLicense(cookie, error);
			}
		}
		#endregion
	}

	[ComVisible(false)]
	public class CSecServer
	{
		#region Private Variables
		/// <summary>
		/// Only this field holds the COM server. Every public call checks it for null first and
		/// reports "not loaded" instead of throwing, so nothing works until Load has succeeded.
		/// </summary>
		private _CSecServer myServer = null;
		/// <summary>
		/// One callback object is shared by every deferred checkout. Each call to CheckOutDeferred
		/// replaces its delegates, so failures from an earlier group go to the most recently
		/// supplied handlers.
		/// </summary>
		private CSecCallback myCallback = null;
		#endregion

		/// <summary>
		/// Default contructor.
		/// </summary>
		public CSecServer()
		{
		}

		/// <summary>
		/// Load the SecServer object.
		/// </summary>
		/// <returns>TRUE - Object was loaded.  FALSE - Object was not loaded.</returns>
		public bool Load()
		{
			bool retVal = true;

			// The callback is created before the server so that CheckOutDeferred always has an
			// object to hand over, even though Load can still fail.
			if (myCallback == null)
			{
				myCallback = new CSecCallback();
			}

			// Calling Load again after a success keeps the existing server and returns true. After
			// a failure, myServer stays null, so a later Load tries again.
			if (myServer == null)
			{
				try
				{
					myServer = new _CSecServer();
					retVal = true;
				}
				catch
				{
					retVal = false;
				}
			}

			return retVal;
		}

		/// <summary>
		/// This function checks out a license.
		/// </summary>
		/// <param name="license">The feature to checkout.</param>
		/// <param name="version">The version string to be validated.</param>
		/// <param name="cookie">The returned cookie representing the license.</param>
		/// <returns>Nothing if successful.  A string describing the error if it fails.</returns>
		public string CheckOut(string license, string version, out int cookie)
		{
			cookie = 0;
			string retVal = "";

			if (myServer != null)
			{
				try
				{
					_ISecServer myTempServer = (_ISecServer)myServer;
					// The last two arguments pass no callback and a zero flag, which makes this
					// the immediate checkout. The returned string comes straight from the server,
					// and an empty string means success.
					retVal = myTempServer.CheckoutLicense(license, version, out cookie, null, 0);
				}
				catch 
				{
					retVal = "Error calling SLM COM Checkout function.";
				}
			}
			else
			{
				retVal = "SLM COM object has not been loaded.";
			}

			return retVal;
		}

		/// <summary>
		/// This function checks out a license in deferred mode.
		/// </summary>
		/// <param name="license">The feature to checkout.</param>
		/// <param name="version">The version string to be validated.</param>
		/// <param name="cookie">The returned cookie representing the license.</param>
		/// <param name="failedLicense">Callback for any failed license checkouts within the group.</param>
		/// <param name="failedCheckout">Callback if a license group fails to initiate checkout.</param>
		/// <returns>Nothing if successful.  A string describing the error if it fails.</returns>
		public string CheckOutDeferred(string license, string version, out int cookie, FailedLicenseCallBack failedLicense,
			FailedCheckoutCallBack failedCheckout)
		{
			cookie = 0;
			string retVal = "";

			if (myServer != null)
			{
				try
				{
					_ISecServer myTempServer = (_ISecServer)myServer;

					// If Load was never called, myCallback is null and the handlers are dropped,
					// yet the checkout below still receives a null callback because myServer is
					// also null only in that case.
					if (myCallback != null)
					{
						myCallback.FailedLicense = failedLicense;
						myCallback.FailedCheckout = failedCheckout;
					}

					// Unlike CheckOut, the server's return value is discarded. An empty result
					// here only means the call did not throw, and later failures arrive through
					// the callbacks.
					myTempServer.CheckoutLicenseDeferred(license, version, out cookie, myCallback, 0);
				}
				catch
				{
					retVal = "Error calling SLM COM CheckOutDeferred function.";
				}
			}
			else
			{
				retVal = "SLM COM object has not been loaded.";
			}

			return retVal;
		}

		/// <summary>
		/// Validates that a particular license is in the pending or succeeded states.
		/// </summary>
		/// <param name="cookie">The cookie representing the license.</param>
		/// <returns>LicenseStatus enumeration indicating the status of the license.</returns>
		public LicenseStatus ValidateLicense(int cookie)
		{
			LicenseStatus retVal = LicenseStatus.NoLic;

			if (myServer != null)
			{
				try
				{				
					_ISecServer myTempServer = (_ISecServer)myServer;
					int status = 0;

					// The value 1 is passed through unchanged to the server's ValidateLicense.
					myTempServer.ValidateLicense(cookie, 1, out status);

					// Only pending and valid map to a usable state. Every other status, an
					// exception, or an unloaded server reports NoLic.
					switch (status)
					{
						case (int)_SEC_CHECKOUT_STATUS_TYPE.SEC_CO_PENDING :
						{
							retVal = LicenseStatus.Pending;
							break;
						}
						case (int)_SEC_CHECKOUT_STATUS_TYPE.SEC_CO_VALID :
						{
							retVal = LicenseStatus.Ok;
							break;
						}
						default:
						{
							retVal = LicenseStatus.NoLic;
							break;
						}
					}
				}
				catch
				{
					retVal = LicenseStatus.NoLic;
				}
			}

			return retVal;
		}

		/// <summary>
		/// This function checks in a license.
		/// </summary>
		/// <param name="cookie">The cookie to be checked back in</param>
		/// <returns>Nothing</returns>
		public void CheckIn(int cookie)
		{
			if (myServer != null)
			{
				try
				{
					_ISecServer myTempServer = (_ISecServer)myServer;
					// Failures are swallowed, so checking in an unknown or already released cookie
					// is silent.
					myTempServer.ReleaseLicense(cookie);
				}
				catch 
				{
				}
			}
		}

		/// <summary>
		/// This method is used to check a particular license without regard to whether it is
		/// already checked out.
		/// </summary>
		/// <param name="license">License string is the same format as passed to the Checkout method.</param>
		/// <param name="version">Version string is the same format that is passed to the Checkout method.</param>
		/// <returns></returns>
		public bool CheckLicense(string license, string version)
		{
			bool retVal = false;

			if (myServer != null)
			{
				try
				{
					// This goes through the ISLMUtility interface rather than _ISecServer. A
					// failed cast is caught and reported as false.
					retVal = ((ISLMUtility)myServer).CheckLicense(license, version);
				}
				catch
				{
					retVal = false;
				}
			}
			else
			{
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Returns a string specifying the location that the license is being served from.
		/// </summary>
		/// <param name="cookie">The cookie representing the license.</param>
		/// <returns>A string containing the server information.</returns>
		public string GetLicenseLocation(int cookie)
		{
			string retVal = "";

			if (myServer != null)
			{
				try
				{
					// Error text is returned in the same string as a real location, so callers
					// cannot tell them apart by type.
					retVal = ((ISLMUtility)myServer).GetLicenseLocation(cookie);
				}
				catch 
				{
					retVal = "Error calling SLM COM GetLicenseLocation function.";
				}
			}
			else
			{
				retVal = "SLM COM object has not been loaded.";
			}

			return retVal;
		}

		/// <summary>
		/// The method will pass the full vendor string back to the calling application. 
		/// </summary>
		/// <param name="cookie">The cookie representing the license.</param>
		/// <param name="version">Returned Vendor STRING Version -- 1st release == 1 (not 1.0!).  This value is hardcoded based on the particular SLM version used to compile.</param>
		/// <returns></returns>
		public string GetVendorInfo(int cookie, out int version)
		{
			version = 0;
			string retVal = "";

			if (myServer != null)
			{
				try
				{
					// version is zero whenever the COM call fails or the server is not loaded.
					retVal = myServer.InfoString(cookie, out version);
				}
				catch
				{
					retVal = "Error calling SLM COM GetVendorInfo function.";
				}
			}
			else
			{
				retVal = "SLM COM object has not been loaded.";
			}

			return retVal;
		}

		/// <summary>
		/// This method takes the output of the GetLastError method and translates it into a detailed error message.
		/// </summary>
		/// <param name="error">Return value from GetLastError method.</param>
		/// <returns></returns>
		public string GenerateErrorMessageFromLastError(string error)
		{
			string returnError = "";

			// A null error throws here. An empty string gives an empty result.
			if (error.Length > 0)
			{
				// Each line is expected as "<server> <code>", or "<something>:<flag> <text>" for
				// configuration entries. For example, "\nhost1 5\r" becomes server "host1" with
				// code 5.
				string[] tokens = error.Split(new char[]{'\r'});

				foreach (string token in tokens)
				{
					if (token != "")
					{
						int index = token.IndexOf(" ");
					
						if (index != -1)
						{
							string serverString = token.Substring(0, index);

							// Splitting on '\r' leaves the '\n' of a "\r\n" pair at the start of
							// the next token. This loop strips those leading newlines from the
							// server name. A token that begins with a space gives an empty server
							// string, and indexing it throws.
							while (serverString[0] == '\n')
							{
								serverString = serverString.Substring(1, serverString.Length - 1);
							}

							string errorString = token.Substring(index + 1, token.Length - index - 1);
							// A colon in the first word marks a configuration flag. Only the text
							// after the first colon is reported, and the error part of the token
							// is ignored.
							int configfile     = serverString.IndexOf(":");

							if (configfile != -1) // configfile information
							{
								returnError += "Configuration Flag: \"";

								string configString = 
									serverString.Substring(configfile + 1, serverString.Length - configfile - 1);

								returnError += configString;
								returnError += "\"\n";
							}
							else
							{
								returnError += "Server: \"";
								returnError += serverString;
		
								int errcode = 0;
								string errDesc;
	 						
								// int.Parse throws on a non-numeric code, and nothing in this
								// method catches it, so malformed input escapes to the caller. A
								// code of 0 adds only the quoted server name and a newline.
								errcode = int.Parse(errorString);

								if (errcode != 0)
								{
									returnError += "\" returned error: ";

									// GetLastError returns its own message text when the COM call
									// fails or the server is not loaded, so that text is appended
									// as though it described the code.
									errDesc = GetLastError(errcode);
								
									if (errDesc != "")
									{
										returnError += "\"";
										returnError += errDesc;
										returnError += "\"";
									}
									else
									{
										// This runs when the server has no text for the code. The
										// code is shown in hex and then in decimal, so 255 becomes
										// "0xFF 255".
										string err = String.Format("0x{0:X} {1}", errcode, errcode);
										returnError += err;
									}
									
									returnError += "\n";
								}
								else
								{
									returnError += "\"\n";
								}
							}
						}
					}
				}		
			}

			return returnError;
		}

		/// <summary>
		/// Takes an error code generated by SLM and translates it into a well-defined string.
		/// </summary>
		/// <param name="errcode">error code as returned by SLMCOM CheckOut function</param>
		/// <returns></returns>
		public string GetLastError(int errcode)
		{
			string retVal;

			if (myServer != null)
			{
				try
				{
					retVal = myServer.GetErrorString(errcode);
				}
				catch
				{
					retVal = "Error calling SLM COM GetLastError function.";
				}
			}
			else
			{
				retVal = "SLM COM object has not been loaded.";
			}
			
			return retVal;
		}

		/// <summary>
		/// Create a soft license.
		/// </summary>
		/// <param name="license">License string is as in Checkout method without qualifier information.</param>
		/// <param name="version">Version string is as in Checkout method.</param>
		/// <param name="versionNumber">Special vendor defined version number integer.</param>
		/// <param name="parentCookie">Soft licenses must be bound to either a capability license or a floating license.</param>
		/// <param name="cookie">Returned cookie for new soft license.</param>
		/// <returns></returns>
		public bool RegisterSoftLicense(string license, string version, int versionNumber, int parentCookie, out int cookie)
		{
			cookie = 0;
			bool retVal = false;

			if (myServer != null)
			{
				try
				{
					myServer.RegisterSoftLicense(license, version, versionNumber, parentCookie, out cookie);

					// A zero cookie from the server counts as failure even when the call does not
					// throw.
					if (cookie != 0)
					{
						retVal = true;
					}
				}
				catch
				{
					retVal = false;
				}
			}
			else
			{
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// You must revoke a soft license created by the RegisterSoftLicense method.
		/// </summary>
		/// <param name="cookie">Cookie as returned by the RegisterSoftLicense method.</param>
		public void RevokeSoftLicense(int cookie)
		{
			if (myServer != null)
			{
				try
				{
					myServer.RevokeSoftLicense(cookie);
				}
				catch 
				{
				}
			}
		}

		/// <summary>
		/// VM linking of library variable due to OLE server behavior.
		/// </summary>
		/// <param name="cookie">Cookie as returned by either CheckOut or RegisterSoftLicense method.</param>
		/// <returns></returns>
		public bool StopAuth(int cookie)
		{
			bool retVal = false;

			if (myServer != null)
			{
				try
				{
					myServer.StopAuth(cookie);
					// True only means the call did not throw. It says nothing about the state of
					// the license.
					retVal = true;
				}
				catch
				{
				}
			}
			else
			{
				retVal = false;
			}

			return retVal;
		}

		/// <summary>
		/// Checkin a list of licenses.
		/// </summary>
		/// <param name="cookies">Array of cookies to be checked back in</param>
		/// <returns></returns>
		private void BatchCheckIn(int[] cookies)
		{
			if (myServer != null)
			{
				try
				{
					_ISecServer myTempServer = (_ISecServer)myServer;

					// One failing release ends the loop, and the remaining cookies stay checked
					// out. A null array throws inside the try and is swallowed.
					for (int i = 0; i < cookies.Length; i++)
					{
						myTempServer.ReleaseLicense(cookies[i]);
					}
				}
				catch 
				{
				}
			}
		}

		/// <summary>
		/// Set the currently logged job number.
		/// </summary>
		/// <param name="number">Job number to be logged</param>
		/// <returns></returns>
		private bool SetJob(int number)
		{
			return false;
		}

		/// <summary>
		/// Set the location where the user is at.
		/// </summary>
		/// <param name="location">Location user is at</param>
		/// <returns></returns>
		private bool SetLocation(int location)
		{
			return false;
		}

		/// <summary>
		/// Set the department that the user is working for.
		/// </summary>
		/// <param name="department">The user's department</param>
		/// <returns></returns>
		private bool SetDepartment(int department)
		{
			return false;
		}

		/// <summary>
		/// Issue a client commute command to the floating license server machine. 
		/// </summary>
		/// <param name="server">Server to commute to.</param>
		/// <param name="licenses">Array of licenses in the format that they were specified in Checkout method.</param>
		/// <param name="days">Specify the number of days that the borrow is good.</param>
		/// <param name="mode">Count or Available</param>
		/// <returns></returns>
		private string Commute(string server, string[] licenses, int days, LicenseMode mode)
		{
			return "";
		}

		/// <summary>
		/// The UnCommute method causes the library to communicate with the floating license server machine.
		/// </summary>
		/// <param name="server">Server to uncommute from.</param>
		/// <param name="licenses">Array of licenses.</param>
		/// <param name="days">Specify the number of days that the borrow is good.</param>
		/// <param name="mode">Count or Available</param>
		/// <returns></returns>
		private string UnCommute(string server, string[] licenses, int days, LicenseMode mode)
		{
			return "";
		}

		/// <summary>
		/// Returns a list of the broadcasting servers.
		/// </summary>
		/// <returns></returns>
		private string[] GetBroadcastServerList()
		{
			return null;
		}

		/// <summary>
		/// Gets a list of the servers that we are configured to use.
		/// </summary>
		/// <returns></returns>
		private bool GetConfiguredServerList(out string[] forceservers, out string[] servers)
		{
			forceservers = null;
			servers = null;
			return false;
		}

		/// <summary>
		/// Returns a list of licenses a floating license server is configured to serve.
		/// </summary>
		/// <param name="server">Server name.</param>
		/// <returns></returns>
		private string[] GetServerLicenseList(string server)
		{
			return null;
		}
	}
}
