/*
 * Tests the instant and scheduled maintenance-mode endpoints end to end. Each test posts forms
 * through Site.Browser, then checks the returned HTML, whether the rule is enabled, and the tasks
 * in the AzureMM Task Scheduler folder. The first test runs the instant Start/Stop cycle. The
 * second follows one scheduled pair through listing, details, disable, enable, stop and delete.
 */
using System;
using System.Linq;
using Microsoft.Win32.TaskScheduler;
using Xunit;

public class InstantAndManageTests
{
    [Fact]
    public void InstantStartDisablesTheRuleAndRegistersItsEndAndStopEnablesIt()
    {
        var browser = Site.Browser();
        var id = Site.RuleId("Heartbeat-Missing");

        // Start is posted with RuleID here and Stop with RuleName below; the second round swaps
        // them, so both ways of naming the rule are covered for each action.
        var html = browser.Post("Home/InstantMM", "RuleID", id, "Min", "30", "MMAction", "Start");
        Assert.Contains("Heartbeat-Missing - 30 minutes Instant Maintenance Mode </strong>Started Successfully", html);
        Assert.False(Site.RuleEnabled(id));
        var task = Site.Tasks("Heartbeat-Missing - 30 minutes InstantMM").Single();
        Assert.IsType<TimeTrigger>(task.Definition.Triggers[0]);
        // The window runs from 28 to 31 minutes rather than exactly 30, leaving room for the time
        // between the post and this check.
        Assert.InRange(task.Definition.Triggers[0].StartBoundary, DateTime.Now.AddMinutes(28), DateTime.Now.AddMinutes(31));
        Assert.Contains("\"end\"", task.Definition.Actions[0].ToString());

        Assert.Contains("Instant Maintenance Mode Stopped </strong> Successfully", browser.Post("Home/InstantMM", "RuleName", "Heartbeat-Missing", "Min", "30", "MMAction", "Stop"));
        Assert.True(Site.RuleEnabled(id));

        browser.Post("Home/InstantMM", "RuleName", "Heartbeat-Missing", "Min", "30", "MMAction", "Start");
        Assert.False(Site.RuleEnabled(id));
        browser.Post("Home/InstantMM", "RuleID", id, "Min", "30", "MMAction", "Stop");
        Assert.True(Site.RuleEnabled(id));
        // Removes every task still matched by the rule name, so a later run's Single lookup finds
        // only its own task.
        foreach (var t in Site.Tasks("Heartbeat-Missing")) { new TaskService().GetFolder("AzureMM").DeleteTask(t.Name, true); }
    }

    [Fact]
    public void AScheduledPairIsListedDetailedAndManaged()
    {
        var browser = Site.Browser();
        // Starting a day ahead keeps the pair in the Ready state for the details check, instead of
        // letting it run during the test.
        var start = DateTime.Now.AddDays(1);
        ScheduleTests.Schedule("managed", start, start.AddMinutes(45));
        var startName = Site.Tasks("managed").Single(t => t.Name.EndsWith("Start")).Name;

        // The option label gives the first rule, the count of further rules and the duration. Its
        // value is the start task's name, which the details and Manage calls then use as the key.
        Assert.Contains("<option value=\"" + startName + "\">CPU-High (+ 1 Additional) - 45 minutes Maintenance Mode </option>", browser.Get("Home/GetManageSchedules"));
        var details = browser.Get("Home/GetManageofClass/" + Uri.EscapeDataString(startName));
        Assert.Contains("<dt>Objects:</dt><dd> (CPU-High): (Disk-Space-Low)</dd>", details);
        Assert.Contains("<dt>Duration:</dt><dd>45</dd>", details);
        Assert.Contains("<dt>Status:</dt><dd>Ready</dd>", details);
        Assert.Contains("name=\"ObjectID\" value=\"" + startName + "\"", details);

        Assert.Contains("Maintenance Mode </strong> Disabled Successfully", browser.Post("Home/Manage", "ObjectID", startName, "MMAction", "Disable"));
        // Acting on the start task's name is expected to reach the end task too, so every task of
        // the pair is disabled.
        Assert.All(Site.Tasks("managed"), t => Assert.Equal(TaskState.Disabled, t.State));
        Assert.Contains("<dt>Next Runtime:</dt><dd>Never</dd>", browser.Get("Home/GetManageofClass/" + Uri.EscapeDataString(startName)));
        browser.Post("Home/Manage", "ObjectID", startName, "MMAction", "Enable");
        Assert.All(Site.Tasks("managed"), t => Assert.True(t.Enabled));

        // Both rules are disabled first, so the Stop action below has to re-enable every rule
        // listed in the schedule, not just the first.
        Site.RuleEnabled(Site.RuleId("CPU-High"), false);
        Site.RuleEnabled(Site.RuleId("Disk-Space-Low"), false);
        Assert.Contains("Stopped Successfully", browser.Post("Home/Manage", "ObjectID", startName, "MMAction", "Stop"));
        Assert.True(Site.RuleEnabled(Site.RuleId("CPU-High")));
        Assert.True(Site.RuleEnabled(Site.RuleId("Disk-Space-Low")));

        // An executable path with more spaces puts the rule list further along, where the details read it.
        var task = Site.Tasks(startName).Single();
        task.Definition.Actions[0].Path = @"C:\Program Files (x86)\Cloud Ops\Azure Maintenance Mode Scheduler\AzMM.exe";
        new TaskService().GetFolder("AzureMM").RegisterTaskDefinition(startName, task.Definition, TaskCreation.CreateOrUpdate, null, null, TaskLogonType.Password);
        Assert.Contains("<dt>Objects:</dt><dd> (CPU-High): (Disk-Space-Low)</dd>", browser.Get("Home/GetManageofClass/" + Uri.EscapeDataString(startName)));
        Site.RuleEnabled(Site.RuleId("CPU-High"), false);
        Assert.Contains("Stopped Successfully", browser.Post("Home/Manage", "ObjectID", startName, "MMAction", "Stop"));
        Assert.True(Site.RuleEnabled(Site.RuleId("CPU-High")));

        Assert.Contains("Deleted Successfully", browser.Post("Home/Manage", "ObjectID", startName, "MMAction", "Delete"));
        Assert.Empty(Site.Tasks("managed"));
    }
}
