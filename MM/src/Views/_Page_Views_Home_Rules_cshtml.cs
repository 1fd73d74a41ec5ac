/*
 * Renders the Azure alert rules page: an Ajax form whose post result replaces the formSection
 * element while divloading is shown. The form holds a spinner placeholder in Rulesddl, a
 * collapsible file input and the _SchedulePartialView partial. The Scripts section fetches the
 * rules list from GetObjects on Home with a GET when the document is ready, and puts the returned
 * markup into Rulesddl in place of the spinner. Choosing a file posts it to the same action, and
 * that response also fills Rulesddl.
 */
using System.Web.Mvc;
using System.Web.Mvc.Ajax;
using System.Web.Mvc.Html;
using System.Web.Optimization;
using MM.Models;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Home/Rules.cshtml")]
    public class _Page_Views_Home_Rules_cshtml : WebViewPage<MMObjects>
    {
        public override void Execute()
        {
            WriteLiteral("<div class=\"pTop10\"></div>\r\n\r\n");

            // The post response replaces the contents of the element with id formSection, so
            // nothing outside that element changes.
            var options = new AjaxOptions
            {
                HttpMethod = "post",
                InsertionMode = InsertionMode.Replace,
                UpdateTargetId = "formSection",
                LoadingElementId = "divloading"
            };

            // Disposing the form object writes the closing form tag, so everything written inside
            // this block ends up inside the form.
            using (Ajax.BeginForm(options))
            {
                // The anti-forgery hidden field must be inside the form so that it is serialized
                // and sent with the Ajax post.
                Write(Html.AntiForgeryToken());
                WriteLiteral("    <div class=\"form-horizontal\">\r\n        ");
                // Passing true hides property-level errors and shows only model-level ones, under
                // an empty header message.
                Write(Html.ValidationSummary(true, "", new { @class = "text-danger" }));
                WriteLiteral("\r\n        <div class=\"container special-Containter\">\r\n" +
                             "            <div>\r\n" +
                             "                <img src=\"");
                // Href turns the ~ path into a URL relative to the application root, so the image
                // still loads when the site runs under a virtual directory.
                Write(Href("~/Content/AzureMonitor4.png"));
                // The spinner markup stays visible only until the document-ready GET overwrites
                // Rulesddl. The file input sits in a div with the collapse class, which keeps it
                // hidden until it is expanded, and its onchange handler calls myFunction from the
                // Scripts section.
                WriteLiteral("\"/>\r\n" +
                             "                <span class=\"customfontBd iconBar\">&nbsp;Azure Alerts Rules</span>\r\n" +
                             "            </div>\r\n" +
                             "            <div class=\"form-group pTop10\">\r\n" +
                             "                <label class=\"control-label col-md-2 customfontLt category \">Rules:</label>\r\n" +
                             "                <div class=\"col-md-10\">\r\n" +
                             "                    <div id=\"Rulesddl\">\r\n" +
                             "                        <div class=\"spinner\">\r\n" +
                             "                            <div class=\"rect1\"></div>\r\n" +
                             "                            <div class=\"rect2\"></div>\r\n" +
                             "                            <div class=\"rect3\"></div>\r\n" +
                             "                            <div class=\"rect4\"></div>\r\n" +
                             "                            <div class=\"rect5\"></div>\r\n" +
                             "                        </div>\r\n" +
                             "                    </div>\r\n" +
                             "                </div>\r\n" +
                             "            </div>\r\n" +
                             "            <div class=\"col-md-2\"></div>\r\n" +
                             "            <div class=\"col-md-10\">\r\n" +
                             "                <div class=\"collapse collapseCustom\" id=\"collapsecsv\">\r\n" +
                             "                    <p class=\"customfontBd orangeCat fnt28\">Import: Text File or CSV</p>\r\n" +
                             "                    <p class=\"customfontLt fnt16\">Select a text file with a list of jobs on each line or CSV file to import rules from:</p>\r\n" +
                             "                    <input type=\"file\" name=\"FileUpload\" id=\"FileUpload\" onchange='myFunction()' accept=\".txt,.csv,.xls,.xlsx\"/>\r\n" +
                             "                </div>\r\n" +
                             "            </div>\r\n" +
                             "            ");
                // With no model argument, Html.Partial passes on this page's ViewData, including
                // its model.
                Write(Html.Partial("_SchedulePartialView"));
                WriteLiteral("\r\n\r\n\r\n            \r\n\r\n        </div>\r\n    </div>\r\n");
            }

            WriteLiteral("\r\n\r\n\r\n");

            // The lambda runs only when the layout renders the Scripts section, so these scripts
            // are written where the layout places them and not at this point in the page.
            DefineSection("Scripts", () =>
            {
                WriteLiteral("\r\n    ");
                Write(Scripts.Render("~/bundles/jqueryval"));
                WriteLiteral("\r\n\r\n    <script>\r\n" +
                             "        $(document).ready(function() {\r\n" +
                             "            $.ajax({\r\n" +
                             "                type: \"GET\",\r\n" +
                             "                url: '");
                // Html.Raw keeps the ampersands between query values from being HTML-encoded
                // inside the script string. With cache false, jQuery appends a timestamp parameter
                // so the browser never serves a stored list.
                Write(Html.Raw(Url.Action("GetObjects", "Home",
                    new { rules = Model.ObjectParmeter, id = Model.ObjectID, objectType = "multiple" })));
                // ajaxComplete fires after every jQuery Ajax request, including the form post, so
                // chosen and filestyle are applied again to markup that has just been inserted.
                // myFunction sends only the first selected file, and it posts nothing when the
                // input is empty.
                WriteLiteral("',\r\n" +
                             "                cache: false,\r\n" +
                             "                     success: function(data) { $('#Rulesddl').html(data); }\r\n" +
                             "});\r\n" +
                             "                });\r\n" +
                             "    </script>\r\n\r\n" +
                             "    <script>\r\n" +
                             "        $(document).ajaxComplete(function() {\r\n" +
                             "            $('.chosen-select').chosen();\r\n" +
                             "            $(\":file\").filestyle({ input: false, buttonName: \"Button__Button\", badge: false });\r\n" +
                             "        });\r\n" +
                             "    </script>\r\n\r\n" +
                             "    <script>\r\n" +
                             "        function myFunction() {\r\n" +
                             "            var formData = new FormData();\r\n" +
                             "            if (document.getElementById(\"FileUpload\").files.length != 0) {\r\n" +
                             "                var file = document.getElementById(\"FileUpload\").files[0];\r\n" +
                             "                formData.append(\"FileUpload\", file);\r\n" +
                             "                $.ajax({\r\n" +
                             "                    type: \"POST\",\r\n" +
                             "                    url: '");
                // This upload URL carries no rules or id values, only the multiple list type and
                // the iscsv flag that makes GetObjects read the posted file.
                Write(Html.Raw(Url.Action("GetObjects", "Home", new { objectType = "multiple", iscsv = "true" })));
                // With processData and contentType set to false, jQuery sends the FormData
                // unchanged, and the browser sets the multipart boundary header itself.
                WriteLiteral("',\r\n" +
                             "                    data: formData,\r\n" +
                             "                    contentType: false,\r\n" +
                             "                    cache: false,\r\n" +
                             "                    processData: false,\r\n" +
                             "                    success: function(data) { $('#Rulesddl').html(data);\r\n" +
                             "                    }\r\n" +
                             "                });\r\n" +
                             "            }\r\n" +
                             "        };\r\n" +
                             "    </script>\r\n\r\n\r\n\r\n");
            });
        }
    }
}
