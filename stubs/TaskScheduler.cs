// Stand-in for Microsoft.Win32.TaskScheduler (the Windows Task Scheduler), which doesn't run under
// Mono. Only the members that MMSchedule calls. Each task is kept as one file in a folder per task
// folder, under $TASKSCHEDULER_DIR (default ~/.local/share/TaskScheduler), so later requests and a
// restart see it. Nothing runs the tasks here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;

namespace Microsoft.Win32.TaskScheduler
{
    [Flags]
    public enum DaysOfTheWeek : short { Sunday = 1, Monday = 2, Tuesday = 4, Wednesday = 8, Thursday = 16, Friday = 32, Saturday = 64, AllDays = 127 }

    [Flags]
    public enum MonthsOfTheYear : short { January = 1, February = 2, March = 4, April = 8, May = 16, June = 32, July = 64, August = 128, September = 256, October = 512, November = 1024, December = 2048, AllMonths = 4095 }

    [Flags]
    public enum WhichWeek : short { FirstWeek = 1, SecondWeek = 2, ThirdWeek = 4, FourthWeek = 8, LastWeek = 16, AllWeeks = 31 }

    public enum TaskRunLevel { LUA, Highest }
    public enum TaskCreation { Create = 2, Update = 4, CreateOrUpdate = 6 }
    public enum TaskLogonType { None, Password, S4U, InteractiveToken, Group, ServiceAccount }
    public enum TaskInstancesPolicy { Parallel, Queue, IgnoreNew, StopExisting }
    public enum TaskState { Unknown, Disabled, Queued, Ready, Running }

    public class TaskService
    {
        internal static readonly string Root = Environment.GetEnvironmentVariable("TASKSCHEDULER_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "TaskScheduler");

        public TaskFolder GetFolder(string folderName) { return new TaskFolder(Path.Combine(Root, folderName)); }

        public TaskDefinition NewTask() { return new TaskDefinition(); }
    }

    public class TaskFolder
    {
        private readonly string dir;

        internal TaskFolder(string dir) { this.dir = dir; }

        /// <summary>The folder as it is now; a list, so deleting inside a loop over it is safe.</summary>
        public List<Task> Tasks
        {
            get
            {
                if (!Directory.Exists(dir)) { return new List<Task>(); }
                return Directory.GetFiles(dir, "*.xml").OrderBy(f => f, StringComparer.Ordinal).Select(Task.Load).ToList();
            }
        }

        /// <summary>
        /// In this stub, createType, userId, password and logonType are ignored. The file is always
        /// written with Enabled set to true, and it replaces any task of the same name. The real
        /// method passes these values to the Task Scheduler, which uses them to choose between
        /// create and update and to pick the account the task runs under.
        /// </summary>
        public Task RegisterTaskDefinition(string path, TaskDefinition definition, TaskCreation createType, string userId, string password, TaskLogonType logonType)
        {
            Directory.CreateDirectory(dir);
            var task = new Task { Name = path, File = Path.Combine(dir, path + ".xml"), Data = new TaskFile { Enabled = true, Definition = definition } };
            task.Save();
            return task;
        }

        public void DeleteTask(string name, bool exceptionOnNotExists)
        {
            string file = Path.Combine(dir, name + ".xml");
            if (File.Exists(file)) { File.Delete(file); }
            else if (exceptionOnNotExists) { throw new FileNotFoundException("The task does not exist: " + name); }
        }
    }

    /// <summary>What one task file holds.</summary>
    public class TaskFile
    {
        public bool Enabled { get; set; }
        public TaskDefinition Definition { get; set; }
    }

    public class Task
    {
        private static readonly DataContractSerializer Serializer = new DataContractSerializer(typeof(TaskFile));

        internal string File;
        internal TaskFile Data;

        public string Name { get; internal set; }

        public TaskDefinition Definition { get { return Data.Definition; } }

        public bool Enabled
        {
            get { return Data.Enabled; }
            set { Data.Enabled = value; Save(); }
        }

        /// <summary>
        /// This stub only ever gives Ready or Disabled, because nothing runs the tasks here; the
        /// real property reports the service's own state, which can also be Running or Queued.
        /// </summary>
        public TaskState State { get { return Enabled ? TaskState.Ready : TaskState.Disabled; } }

