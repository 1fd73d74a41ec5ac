/*
 * Posts the Home/Rules schedule form and checks that each accepted recurrence becomes a start task
 * and an end task in the AzureMM folder, with the right trigger type, times and arguments. Invalid
 * forms must return their message and create nothing. Schedule is the shared poster and is also
 * used by the manage tests. The sign-in test alters Web.config inside Site.WithOwnWebConfig and
 * restarts the site before posting.
 */
using System;
using System.Linq;
using Microsoft.Win32.TaskScheduler;
using Xunit;

public class ScheduleTests
{
    /// <summary>Posts the schedule form for CPU-High an hour from now, for an hour, with the given recurrence fields.</summary>
    public static string Schedule(string comment, DateTime start, DateTime end, params string[] fields)
    {
        // The form always names both CPU-High and Disk-Space-Low, with the caller's start and end
        // times. Extra fields are appended after these, so recurrence settings go out in the same
        // post.
        var form = new[] { "ObjectsForMm", Site.RuleId("CPU-High"), "ObjectsForMm", Site.RuleId("Disk-Space-Low"),
            "Schedule.StartTime", Site.Time(start), "Schedule.EndTime", Site.Time(end), "Schedule.Category", "PlannedOther", "Schedule.Comment", comment };
        return Site.Browser().Post("Home/Rules", form.Concat(fields).ToArray());
    }

    [Theory]
    [InlineData("Once", typeof(TimeTrigger), new[] { "Schedule.Recurrence", "0" })]
    [InlineData("Daily", typeof(DailyTrigger), new[] { "Schedule.Recurrence", "1", "Schedule.DailyDays", "2" })]
    [InlineData("Weekly", typeof(WeeklyTrigger), new[] { "Schedule.Recurrence", "2", "Schedule.WeeklyWeeks", "1", "Schedule.SelectedWeeklyDaysArr", "2", "Schedule.SelectedWeeklyDaysArr", "32" })]
    [InlineData("Monthly", typeof(MonthlyTrigger), new[] { "Schedule.Recurrence", "3", "Schedule.RadioMonth", "OnDay", "Schedule.MonthlyDay", "15" })]
    [InlineData("MonthlyOnWeek", typeof(MonthlyDOWTrigger), new[] { "Schedule.Recurrence", "3", "Schedule.RadioMonth", "OnMonth", "Schedule.OnMonthlyWeekOfMonth", "16", "Schedule.OnMonthlyWeekDay", "6" })]
    public void EachRecurrenceRegistersAStartAndAnEndTask(string recurrence, Type triggerType, string[] fields)
    {
        var comment = recurrence + "Window";
        var later = DateTime.Now.AddHours(1);
        // Seconds are dropped so the exact StartBoundary comparisons below work in whole minutes.
        var start = new DateTime(later.Year, later.Month, later.Day, later.Hour, later.Minute, 0);
        var html = Schedule(comment, start, start.AddMinutes(90), fields);

        Assert.Contains("CPU-High (+ 1 Additional) - 90 minutes Maintenance Mode </strong>Scheduled Successfully", html);
        var tasks = Site.Tasks(comment);
        // Task names end in a hyphen, two spaces and Start or End; the comment, built from the
        // recurrence name, keeps each case's names apart.
        var startTask = tasks.Single(t => t.Name.EndsWith("-  Start"));
        var endTask = tasks.Single(t => t.Name.EndsWith("-  End"));
        Assert.Equal(2, tasks.Count);
        Assert.IsType(triggerType, startTask.Definition.Triggers[0]);
        Assert.Equal(start, startTask.Definition.Triggers[0].StartBoundary);
        Assert.Equal(start.AddMinutes(90), endTask.Definition.Triggers[0].StartBoundary);
        // The start action carries each rule id followed by a colon, then the duration in minutes,
        // the comment, the category and "start"; for this 90-minute window the duration argument
        // is 90.
        Assert.Contains("\"" + Site.RuleId("CPU-High") + ":" + Site.RuleId("Disk-Space-Low") + ":\" 90 \"" + comment + "\" \"PlannedOther\" \"start\"", startTask.Definition.Actions[0].ToString());
        Assert.Contains("\"end\"", endTask.Definition.Actions[0].ToString());

        var trigger = startTask.Definition.Triggers[0];
        if (trigger is DailyTrigger) { Assert.Equal(2, ((DailyTrigger)trigger).DaysInterval); }
        // The posted weekday values 2 and 32 are the library's Monday and Friday flags, combined
        // here into one mask.
        if (trigger is WeeklyTrigger) { Assert.Equal(DaysOfTheWeek.Monday | DaysOfTheWeek.Friday, ((WeeklyTrigger)trigger).DaysOfWeek); }
        if (trigger is MonthlyTrigger) { Assert.Equal(new[] { 15 }, ((MonthlyTrigger)trigger).DaysOfMonth); }
        if (trigger is MonthlyDOWTrigger)
        {
            Assert.Equal(WhichWeek.LastWeek, ((MonthlyDOWTrigger)trigger).WeeksOfMonth);
            Assert.Equal(DaysOfTheWeek.Friday, ((MonthlyDOWTrigger)trigger).DaysOfWeek);
        }
        foreach (var task in tasks) { new TaskService().GetFolder("AzureMM").DeleteTask(task.Name, true); }
    }

    [Fact]
    public void WrongSchedulesAreRefusedWithTheirError()
    {
        var start = DateTime.Now.AddHours(1);
        // No ObjectsForMm fields are posted, so this checks the missing-rule message on its own.
        Assert.Contains("Please Select Some Rules", Site.Browser().Post("Home/Rules", "Schedule.StartTime", Site.Time(start), "Schedule.EndTime", Site.Time(start.AddHours(1))));
        Assert.Contains("Start Time has already passed", Schedule("err-passed", start.AddHours(-3), start));
        Assert.Contains("End Time: must be after Start Time:", Schedule("err-order", start, start.AddHours(-0.5)));
        // A daily recurrence whose end falls between the window's start and end is refused.
        Assert.Contains("End Recurrence must be greater than End Time", Schedule("err-recur", start, start.AddHours(2),
            "Schedule.Recurrence", "1", "Schedule.DailyDays", "1", "Schedule.EndRecurrence", Site.Time(start.AddHours(1))));
        // All refused posts use comments starting with err-, so one lookup shows that none of them
        // registered a task.
        Assert.Empty(Site.Tasks("err-"));
    }

    [Fact]
    public void ASignInTheCloudRefusesComesBackAsTheError()
    {
        Site.WithOwnWebConfig(() =>
        {
            System.IO.File.WriteAllText(Site.WebConfig, System.IO.File.ReadAllText(Site.WebConfig).Replace("11111111-2222-3333-4444-555555555555", "not-a-client"));
            Site.Restart();
            var html = Schedule("refused", DateTime.Now.AddHours(1), DateTime.Now.AddHours(2));
            Assert.Contains("alert-danger", html);
            Assert.Contains("invalid_client", html);
        });
    }
}
