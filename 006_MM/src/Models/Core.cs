namespace MM.Models
{
	public class Core
	{
		/// <summary>
		/// Writes an information entry to the Application log, the way Quarovel.CreateErrorEventLog
		/// writes its errors.
		/// </summary>
		public static void CreateEventLog(string eventInfo, int eventNumber)
		{
			string eventLog = "Application";
			string eventSource = "AzMMScheduler";
			if (!System.Diagnostics.EventLog.SourceExists(eventSource))
			{
				System.Diagnostics.EventLog.CreateEventSource(eventSource, eventLog);
			} // Create the event source if it does not exist
			System.Diagnostics.EventLog.WriteEntry(eventSource, eventInfo, System.Diagnostics.EventLogEntryType.Information, eventNumber);
		}
	}
}
