namespace SLM
{
	/// <summary>
	/// State of a checked-out licence.
	/// </summary>
	public enum LicenseStatus
	{
		NoLic,
		Pending,
		Ok
	}

	/// <summary>
	/// How a commuted licence is counted.
	/// </summary>
	public enum LicenseMode
	{
		Count,
		Available
	}

	/// <summary>
	/// Called when a licence of a deferred group fails.
	/// </summary>
	public delegate void FailedLicenseCallBack(int cookie, string error);

	/// <summary>
	/// Called when a deferred group fails to start its checkout.
	/// </summary>
	public delegate void FailedCheckoutCallBack(int cookie, string error);
}
