/*
 * Renders the target list for either a schedule or an instant action, styled for chosen, with a
 * warning that lists any names that were not found. A null NotFoundObjects list throws here.
 */
using System.Web.Mvc;
using System.Web.Mvc.Html;
using MM.Models;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Home/_TargetObjectsPartial.cshtml")]
    public class _Page_Views_Home__TargetObjectsPartial_cshtml : WebViewPage<MMTargetObjects>
    {
        public override void Execute()
        {
            // A multiple list posts the schedule's ObjectsForMm, beside a button that opens the Rules
            // view's file import; a single one posts InstantMM's RuleID.
            if (Model.SingleOrMultiple == "multiple")
            {
                WriteLiteral("<div class=\"input-group\">\r\n    ");
                // A ListBox posts each selected value under ObjectsForMm. MVC turns the underscore
                // in data_placeholder into the data-placeholder attribute that chosen reads.
                Write(Html.ListBox("ObjectsForMm", Model.TargetObjectsList,
                    new { @class = "chosen-select form-control", data_placeholder = "Select " + Model.TypeOfObjects }));
                // The button toggles the element with id collapsecsv, which this partial does not
                // render itself.
                WriteLiteral("\r\n    <span class=\"input-group-btn\">\r\n" +
                             "        <button type=\"button\" class=\"btn btn-default\" data-toggle=\"collapse\" data-target=\"#collapsecsv\" title=\"Import from a file\"><i class=\"fa fa-upload\"></i></button>\r\n" +
                             "    </span>\r\n</div>\r\n");
            }
            else
            {
                Write(Html.DropDownList("RuleID", Model.TargetObjectsList,
                    new { @class = "chosen-select form-control", data_placeholder = "Select A Rule" }));
            }
            if (Model.NotFoundObjects.Count > 0)
            {
                WriteLiteral("<div class=\"alert alert-warning notfound\">Not found:\r\n    <ul>\r\n");
                foreach (var name in Model.NotFoundObjects)
                {
                    WriteLiteral("        <li>");
                    // Write HTML-encodes each name that was not found.
                    Write(name);
                    WriteLiteral("</li>\r\n");
                }
                WriteLiteral("    </ul>\r\n</div>\r\n");
            }
        }
    }
}
