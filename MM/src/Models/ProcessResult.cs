/*
 * Carries an operation's outcome, message and CSS class, together with the computer and task names
 * it concerns.
 */
namespace MM.Models
{
	public class ProcessResult
	{
		#region Properties
		public bool Successful { get; set; }
		public string cssClass { get; set; }
		public string Message { get; set; }
		public string MMComputerName { get; set; }
		public string TaskName { get; set; }
		#endregion
	}
}
