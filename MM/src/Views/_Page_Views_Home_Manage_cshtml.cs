/*
 * Renders the manage page, which loads the schedule list and then loads a selected schedule's
 * details. The change handler is bound to the document, so it also works for the #ClassforObjects
 * list that arrives in the loaded HTML.
 */
using System.Web.Mvc;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Home/Manage.cshtml")]
    public class _Page_Views_Home_Manage_cshtml : WebViewPage<dynamic>
    {
        public override void Execute()
        {
            WriteLiteral("<div class=\"pTop10 container\">\r\n" +
                         "    <span class=\"customfontBd iconBar\">Manage Schedules</span>\r\n" +
                         "    <div id=\"schedulesddl\" class=\"pTop10\"><i class=\"fa fa-spinner fa-spin\"></i></div>\r\n" +
                         "    <div id=\"manageDetails\" class=\"pTop10\"></div>\r\n</div>\r\n");
            DefineSection("Scripts", () =>
            {
                WriteLiteral("\r\n<script>\r\n" +
                             "    $(document).ready(function () {\r\n" +
                             "        $.ajax({ type: \"GET\", url: '");
                // GetManageSchedules' HTML goes into #schedulesddl, and chosen is applied right
                // after it is inserted.
                Write(Url.Action("GetManageSchedules", "Home"));
                WriteLiteral("', cache: false, success: function (data) { $('#schedulesddl').html(data); $('.chosen-select').chosen(); } });\r\n" +
                             "    });\r\n" +
                             "    $(document).on('change', '#ClassforObjects', function () {\r\n" +
                             "        if (!$(this).val()) { $('#manageDetails').empty(); return; }\r\n" +
                             "        $.ajax({ type: \"GET\", url: '");
                Write(Url.Action("GetManageofClass", "Home"));
                // The selected value is URL-encoded and added as a path segment, so the Default
                // route binds it as id; for example, value "Nightly A" becomes "/Nightly%20A". An
                // empty selection clears the details without making a request.
                WriteLiteral("/' + encodeURIComponent($(this).val()), cache: false, success: function (data) { $('#manageDetails').html(data); } });\r\n" +
                             "    });\r\n" +
                             "</script>\r\n");
            });
        }
    }
}
