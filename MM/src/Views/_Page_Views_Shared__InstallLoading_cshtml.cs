/*
 * Shows a status alert for a ProcessResult: green when Successful and red when not.
 */
using System.Web.Mvc;
using MM.Models;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Shared/_InstallLoading.cshtml")]
    public class _Page_Views_Shared__InstallLoading_cshtml : WebViewPage<ProcessResult>
    {
        public override void Execute()
        {
            WriteLiteral("<div class=\"alert ");
            Write(Model.Successful ? "alert-success" : "alert-danger");
            WriteLiteral("\" role=\"alert\">");
            // Html.Raw writes Message without encoding, so any markup in the message appears as
            // HTML.
            Write(Html.Raw(Model.Message));
            WriteLiteral("</div>\r\n");
        }
    }
}
