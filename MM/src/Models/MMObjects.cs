/*
 * Turns a maintenance request (rule names plus schedule) into scheduled tasks through
 * MMSchedule.ScheduleMM2012, and returns a ProcessResult whose HTML message names the schedule.
 */
using MM;
using MM.Models;
using System;

namespace MM.Models
{
    /// <summary>
    /// Maintenance Object
    /// </summary>
    public class MMObjects
    {
        public string[] ObjectsForMm { get; set; }
        public ScheduleInfo Schedule { get; set; }
    public string ObjectParmeter { get; set; }
        public string ObjectID { get; set; }

        public static ProcessResult DoMaintenance(MMObjects objects, bool Instant, AADToken aadToken)
        {
            var theResult = new ProcessResult();

            // An instant request registers only the end task, so maintenance starts now and stops
            // at the end time. That name carries no Start/End suffix, so the label is cut at
            // "InstantMM".
            if (Instant)
            {
                theResult.TaskName = MMSchedule.ScheduleMM2012(objects, "end", Instant, aadToken);
                var partName = theResult.TaskName.Substring(0, theResult.TaskName.LastIndexOf("InstantMM"));
                theResult.Message = "<strong>" + partName + "Instant Maintenance Mode </strong>Started Successfully";
                theResult.Successful = true;
            }
            else
            {
                // The start task is registered first, and it rejects a start time that has already
                // passed. TaskName then keeps the end task's name; for example "X - Maintenance
                // Mode -  End" yields "X - ".
                theResult.TaskName = MMSchedule.ScheduleMM2012(objects, "start", Instant, aadToken);
                theResult.TaskName = MMSchedule.ScheduleMM2012(objects, "end", Instant, aadToken);
                var partName = theResult.TaskName.Substring(0, theResult.TaskName.LastIndexOf("Maintenance Mode"));
                theResult.Message = "<strong>" + partName + "Maintenance Mode </strong>Scheduled Successfully";
                theResult.Successful = true;
            }
            return theResult;
        }
    }
}
