/*
 * Reads, creates and changes maintenance tasks in the Task Scheduler folder "AzureMM". Each task
 * runs AzMM.exe with a quoted rule list, a duration in minutes, a quoted comment, a quoted
 * category and a start or end flag. ScheduleMM2012 registers one task per call, so a scheduled
 * window is a pair of tasks whose names differ only in a " -  Start" or " -  End" suffix.
 * ModifyScheduleMM depends on that naming to act on both tasks. GetMMSchedulesMM and StopMM split
 * the stored action text back into tokens to recover the rule list and the duration.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32.TaskScheduler;
using MM;
using MM.Models;

namespace MM.Models
{
    public class MMSchedule
    {
        public Guid ScheduleId { get; set; }

        [DisplayName("Schedules:")]
        public string ScheduleName { get; set; }

        [DisplayName("Enabled:")]
        public bool IsEnabled { get; set; }

        [DisplayName("Next Runtime:")]
        public string NextRunTime { get; set; }

        [DisplayName("Last Runtime:")]
        public string LastRunTime { get; set; }

        /// <summary>
        /// Holds the text of the task's first trigger.
        /// </summary>
        [DisplayName("Schedule:")]

        public string Schedule { get; set; }

        [DisplayName("Duration:")]
        public int Duration { get; set; }


        /// <summary>
        /// Holds rule display names in the form " (name1): (name2)", built from the rule list
        /// stored in the task action.
        /// </summary>
        [DisplayName("Objects:")]
        [DataType(DataType.MultilineText)]
        public string Objects { get; set; }

        [DisplayName("Comments:")]
        public string Comments { get; set; }

        [DisplayName("Status:")]
        public string Status { get; set; }

        /// <summary>
        /// Returns one display row for each task in the folder whose name equals id. The list is
        /// empty when no task matches.
        /// </summary>
        public static List<MMSchedule> GetMMSchedulesMM(string id, AADToken aadToken)
        {
            var theSchedules = new List<MMSchedule>();
            var ts = new TaskService();
            var taskFolder = ts.GetFolder("AzureMM");

            foreach (var task in taskFolder.Tasks)
            {
                if (task.Name == id)
                {
                    var NextRuntime = task.NextRunTime.ToString(SiteGlobal.DateFormat);
                    var LastRuntime = task.LastRunTime.ToString(SiteGlobal.DateFormat);
                    // The default DateTime value, once formatted with SiteGlobal.DateFormat, can
                    // match any of these strings; such a time is shown as Never.
                    if (NextRuntime == "1/1/0001 12:00:00 AM" || NextRuntime == "01/01/0001 00:00" || NextRuntime == "01/01/0001 12:00 AM")
                    { NextRuntime = "Never"; }
                    if (LastRuntime == "1/1/0001 12:00:00 AM" || LastRuntime == "01/01/0001 00:00" || LastRuntime == "01/01/0001 12:00 AM") { LastRuntime = "Never"; }
                    var exec = task.Definition.Actions[0].ToString();
                    var arguments = "";
                    var rules = "";

                    // Splits the action text into tokens. A token is either a double-quoted run,
                    // quotes included, or a run of non-space characters.
                    var paramList = Regex.Matches(exec, @"[\""].+?[\""]|[^ ]+")
                     .Cast<Match>()
                     .Select(m => m.Value)
                      .ToList();
                    var duration = 0;
                    // The token positions depend on the action's leading text. When the third
                    // token is "Maintenance", the rule list and duration are at indexes 5 and 6;
                    // otherwise they are at 7 and 8.
                    if (paramList[2] == "Maintenance")
                    {
                        // The rule token is written as "a:b:" (see ScheduleMM2012). Removing the
                        // quotes and the trailing colon leaves "a:b".
                        rules = paramList[5].Replace("\"", "").TrimEnd(':');
                        duration = Convert.ToInt32(paramList[6]);
                    }
                    else
                    {
                        rules = paramList[7].Replace("\"", "").TrimEnd(':');
                        duration = Convert.ToInt32(paramList[8]);
                    }

                    // Each non-empty rule id is looked up and rendered by name. For example, "a:b"
                    // with names A and B becomes " (A): (B):" and, after the trim below, " (A):
                    // (B)".
                    var ruleList = rules.Split(':').ToList();
                    foreach (var r in ruleList)
                    {
                        if (!string.IsNullOrEmpty(r))
                        {
                            var theRule = ScheduleQueryRule.GetScheduleRule(r, aadToken);
                            arguments = arguments + " (" + theRule.name + "):";
                        }
                    }
                    arguments = arguments.TrimEnd(':');
                    theSchedules.Add(new MMSchedule
                    {
                        ScheduleName = task.Name,
                        IsEnabled = task.Enabled,
                        NextRunTime = NextRuntime,
                        LastRunTime = LastRuntime,
                        Duration = duration,
                        Comments = task.Definition.RegistrationInfo.Description,
                        Objects = arguments,
                        Status = task.State.ToString(),
                        Schedule = task.Definition.Triggers[0].ToString()
                    });
                }
            }
            return theSchedules;
        }

        /// <summary>
        /// Maps the codes 1, 4, 8 and 16 to Once, Daily, Weekly and Monthly; any other value gives
        /// "None".
        /// </summary>
        public static string GetFrequencyType(int freqType)
        {
            var result = "None";
            switch (freqType)
            {
                case 1: result = "Once"; break;
                case 4: result = "Daily"; break;
                case 8: result = "Weekly"; break;
                case 16: result = "Monthly"; break;
            }
            return result;
        }

        /// <summary>
        /// Builds a drop-down list that starts with a blank item, followed by one item per start
        /// task.
        /// </summary>
        public static List<System.Web.Mvc.SelectListItem> GetMMSchedulesListMM()
        {
            List<System.Web.Mvc.SelectListItem> theSchedules = new List<System.Web.Mvc.SelectListItem>();
            var ts = new TaskService();
            var taskFolder = ts.GetFolder("AzureMM");

            theSchedules.Add(new System.Web.Mvc.SelectListItem
            {
                Text = "",
                Value = ""
            });
            foreach (var task in taskFolder.Tasks)
            {
                // Only the start task of each pair is listed, so each scheduled window appears
                // once.
                if (task.Name.Contains("Maintenance Mode") && task.Name.Contains("Start"))
                {
                    // The item's text is the name up to its last "Maintenance Mode" plus that
                    // label; the value is the full task name, which ModifyScheduleMM expects.
                    var partName = task.Name.Substring(0, task.Name.LastIndexOf("Maintenance Mode"));
                    partName += "Maintenance Mode ";
                    theSchedules.Add(new System.Web.Mvc.SelectListItem
                    {
                        Text = partName,
                        Value = task.Name
                    });
                }
            }
            return theSchedules;
        }

        /// <summary>
        /// Applies Delete, Stop, Disable or Enable to the task named ObjectID and, except for Stop,
        /// to its paired end task. If no task matches or the action is not one of these, the
        /// message reports "Test".
        /// </summary>
        public static ProcessResult ModifyScheduleMM(string ObjectID, string MMAction, AADToken aadToken)
        {
            var theResult = new ProcessResult();
            var ts = new TaskService();
            var taskFolder = ts.GetFolder("AzureMM");
            var TheAction = "Test";

            var startMM = "Start";
            // TrimEnd removes any trailing characters from the set S, t, a, r rather than the
            // word. For example, "X - Maintenance Mode - c -  Start" loses "Start", stops at the
            // space, and becomes "X - Maintenance Mode - c -  End".
            var endtMM = ObjectID.TrimEnd(startMM.ToCharArray());
            endtMM += "End";

            foreach (var task in taskFolder.Tasks)
            {
                if (task.Name == ObjectID)
                {
                    switch (MMAction)
                    {
                        case "Delete": ts.GetFolder("AzureMM").DeleteTask(task.Name, true); TheAction = "Deleted"; break;
                        // Stop leaves the tasks in place and calls StopMM, which enables the alert
                        // rules again.
                        case "Stop": StopMM(ObjectID, aadToken); TheAction = "Stopped"; break;
                        case "Disable": task.Enabled = false; TheAction = "Disabled"; break;
                        case "Enable": task.Enabled = true; TheAction = "Enabled"; break;
                    }
                }
                if (task.Name == endtMM)
                {
                    switch (MMAction)
                    {
                        case "Delete": ts.GetFolder("AzureMM").DeleteTask(task.Name, true); TheAction = "Deleted"; break;
                        case "Disable": task.Enabled = false; TheAction = "Disabled"; break;
                        case "Enable": task.Enabled = true; TheAction = "Enabled"; break;
                    }
                }
            }
            // LastIndexOf returns -1 when ObjectID lacks "Maintenance Mode", and Substring then
            // throws.
            var partName = ObjectID.Substring(0, ObjectID.LastIndexOf("Maintenance Mode"));
            theResult.Message = "<strong>" + partName + "Maintenance Mode </strong> " + TheAction + " Successfully";
            theResult.Successful = true;


            return theResult;
        }

        /// <summary>
        /// Finds the task named ObjectID, recovers its rule list from the action text, and calls
        /// ScheduleQueryRule.ModifyAlerts with "Enable" for each rule.
        /// </summary>
        public static void StopMM(string ObjectID, AADToken aadToken)
        {
            var ts = new TaskService();
            var taskFolder = ts.GetFolder("AzureMM");

            foreach (var task in taskFolder.Tasks)
            {
                if (task.Name == ObjectID)
                {
                    var exec = task.Definition.Actions[0].ToString();
                    var paramList = Regex.Matches(exec, @"[\""].+?[\""]|[^ ]+")
                     .Cast<Match>()
                     .Select(m => m.Value)
                      .ToList();
                    // The token positions are chosen the same way as in GetMMSchedulesMM. Here
                    // only commas are trimmed, so a trailing colon leaves an empty last item,
                    // which the loop skips.
                    var rules = (paramList[2] == "Maintenance" ? paramList[5] : paramList[7]).Replace("\"", "").TrimEnd(',');
                    var ruleList = rules.Split(':').ToList();
                    foreach (var r in ruleList)
                    {
                        if (!string.IsNullOrEmpty(r))
                        {
                            ScheduleQueryRule.ModifyAlerts(aadToken, r, "Enable");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates the request, builds one trigger from Schedule.Recurrence, and registers a task
        /// named after the first rule. The task fires at the start time when startOrEnd is "start",
        /// and at the end time otherwise. It writes back into rules.Schedule (Recurrence and
        /// Comment), so a second call for the same request reuses those values. Returns the
        /// registered task name.
        /// </summary>
        public static string ScheduleMM2012(MMObjects rules, string startOrEnd, bool Instant, AADToken aadToken)
        {
            if (rules.ObjectsForMm == null) { throw new Exception("  Please Select Some Rules"); }
            var username = SiteGlobal.User;
            var password = SiteGlobal.Sonic;
            // The rule ids are joined with colons and always end with one, e.g. ["a","b"] becomes
            // "a:b:". The parsers in this class rely on that form.
            var paramList = string.Join(":", rules.ObjectsForMm);
            paramList += ":";
            var theStart = DateTime.ParseExact(rules.Schedule.StartTime.ToString(), SiteGlobal.DateFormat, null);
            var theEnd = DateTime.ParseExact(rules.Schedule.EndTime.ToString(), SiteGlobal.DateFormat, null);
            // Only the start call checks that the start time is in the future; the instant path
            // registers just the end task, so a past start passes.
            if (startOrEnd == "start" && theStart < DateTime.Now) { throw new Exception("  Start Time has already passed"); }
            TimeSpan duration;
            duration = theEnd - theStart;
            // Convert.ToInt32 rounds the minutes. For example, 10:00 to 11:30 gives 90. A span
            // under half a minute rounds to 0 and is rejected.
            var durationMinutes = Convert.ToInt32(duration.TotalMinutes);
            if (durationMinutes < 1) { throw new Exception("  End Time: must be after Start Time:"); }

            var recurTypeName = "";
            var ruleList = rules.ObjectsForMm.ToList();
            var scheduleName = ScheduleQueryRule.GetScheduleRule(ruleList[0], aadToken).name;
            // A monthly request with RadioMonth "OnMonth" becomes recurrence 4, the day-of-week
            // form. Since this changes rules.Schedule, the later end call takes branch 4 directly.
            if (rules.Schedule.Recurrence == 3) { if (rules.Schedule.RadioMonth == "OnMonth") { rules.Schedule.Recurrence = 4; } }
            // With three rules, the name becomes "FirstName (+ 2 Additional)".
            if (ruleList.Count > 1) { scheduleName = scheduleName + " (+ " + (ruleList.Count - 1).ToString() + " Additional)"; }
            // Get the service on the local machine
            var ts = new TaskService();
            var td = ts.NewTask();
            td.Principal.RunLevel = TaskRunLevel.Highest;
            if (rules.Schedule.Recurrence == 0) //One Time
            {
                var t = new TimeTrigger();
                if (startOrEnd == "start")
                {
                    t.StartBoundary = theStart;
                    // A one-time trigger gets an end boundary one day after its firing time. That
                    // makes the check below mark the task for deletion after it expires.
                    t.EndBoundary = theStart.AddDays(1);
                }
                else
                {
                    t.StartBoundary = theEnd;
                    t.EndBoundary = theEnd.AddDays(1);
                }
                td.Triggers.Add(t); t.Enabled = true;
            }
            else if (rules.Schedule.Recurrence == 1) //Daily
            {
                recurTypeName = " - Daily";
                var t = new DailyTrigger(1);
                if (startOrEnd == "start") { t.StartBoundary = theStart; }
                else { t.StartBoundary = theEnd; }
                // DailyDays becomes the repeat interval, so 2 means every other day.
                t.DaysInterval = (short)rules.Schedule.DailyDays;
                if (rules.Schedule.EndRecurrence != null)
                {
                    t.EndBoundary = DateTime.ParseExact(rules.Schedule.EndRecurrence, SiteGlobal.DateFormat, null);
                    // The recurrence must not end before the window's end time; otherwise the last
                    // end task could never run after its start.
                    if (t.EndBoundary < theEnd) { throw new Exception("  End Recurrence must be greater than End Time"); }
                }
                td.Triggers.Add(t); t.Enabled = true;
            }
            else if (rules.Schedule.Recurrence == 2) //Weekly
            {
                recurTypeName = " - Weekly";
                List<DaysOfTheWeek> daysList = new List<DaysOfTheWeek>();
                foreach (var d in rules.Schedule.SelectedWeeklyDaysArr)
                { daysList.Add(GetWeeklyDayEnum(d)); }
                var t = new WeeklyTrigger(DaysOfTheWeek.Sunday, 1);
                // The selected day codes (1 to 64, see GetWeeklyDayEnum) are combined into one
                // flags value. An empty selection makes Aggregate throw.
                t.DaysOfWeek = daysList.Aggregate((i, day) => i | day);
                if (startOrEnd == "start") { t.StartBoundary = theStart; }
                else { t.StartBoundary = theEnd; }
                t.WeeksInterval = (short)rules.Schedule.WeeklyWeeks;
                if (rules.Schedule.EndRecurrence != null)
                {
                    t.EndBoundary = DateTime.ParseExact(rules.Schedule.EndRecurrence, SiteGlobal.DateFormat, null);
                    if (t.EndBoundary < theEnd) { throw new Exception("  End Recurrence must be greater than End Time"); }
                }
                td.Triggers.Add(t); t.Enabled = true;
            }
            else if (rules.Schedule.Recurrence == 3) //Monthly
            {
                var t = new MonthlyTrigger(1, MonthsOfTheYear.AllMonths);
                if (startOrEnd == "start") { t.StartBoundary = theStart; }
                else { t.StartBoundary = theEnd; }
                if (rules.Schedule.EndRecurrence != null)
                {
                    t.EndBoundary = DateTime.ParseExact(rules.Schedule.EndRecurrence, SiteGlobal.DateFormat, null);
                    if (t.EndBoundary < theEnd) { throw new Exception("  End Recurrence must be greater than End Time"); }
                }
                // Fires on the single day of the month given by MonthlyDay, in every month.
                int[] someDays = new int[] { rules.Schedule.MonthlyDay };
                t.DaysOfMonth = someDays;
                t.MonthsOfYear = MonthsOfTheYear.AllMonths;
                td.Triggers.Add(t); t.Enabled = true;
                recurTypeName = " - Monthly";
            }
            else if (rules.Schedule.Recurrence == 4) //On Monthly Week
            {
                var t = new MonthlyDOWTrigger(DaysOfTheWeek.Sunday, MonthsOfTheYear.AllMonths, WhichWeek.FirstWeek);
                if (startOrEnd == "start") { t.StartBoundary = theStart; }
                else { t.StartBoundary = theEnd; }
                if (rules.Schedule.EndRecurrence != null)
                {
                    t.EndBoundary = DateTime.ParseExact(rules.Schedule.EndRecurrence, SiteGlobal.DateFormat, null);
                    if (t.EndBoundary < theEnd) { throw new Exception("  End Recurrence must be greater than End Time"); }
                }
                t.MonthsOfYear = MonthsOfTheYear.AllMonths;
                // OnMonthlyWeekOfMonth uses flag codes (1, 2, 4, 8, 16), while OnMonthlyWeekDay
                // uses ordinals 1 to 7.
                t.WeeksOfMonth = GetWeekEnum(rules.Schedule.OnMonthlyWeekOfMonth);
                t.DaysOfWeek = GetMonthlyDayEnum(rules.Schedule.OnMonthlyWeekDay);
                td.Triggers.Add(t); t.Enabled = true;
                recurTypeName = " - Monthly";
            }
            // A missing comment gets a random 8-digit number. Because it is stored back on the
            // schedule, the start and end tasks share the same name suffix and description.
            if (string.IsNullOrEmpty(rules.Schedule.Comment)) { rules.Schedule.Comment = new Random().Next(10000000, 99999999).ToString(); }

            var taskName = " ";
            if (Instant) { taskName = scheduleName + " - " + durationMinutes.ToString() + " minutes InstantMM" + recurTypeName + " - " + rules.Schedule.Comment; }
            else { taskName = scheduleName + " - " + durationMinutes.ToString() + " minutes Maintenance Mode" + recurTypeName + " - " + rules.Schedule.Comment; }
            // A JobName replaces the whole generated name, e.g. "Nightly - Maintenance Mode".
            if (rules.Schedule.JobName != null) { taskName = rules.Schedule.JobName + " - Maintenance Mode"; }
            // Replaces the characters ? / \ : * " < > | with spaces, so the name can be registered
            // as a task name.
            taskName = Regex.Replace(taskName, @"[?\/:*\""<>|]", " ");
            taskName = taskName.Trim();
            // The name is cut to 229 characters before the " -  Start" or " -  End" suffix is
            // added, so the suffix is always kept.
            if (taskName.Length > 229) { taskName = taskName.Substring(0, 229); }

            var executable = System.Environment.GetEnvironmentVariable("programfiles") + "\\Azure Maintenance Mode Scheduler" + "\\AzMM.exe";
            // Builds the argument line: the quoted rule list, the minutes, then the quoted
            // comment, category and start or end flag. The duration therefore follows the rule
            // token, which the parsers rely on.
            var parameters = " \"" + QuotedArgumentText(paramList) + "\" " + durationMinutes.ToString() + " \"" + QuotedArgumentText(rules.Schedule.Comment) + "\" " + "\"" + QuotedArgumentText(rules.Schedule.Category) + "\" " + "\"" + startOrEnd + "\" ";

            td.RegistrationInfo.Description = rules.Schedule.Comment;
            td.Actions.Add(new ExecAction(executable, parameters, null));
            td.Settings.ExecutionTimeLimit = new TimeSpan(2, 30, 0);
            td.Settings.DisallowStartIfOnBatteries = false;
            td.Settings.StopIfGoingOnBatteries = false;
            td.Settings.IdleSettings.StopOnIdleEnd = false;
            // If a run is still going when the task fires again, the running instance is stopped.
            td.Settings.MultipleInstances = TaskInstancesPolicy.StopExisting;
            var isDateRange = false;
            foreach (var t in td.Triggers)
            {
                // A trigger has an end boundary whenever it is not DateTime.MaxValue. One-time
                // triggers always set one, and recurring triggers set one only when EndRecurrence
                // is given.
                if (t.EndBoundary != DateTime.MaxValue) { isDateRange = true; }
            }
            // Such tasks are set to be deleted seven days after they expire.
            if (isDateRange) { td.Settings.DeleteExpiredTaskAfter = TimeSpan.FromDays(7); }
            if (!Instant)

            {
                // Non-instant tasks get a suffix, which ModifyScheduleMM and GetMMSchedulesListMM
                // match on.
                if (startOrEnd == "start") { taskName += " -  Start"; }
                else { taskName += " -  End"; }
            }
            // Registers the task as SiteGlobal.User, using SiteGlobal.Sonic as the password.
            // CreateOrUpdate replaces an existing task of the same name.
            ts.GetFolder("AzureMM").RegisterTaskDefinition(taskName, td, TaskCreation.CreateOrUpdate, username, password, TaskLogonType.Password);

            return taskName;
        }

        /// <summary>
        /// Removes double quotes and doubles any trailing backslashes, so the quote that follows in
        /// the argument line is not read as escaped. For example, "C:\dir\" becomes "C:\dir\\". A
        /// null value returns null, which concatenates as empty text.
        /// </summary>
        private static string QuotedArgumentText(string value)
        {
            if (value == null) { return null; }
            value = value.Replace("\"", "");
            var trailingBackslashes = value.Length - value.TrimEnd('\\').Length;
            return value + new string('\\', trailingBackslashes);
        }

        /// <summary>
        /// Maps the codes 1, 2, 4, 8 and 16 to the first, second, third, fourth and last week; any
        /// other value gives all weeks.
        /// </summary>
        public static WhichWeek GetWeekEnum(int weekOfMonth)
        {
            WhichWeek weekOfMonthEnum = WhichWeek.AllWeeks;
            switch (weekOfMonth)
            {
                case 1: weekOfMonthEnum = WhichWeek.FirstWeek; break;
                case 2: weekOfMonthEnum = WhichWeek.SecondWeek; break;
                case 4: weekOfMonthEnum = WhichWeek.ThirdWeek; break;
                case 8: weekOfMonthEnum = WhichWeek.FourthWeek; break;
                case 16: weekOfMonthEnum = WhichWeek.LastWeek; break;
            }
            return weekOfMonthEnum;
        }

        /// <summary>
        /// Takes bit codes 1 to 64 for Sunday to Saturday; an unknown code gives Sunday.
        /// </summary>
        public static DaysOfTheWeek GetWeeklyDayEnum(int dayOfWeek)
        {
            DaysOfTheWeek dayOfWeekEnum = DaysOfTheWeek.Sunday;
            switch (dayOfWeek)
            {
                case 1: dayOfWeekEnum = DaysOfTheWeek.Sunday; break;
                case 2: dayOfWeekEnum = DaysOfTheWeek.Monday; break;
                case 4: dayOfWeekEnum = DaysOfTheWeek.Tuesday; break;
                case 8: dayOfWeekEnum = DaysOfTheWeek.Wednesday; break;
                case 16: dayOfWeekEnum = DaysOfTheWeek.Thursday; break;
                case 32: dayOfWeekEnum = DaysOfTheWeek.Friday; break;
                case 64: dayOfWeekEnum = DaysOfTheWeek.Saturday; break;
            }
            return dayOfWeekEnum;
        }
        /// <summary>
        /// Takes ordinals 1 to 7 for Sunday to Saturday; an unknown value gives Sunday.
        /// </summary>
        public static DaysOfTheWeek GetMonthlyDayEnum(int dayOfWeek)
        {
            DaysOfTheWeek dayOfWeekEnum = DaysOfTheWeek.Sunday;
            switch (dayOfWeek)
            {
                case 1: dayOfWeekEnum = DaysOfTheWeek.Sunday; break;
                case 2: dayOfWeekEnum = DaysOfTheWeek.Monday; break;
                case 3: dayOfWeekEnum = DaysOfTheWeek.Tuesday; break;
                case 4: dayOfWeekEnum = DaysOfTheWeek.Wednesday; break;
                case 5: dayOfWeekEnum = DaysOfTheWeek.Thursday; break;
                case 6: dayOfWeekEnum = DaysOfTheWeek.Friday; break;
                case 7: dayOfWeekEnum = DaysOfTheWeek.Saturday; break;
            }
            return dayOfWeekEnum;
        }
    }
}
