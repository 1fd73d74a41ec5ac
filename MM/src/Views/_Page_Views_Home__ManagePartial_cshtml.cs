/*
 * Renders one MMSchedule as a definition list, followed by an Ajax form that posts an action for
 * that schedule. Labels and values come from the model's metadata through DisplayNameFor and
 * DisplayFor. The form identifies the schedule by its name.
 */
using System;
using System.Linq.Expressions;
using System.Web.Mvc;
using System.Web.Mvc.Ajax;
using System.Web.Mvc.Html;
using MM.Models;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Home/_ManagePartial.cshtml")]
    public class _Page_Views_Home__ManagePartial_cshtml : WebViewPage<MMSchedule>
    {
        /// <summary>
        /// Takes an expression rather than a value so that DisplayNameFor can read the property's
        /// display name and DisplayFor its template.
        /// </summary>
        private void Row<T>(Expression<Func<MMSchedule, T>> field)
        {
            WriteLiteral("    <dt>");
            Write(Html.DisplayNameFor(field));
            WriteLiteral("</dt><dd>");
            Write(Html.DisplayFor(field));
            WriteLiteral("</dd>\r\n");
        }

        public override void Execute()
        {
            WriteLiteral("<dl class=\"dl-horizontal\">\r\n");
            Row(m => m.ScheduleName);
            Row(m => m.Objects);
            Row(m => m.Duration);
            Row(m => m.NextRunTime);
            Row(m => m.LastRunTime);
            Row(m => m.Schedule);
            Row(m => m.Status);
            Row(m => m.Comments);
            WriteLiteral("</dl>\r\n");
            var options = new AjaxOptions { HttpMethod = "post", InsertionMode = InsertionMode.Replace, UpdateTargetId = "manageResult", LoadingElementId = "divloading" };
            using (Ajax.BeginForm("Manage", "Home", options))
            {
                WriteLiteral("    <input type=\"hidden\" name=\"ObjectID\" value=\"");
                // The schedule name is sent as ObjectID; Write HTML-encodes it, so quotes in the
                // name cannot break the attribute.
                Write(Model.ScheduleName);
                WriteLiteral("\" />\r\n");
                // All four buttons share the name MMAction, so Manage receives only the value of
                // the button that was clicked.
                foreach (var action in new[] { "Delete", "Stop", "Disable", "Enable" })
                {
                    WriteLiteral("    <button type=\"submit\" name=\"MMAction\" value=\"" + action + "\" class=\"btn btn-default\">" + action + "</button>\r\n");
                }
                WriteLiteral("    <div id=\"divloading\" style=\"display:none\"><i class=\"fa fa-spinner fa-spin\"></i> Working...</div>\r\n" +
                             "    <div id=\"manageResult\"></div>\r\n");
            }
        }
    }
}
