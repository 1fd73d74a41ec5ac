/*
 * Renders the instant-maintenance page: an Ajax form that posts a rule, a number of minutes and a
 * Start or Stop action. The rule list is fetched after the page loads and placed into the form.
 * Each server reply replaces the result area.
 */
using System.Web.Mvc;
using System.Web.Mvc.Ajax;
using System.Web.Mvc.Html;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Home/InstantMM.cshtml")]
    public class _Page_Views_Home_InstantMM_cshtml : WebViewPage<dynamic>
    {
        public override void Execute()
        {
            WriteLiteral("<div class=\"pTop10\"></div>\r\n");
            // The reply to the post replaces the contents of #instantResult, and #divloading is
            // shown while the request is running.
            var options = new AjaxOptions { HttpMethod = "post", InsertionMode = InsertionMode.Replace, UpdateTargetId = "instantResult", LoadingElementId = "divloading" };
            using (Ajax.BeginForm("InstantMM", "Home", options))
            {
                // Both buttons share the name MMAction, so only the clicked button's value, Start
                // or Stop, is posted. The minutes field starts at 60 with a minimum of 1.
                WriteLiteral("    <div class=\"form-horizontal container\">\r\n" +
                             "        <span class=\"customfontBd iconBar\">Instant Maintenance</span>\r\n" +
                             "        <div class=\"form-group pTop10\">\r\n" +
                             "            <label class=\"control-label col-md-2\">Rule:</label>\r\n" +
                             "            <div class=\"col-md-10\"><div id=\"Rulesddl\"><i class=\"fa fa-spinner fa-spin\"></i></div></div>\r\n" +
                             "        </div>\r\n" +
                             "        <div class=\"form-group\">\r\n" +
                             "            <label class=\"control-label col-md-2\">Minutes:</label>\r\n" +
                             "            <div class=\"col-md-10\"><input type=\"number\" name=\"Min\" value=\"60\" min=\"1\" class=\"form-control\" /></div>\r\n" +
                             "        </div>\r\n" +
                             "        <div class=\"form-group\">\r\n" +
                             "            <div class=\"col-md-offset-2 col-md-10\">\r\n" +
                             "                <button type=\"submit\" name=\"MMAction\" value=\"Start\" class=\"btn btn-primary\">Start</button>\r\n" +
                             "                <button type=\"submit\" name=\"MMAction\" value=\"Stop\" class=\"btn btn-default\">Stop</button>\r\n" +
                             "                <div id=\"divloading\" style=\"display:none\"><i class=\"fa fa-spinner fa-spin\"></i> Working...</div>\r\n" +
                             "                <div id=\"instantResult\"></div>\r\n" +
                             "            </div>\r\n        </div>\r\n    </div>\r\n");
            }
            // The section is written by the layout after the jQuery and bootstrap bundles, so $
            // and .chosen exist when this script runs.
            DefineSection("Scripts", () =>
            {
                WriteLiteral("\r\n<script>\r\n" +
                             "    $(document).ready(function () {\r\n" +
                             "        $.ajax({ type: \"GET\", url: '");
                // Html.Raw stops HTML encoding of the URL inside the script. With objectType
                // "single", TargetObjectsPartial renders a RuleID drop-down, which becomes the
                // rule posted by this form.
                Write(Html.Raw(Url.Action("GetObjects", "Home", new { objectType = "single" })));
                // cache:false makes jQuery add a timestamp so the rule list is fetched fresh each
                // time. ajaxComplete runs .chosen() after every Ajax call on the page, including
                // the form post.
                WriteLiteral("', cache: false, success: function (data) { $('#Rulesddl').html(data); } });\r\n" +
                             "    });\r\n" +
                             "    $(document).ajaxComplete(function () { $('.chosen-select').chosen(); });\r\n" +
                             "</script>\r\n");
            });
        }
    }
}
