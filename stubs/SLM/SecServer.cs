// Stand-in for the licence server's interop types that SLM.CSecServer calls. There is no licence
// server here: it always refuses. No checkout, validation, soft licence or licence check succeeds.
namespace SLM
{
	public enum _SEC_CHECKOUT_STATUS_TYPE
	{
		SEC_CO_PENDING = 1,
		SEC_CO_VALID = 2,
		SEC_CO_FAILED = 3
	}

	public interface ISecCallback
	{
		void CheckoutFail(int cookie, string error);
		void LicenseFail(int cookie, string error);
	}

	public interface _ISecServer
	{
		string CheckoutLicense(string license, string version, out int cookie, ISecCallback callback, int flags);
		string CheckoutLicenseDeferred(string license, string version, out int cookie, ISecCallback callback, int flags);
		void ValidateLicense(int cookie, int flags, out int status);
		void ReleaseLicense(int cookie);
	}

	public interface ISLMUtility
	{
		bool CheckLicense(string license, string version);
		string GetLicenseLocation(int cookie);
	}

	public class _CSecServer : _ISecServer, ISLMUtility
	{
		const int NoLicence = 1;
		static readonly string Refusal = "localhost " + NoLicence + "\r";

		public string CheckoutLicense(string license, string version, out int cookie, ISecCallback callback, int flags)
		{
			cookie = 0;
			return Refusal;
		}

		public string CheckoutLicenseDeferred(string license, string version, out int cookie, ISecCallback callback, int flags)
		{
			cookie = 0;
			if (callback != null)
			{
				callback.CheckoutFail(cookie, Refusal);
			}
			return Refusal;
		}

		public void ValidateLicense(int cookie, int flags, out int status)
		{
			status = (int)_SEC_CHECKOUT_STATUS_TYPE.SEC_CO_FAILED;
		}

		public void ReleaseLicense(int cookie)
		{
		}

		public bool CheckLicense(string license, string version)
		{
			return false;
		}

		public string GetLicenseLocation(int cookie)
		{
			return "";
		}

		public string InfoString(int cookie, out int version)
		{
			version = 0;
			return "";
		}

		public string GetErrorString(int errcode)
		{
			return errcode == NoLicence ? "No licence is available." : "";
		}

		public void RegisterSoftLicense(string license, string version, int versionNumber, int parentCookie, out int cookie)
		{
			cookie = 0;
		}

		public void RevokeSoftLicense(int cookie)
		{
		}

		public void StopAuth(int cookie)
		{
		}
	}
}
