/*
 * Shows a licence-expired notice with a link to the Settings page. Because the Settings route
 * makes Index the default action, the link points to /Settings.
 */
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Shared/LicenseExpired.cshtml")]
    public class _Page_Views_Shared_LicenseExpired_cshtml : WebViewPage<dynamic>
    {
        public override void Execute()
        {
            WriteLiteral("<div class=\"pTop10\">\r\n" +
                         "    <h2 class=\"customfontBd\">License Expired</h2>\r\n" +
                         "    <p>This page needs a valid license. Install a license key on the ");
            Write(Html.ActionLink("Settings", "Index", "Settings"));
            WriteLiteral(" page.</p>\r\n</div>\r\n");
        }
    }
}
