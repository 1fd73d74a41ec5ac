/*
 * Shows a fixed error message; the HandleErrorInfo model is not written to the page.
 */
using System.Web.Mvc;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Shared/Error.cshtml")]
    public class _Page_Views_Shared_Error_cshtml : WebViewPage<HandleErrorInfo>
    {
        public override void Execute()
        {
            WriteLiteral("<h1 class=\"text-danger\">Error.</h1>\r\n" +
                         "<h2 class=\"text-danger\">An error occurred while processing your request.</h2>\r\n");
        }
    }
}
