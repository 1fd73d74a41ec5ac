using System.Diagnostics;

namespace MM.Models
{
	public class Core
	{
		/// <summary>
		/// Writes an information entry to the Application log; Quarovel.CreateErrorEventLog writes its
		/// errors through the same WriteEntry.
		/// </summary>
		public static void CreateEventLog(string eventInfo, int eventNumber)
		{
			WriteEntry(eventInfo, EventLogEntryType.Information, eventNumber);
		}

		internal static void WriteEntry(string eventInfo, EventLogEntryType entryType, int eventNumber)
		{
			string eventLog = "Application";
			string eventSource = "AzMMScheduler";
			if (!EventLog.SourceExists(eventSource))
			{
				EventLog.CreateEventSource(eventSource, eventLog);
			} // Create the event source if it does not exist
			EventLog.WriteEntry(eventSource, eventInfo, entryType, eventNumber);
		}
	}
}