        /// <summary>
        /// In this stub, the next run time is worked out from the triggers alone, stepping one day
        /// at a time and looking at most ten years past each start boundary; the real property asks
        /// the Task Scheduler service.
        /// </summary>
        public DateTime NextRunTime
        {
            get
            {
                var starts = Definition.Triggers.Where(t => Enabled && t.Enabled).Select(t => t.NextStart(DateTime.Now)).Where(d => d != DateTime.MinValue).ToList();
                return starts.Count == 0 ? DateTime.MinValue : starts.Min();
            }
        }

        /// <summary>
        /// This stub always gives DateTime.MinValue, because no task ever runs; the real property
        /// gives the time of the last run.
        /// </summary>
        public DateTime LastRunTime { get { return DateTime.MinValue; } }

        internal static Task Load(string file)
        {
            using (var reader = XmlReader.Create(file))
            {
                return new Task { Name = Path.GetFileNameWithoutExtension(file), File = file, Data = (TaskFile)Serializer.ReadObject(reader) };
            }
        }

        internal void Save()
        {
            // Written whole, so a failed serialization leaves no half-written task.
            var bytes = new MemoryStream();
            using (var writer = XmlWriter.Create(bytes, new XmlWriterSettings { Indent = true }))
            {
                Serializer.WriteObject(writer, Data);
            }
            System.IO.File.WriteAllBytes(File, bytes.ToArray());
        }
    }

    public class TaskDefinition
    {
        public TaskDefinition()
        {
            Principal = new TaskPrincipal();
            RegistrationInfo = new TaskRegistrationInfo();
            Settings = new TaskSettings();
            Triggers = new List<Trigger>();
            Actions = new List<ExecAction>();
        }

        public TaskPrincipal Principal { get; set; }
        public TaskRegistrationInfo RegistrationInfo { get; set; }
        public TaskSettings Settings { get; set; }
        public List<Trigger> Triggers { get; set; }
        public List<ExecAction> Actions { get; set; }
    }

    public class TaskPrincipal { public TaskRunLevel RunLevel { get; set; } }

    public class TaskRegistrationInfo { public string Description { get; set; } }

    public class TaskSettings
    {
        public TaskSettings() { IdleSettings = new IdleSettings(); }

        public TimeSpan ExecutionTimeLimit { get; set; }
        public bool DisallowStartIfOnBatteries { get; set; }
        public bool StopIfGoingOnBatteries { get; set; }
        public IdleSettings IdleSettings { get; set; }
        public TaskInstancesPolicy MultipleInstances { get; set; }
        public TimeSpan DeleteExpiredTaskAfter { get; set; }
    }

    public class IdleSettings { public bool StopOnIdleEnd { get; set; } }

    public class ExecAction
    {
        internal ExecAction() { }

        public ExecAction(string path, string arguments, string workingDirectory)
        {
            Path = path;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        public string Path { get; set; }
        public string Arguments { get; set; }
        public string WorkingDirectory { get; set; }

        public override string ToString() { return Path + " " + Arguments; }
    }

    [KnownType(typeof(TimeTrigger)), KnownType(typeof(DailyTrigger)), KnownType(typeof(WeeklyTrigger)), KnownType(typeof(MonthlyTrigger)), KnownType(typeof(MonthlyDOWTrigger))]
    public abstract class Trigger
    {
        protected Trigger() { Enabled = true; StartBoundary = DateTime.Now; EndBoundary = DateTime.MaxValue; }

        public DateTime StartBoundary { get; set; }
        public DateTime EndBoundary { get; set; }
        public bool Enabled { get; set; }

        /// <summary>Whether the trigger starts on that day, at the start boundary's time of day.</summary>
        protected abstract bool StartsOn(DateTime day);

        /// <summary>The first start at or after from, within the boundaries; DateTime.MinValue when none is left.</summary>
        internal DateTime NextStart(DateTime from)
        {
            for (var start = StartBoundary; start <= EndBoundary && start < StartBoundary.AddYears(10); start = start.AddDays(1))
            {
                if (start >= from && StartsOn(start.Date)) { return start; }
            }
            return DateTime.MinValue;
        }

