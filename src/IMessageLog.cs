namespace BelneLia.Components.Utilities
{
	/// <summary>
	/// Types of logged messages.
	/// </summary>
	public enum MessageLogType
	{
		Normal,
		Fine,
		Debug,
		InformationEvent,
		WarningEvent,
		ErrorEvent,
		Error,
		ERROR,
		LogError,
		LogFailure,
		FATAL
	}

	/// <summary>
	/// Log that messages are added to.
	/// </summary>
	public interface IMessageLog
	{
		void Add(MessageLogType messageType, string message);
	}
}
