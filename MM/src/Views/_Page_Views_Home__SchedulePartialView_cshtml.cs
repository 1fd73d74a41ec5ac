/*
 * Writes the schedule fields as rows of form groups: start and end times, recurrence, daily,
 * weekly and monthly settings, end date, category, comment and job name. Every input is named with
 * a "Schedule." prefix, so model binding fills a nested Schedule property of the posted model.
 * There is no form tag here; the submit button belongs to whatever form encloses this partial.
 */
using System.Web.Mvc;
using MM;
using MM.Models;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Home/_SchedulePartialView.cshtml")]
    public class _Page_Views_Home__SchedulePartialView_cshtml : WebViewPage<MMObjects>
    {
        /// <summary>
        /// The label and input strings are written without encoding, so callers must pass markup
        /// that is already safe.
        /// </summary>
        private void Field(string label, string input)
        {
            WriteLiteral("<div class=\"form-group\">\r\n    <label class=\"control-label col-md-2 customfontLt\">" + label + "</label>\r\n" +
                         "    <div class=\"col-md-10\">" + input + "</div>\r\n</div>\r\n");
        }

        /// <summary>
        /// Arguments come in value and text pairs; for example, ("0","Once","1","Daily") gives two
        /// options. An odd count throws IndexOutOfRangeException when the code reads i + 1 for the
        /// last value.
        /// </summary>
        private static string Options(params string[] valueAndText)
        {
            var html = "";
            for (int i = 0; i < valueAndText.Length; i += 2)
            {
                html += "<option value=\"" + valueAndText[i] + "\">" + valueAndText[i + 1] + "</option>";
            }
            return html;
        }

        public override void Execute()
        {
            // Times are read with SiteGlobal.DateFormat; the CSS class tells the page's picker which format.
            string date = "class=\"" + SiteGlobal.CssDateFormat + "\" placeholder=\"" + SiteGlobal.DateFormat + "\"";
            Field("Start Time:", "<input type=\"text\" name=\"Schedule.StartTime\" " + date + " />");
            Field("End Time:", "<input type=\"text\" name=\"Schedule.EndTime\" " + date + " />");
            Field("Recurrence:", "<select name=\"Schedule.Recurrence\" class=\"form-control\">" + Options("0", "Once", "1", "Daily", "2", "Weekly", "3", "Monthly") + "</select>");
            Field("Daily:", "Every <input type=\"number\" name=\"Schedule.DailyDays\" value=\"1\" min=\"1\" /> days");
            string days = "";
            string[] dayNames = { "Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday" };
            for (int d = 0; d < 7; d++)
            {
                // Each weekday gets a separate bit: Sunday is 1 and Saturday is 64. For example,
                // checking Monday and Friday posts the values 2 and 32 under the same name, and
                // they bind to SelectedWeeklyDaysArr as an array.
                days += " <label><input type=\"checkbox\" name=\"Schedule.SelectedWeeklyDaysArr\" value=\"" + (1 << d) + "\" /> " + dayNames[d] + "</label>";
            }
            Field("Weekly:", "Every <input type=\"number\" name=\"Schedule.WeeklyWeeks\" value=\"1\" min=\"1\" /> weeks on" + days);
            // The two RadioMonth values choose between a fixed day of the month and a
            // week-plus-weekday pattern. Week-of-month values double (1, 2, 4, 8, 16), while
            // weekday values run 1 to 7 without bits.
            Field("Monthly:", "<label><input type=\"radio\" name=\"Schedule.RadioMonth\" value=\"OnDay\" checked=\"checked\" /> Day</label>" +
                " <input type=\"number\" name=\"Schedule.MonthlyDay\" value=\"1\" min=\"1\" max=\"31\" /> of every month" +
                " <label><input type=\"radio\" name=\"Schedule.RadioMonth\" value=\"OnMonth\" /> On the</label>" +
                " <select name=\"Schedule.OnMonthlyWeekOfMonth\">" + Options("1", "First", "2", "Second", "4", "Third", "8", "Fourth", "16", "Last") + "</select>" +
                " <select name=\"Schedule.OnMonthlyWeekDay\">" + Options("1", "Sunday", "2", "Monday", "3", "Tuesday", "4", "Wednesday", "5", "Thursday", "6", "Friday", "7", "Saturday") + "</select> of every month");
            Field("End Recurrence Date", "<input type=\"text\" name=\"Schedule.EndRecurrence\" " + date + " />");
            Field("Category:", "<select name=\"Schedule.Category\" class=\"form-control\">" + Options("PlannedOther", "Planned Other", "PlannedHardwareMaintenance", "Planned Hardware Maintenance",
                "PlannedApplicationMaintenance", "Planned Application Maintenance", "PlannedOperatingSystemReconfiguration", "Planned Operating System Reconfiguration") + "</select>");
            Field("Comment:", "<input type=\"text\" name=\"Schedule.Comment\" class=\"form-control\" />");
            Field("Job Name:", "<input type=\"text\" name=\"Schedule.JobName\" class=\"form-control\" />");
            WriteLiteral("<div class=\"form-group\">\r\n    <div class=\"col-md-offset-2 col-md-10\">\r\n" +
                         "        <input type=\"submit\" value=\"Schedule Maintenance\" class=\"btn btn-primary\" />\r\n" +
                         "        <div id=\"divloading\" style=\"display:none\"><i class=\"fa fa-spinner fa-spin\"></i> Working...</div>\r\n" +
                         "        <div id=\"formSection\"></div>\r\n    </div>\r\n</div>\r\n");
        }
    }
}
