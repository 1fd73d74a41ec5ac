/*
 * Renders the shared page frame: stylesheets, a navigation bar, the licence banner, the page body
 * and then the scripts. Scripts come after the body so that jQuery and chosen are loaded before
 * each page's Scripts section runs. The Instant MM and Manage menu items appear only when
 * SiteGlobal enables them.
 */
using System.Web.Mvc;
using System.Web.Mvc.Html;
using System.Web.Optimization;
using MM;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Shared/_Layout.cshtml")]
    public class _Page_Views_Shared__Layout_cshtml : WebViewPage<dynamic>
    {
        private void MenuItem(string text, string action, string controller)
        {
            WriteLiteral("                <li class=\"");
            // Html.IsSelected's output becomes the li's class for this controller and action.
            Write(Html.IsSelected(controller, action));
            WriteLiteral("\">");
            Write(Html.ActionLink(text, action, controller));
            WriteLiteral("</li>\r\n");
        }

        public override void Execute()
        {
            WriteLiteral("<!DOCTYPE html>\r\n<html>\r\n<head>\r\n" +
                         "    <meta charset=\"utf-8\" />\r\n" +
                         "    <meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\">\r\n" +
                         "    <title>Azure Maintenance Mode Scheduler</title>\r\n" +
                         "    <link href=\"");
            Write(Href("~/Content/css/bootstrap.min.css"));
            WriteLiteral("\" rel=\"stylesheet\" />\r\n    <link href=\"");
            Write(Href("~/Content/css/chosen.min.css"));
            WriteLiteral("\" rel=\"stylesheet\" />\r\n    <link href=\"");
            Write(Href("~/Content/css/font-awesome.min.css"));
            WriteLiteral("\" rel=\"stylesheet\" />\r\n</head>\r\n<body class=\"");
            Write(Html.PageClass());
            WriteLiteral("\">\r\n    <nav class=\"navbar navbar-default\">\r\n" +
                         "        <div class=\"container\">\r\n" +
                         "            <span class=\"navbar-brand\">Azure Maintenance Mode Scheduler</span>\r\n" +
                         "            <ul class=\"nav navbar-nav\">\r\n");
            MenuItem("Schedule", "Rules", "Home");
            // Turning off a flag hides only the menu link; these lines do not block the action's
            // URL.
            if (SiteGlobal.EnableInstantMM)
            {
                MenuItem("Instant MM", "InstantMM", "Home");
            }
            if (SiteGlobal.EnableManage)
            {
                MenuItem("Manage", "Manage", "Home");
            }
            MenuItem("Settings", "Index", "Settings");
            WriteLiteral("            </ul>\r\n        </div>\r\n    </nav>\r\n" +
                         "    <div class=\"container body-content\">\r\n");
            // _LicenseBanner is rendered above the body on every page that uses this layout.
            Write(Html.Partial("_LicenseBanner"));
            Write(RenderBody());
            WriteLiteral("    </div>\r\n    ");
            // The jqueryval bundle is not included here, so pages get only the jquery and
            // bootstrap bundles from this layout.
            Write(Scripts.Render("~/bundles/jquery", "~/bundles/bootstrap"));
            // Passing false lets pages that define no Scripts section render without an error.
            Write(RenderSection("Scripts", false));
            WriteLiteral("\r\n</body>\r\n</html>\r\n");
        }
    }
}
