/*
 * Renders a chosen-styled dropdown named ClassforObjects inside the Classesddl div, and takes its
 * options directly from the model list.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using System.Web.Mvc.Html;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Home/_ManageSchedulesPartial.cshtml")]
    public class _Page_Views_Home__ManageSchedulesPartial_cshtml : WebViewPage<List<SelectListItem>>
    {
        public override void Execute()
        {
            WriteLiteral("<div id=\"Classesddl\">\r\n    ");
            // The placeholder text is shown until a schedule is selected.
            Write(Html.DropDownList("ClassforObjects", Model,
                new { @class = "chosen-select", data_placeholder = "Click Here To Select A Schedule To Manage" }));
            WriteLiteral("\r\n</div>");
        }
    }
}
