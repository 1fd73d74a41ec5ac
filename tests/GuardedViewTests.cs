using Xunit;

/// <summary>The views behind the licence check, rendered directly by the test site's ViewHost helper.</summary>
public class GuardedViewTests
{
    [Fact]
    public void RulesViewHoldsTheScheduleFormAndLoadsTheRuleList()
    {
        var html = Site.Browser().Get("GuardedViews/Show/Rules?rules=cpu-high");
        Assert.Contains("data-ajax-update=\"#formSection\"", html);
        Assert.Contains("url: '/Home/GetObjects?rules=cpu-high&objectType=multiple'", html);
        Assert.Contains("url: '/Home/GetObjects?objectType=multiple&iscsv=true'", html);
        foreach (var field in new[] { "StartTime", "EndTime", "Recurrence", "DailyDays", "WeeklyWeeks", "SelectedWeeklyDaysArr", "MonthlyDay", "RadioMonth",
            "OnMonthlyWeekOfMonth", "OnMonthlyWeekDay", "EndRecurrence", "Category", "Comment", "JobName" })
        {
            Assert.Contains("name=\"Schedule." + field + "\"", html);
        }
        Assert.Contains("/Scripts/jquery.validate.unobtrusive.min.js", html);
        Assert.Contains("Trial Period Expired", html);
    }

    [Fact]
    public void InstantAndManageViewsLoadTheirLists()
    {
        var instant = Site.Browser().Get("GuardedViews/Show/InstantMM");
        Assert.Contains("url: '/Home/GetObjects?objectType=single'", instant);
        Assert.Contains("name=\"MMAction\" value=\"Start\"", instant);
        Assert.Contains("name=\"Min\"", instant);
        var manage = Site.Browser().Get("GuardedViews/Show/Manage");
        Assert.Contains("url: '/Home/GetManageSchedules'", manage);
        Assert.Contains("url: '/Home/GetManageofClass/' + encodeURIComponent($(this).val())", manage);
    }
}