        protected string At { get { return "At " + StartBoundary.ToString("h:mm tt") + " "; } }

        protected string Until { get { return EndBoundary == DateTime.MaxValue ? "" : " until " + EndBoundary.ToString("g"); } }
    }

    public class TimeTrigger : Trigger
    {
        protected override bool StartsOn(DateTime day) { return day == StartBoundary.Date; }

        public override string ToString() { return At + "on " + StartBoundary.ToString("d"); }
    }

    public class DailyTrigger : Trigger
    {
        internal DailyTrigger() { }

        public DailyTrigger(short daysInterval) { DaysInterval = daysInterval; }

        public short DaysInterval { get; set; }

        protected override bool StartsOn(DateTime day) { return (day - StartBoundary.Date).Days % Math.Max((short)1, DaysInterval) == 0; }

        public override string ToString() { return At + "every " + (DaysInterval == 1 ? "day" : DaysInterval + " days") + Until; }
    }

    public class WeeklyTrigger : Trigger
    {
        internal WeeklyTrigger() { }

        public WeeklyTrigger(DaysOfTheWeek daysOfWeek, short weeksInterval) { DaysOfWeek = daysOfWeek; WeeksInterval = weeksInterval; }

        public DaysOfTheWeek DaysOfWeek { get; set; }
        public short WeeksInterval { get; set; }

        protected override bool StartsOn(DateTime day)
        {
            var firstWeek = StartBoundary.Date.AddDays(-(int)StartBoundary.DayOfWeek);
            return DaysOfWeek.HasFlag((DaysOfTheWeek)(1 << (int)day.DayOfWeek)) && (day - firstWeek).Days / 7 % Math.Max((short)1, WeeksInterval) == 0;
        }

        public override string ToString() { return At + "every " + DaysOfWeek + " of every " + (WeeksInterval == 1 ? "week" : WeeksInterval + " weeks") + Until; }
    }

    public class MonthlyTrigger : Trigger
    {
        internal MonthlyTrigger() { }

        public MonthlyTrigger(int dayOfMonth, MonthsOfTheYear monthsOfYear) { DaysOfMonth = new[] { dayOfMonth }; MonthsOfYear = monthsOfYear; }

        public int[] DaysOfMonth { get; set; }
        public MonthsOfTheYear MonthsOfYear { get; set; }

        protected override bool StartsOn(DateTime day) { return MonthsOfYear.HasFlag((MonthsOfTheYear)(1 << (day.Month - 1))) && DaysOfMonth.Contains(day.Day); }

        public override string ToString() { return At + "on day " + string.Join(", ", DaysOfMonth) + " of " + (MonthsOfYear == MonthsOfTheYear.AllMonths ? "every month" : MonthsOfYear.ToString()) + Until; }
    }

    public class MonthlyDOWTrigger : Trigger
    {
        internal MonthlyDOWTrigger() { }

        public MonthlyDOWTrigger(DaysOfTheWeek daysOfWeek, MonthsOfTheYear monthsOfYear, WhichWeek weeksOfMonth) { DaysOfWeek = daysOfWeek; MonthsOfYear = monthsOfYear; WeeksOfMonth = weeksOfMonth; }

        public DaysOfTheWeek DaysOfWeek { get; set; }
        public MonthsOfTheYear MonthsOfYear { get; set; }
        public WhichWeek WeeksOfMonth { get; set; }

        protected override bool StartsOn(DateTime day)
        {
            bool last = day.AddDays(7).Month != day.Month;
            return MonthsOfYear.HasFlag((MonthsOfTheYear)(1 << (day.Month - 1))) && DaysOfWeek.HasFlag((DaysOfTheWeek)(1 << (int)day.DayOfWeek))
                && (WeeksOfMonth.HasFlag((WhichWeek)(1 << ((day.Day - 1) / 7))) || (last && WeeksOfMonth.HasFlag(WhichWeek.LastWeek)));
        }

        public override string ToString() { return At + "on the " + WeeksOfMonth + " " + DaysOfWeek + " of " + (MonthsOfYear == MonthsOfTheYear.AllMonths ? "every month" : MonthsOfYear.ToString()) + Until; }
    }
}
