/*
 * Renders the Settings page in two parts. The Ajax form posts the two feature switches and the
 * date format to Settings/Index and shows the reply in #settingsResult. The licence fields sit
 * outside that form, so Save does not post them. The key is sent by its own GET request to SetKey
 * when Install Key is clicked.
 */
using System.Web.Mvc;
using System.Web.Mvc.Ajax;
using System.Web.Mvc.Html;
using MM.Models;

namespace ASP
{
    [System.Web.WebPages.PageVirtualPath("~/Views/Settings/Index.cshtml")]
    public class _Page_Views_Settings_Index_cshtml : WebViewPage<Settings>
    {
        public override void Execute()
        {
            WriteLiteral("<div class=\"pTop10\"></div>\r\n");
            var options = new AjaxOptions { HttpMethod = "post", InsertionMode = InsertionMode.Replace, UpdateTargetId = "settingsResult", LoadingElementId = "divloading" };
            using (Ajax.BeginForm("Index", "Settings", options))
            {
                WriteLiteral("<div class=\"form-horizontal container\">\r\n    <span class=\"customfontBd iconBar\">Settings</span>\r\n" +
                             "    <div class=\"form-group pTop10\">");
                Write(Html.LabelFor(m => m.EnableInstantMM, new { @class = "control-label col-md-2" }));
                WriteLiteral("<div class=\"col-md-10\">");
                // CheckBoxFor also writes a hidden "false" input, so an unchecked box posts false
                // and not nothing.
                Write(Html.CheckBoxFor(m => m.EnableInstantMM));
                WriteLiteral("</div></div>\r\n    <div class=\"form-group\">");
                Write(Html.LabelFor(m => m.EnableManage, new { @class = "control-label col-md-2" }));
                WriteLiteral("<div class=\"col-md-10\">");
                Write(Html.CheckBoxFor(m => m.EnableManage));
                WriteLiteral("</div></div>\r\n    <div class=\"form-group\">");
                // The label is taken from DateConfigList's metadata, while the selected value
                // posts as DateConfig.
                Write(Html.LabelFor(m => m.DateConfigList, new { @class = "control-label col-md-2" }));
                WriteLiteral("<div class=\"col-md-10\">");
                // Model.DateConfigList must not be null; DropDownListFor marks the option that
                // matches DateConfig as selected.
                Write(Html.DropDownListFor(m => m.DateConfig, Model.DateConfigList, new { @class = "form-control" }));
                WriteLiteral("</div></div>\r\n    <div class=\"form-group\"><div class=\"col-md-offset-2 col-md-10\">\r\n" +
                             "        <input type=\"submit\" value=\"Save\" class=\"btn btn-primary\" />\r\n" +
                             "        <div id=\"divloading\" style=\"display:none\"><i class=\"fa fa-spinner fa-spin\"></i> Working...</div>\r\n" +
                             "        <div id=\"settingsResult\"></div>\r\n    </div></div>\r\n</div>\r\n");
            }
            // Expiry date and version are display-only text, HTML-encoded by Write.
            WriteLiteral("<div class=\"form-horizontal container\">\r\n    <div class=\"form-group\">");
            Write(Html.LabelFor(m => m.LicenseExpire, new { @class = "control-label col-md-2" }));
            WriteLiteral("<div class=\"col-md-10 form-control-static\" id=\"LicenseExpire\">");
            Write(Model.LicenseExpire);
            WriteLiteral("</div></div>\r\n    <div class=\"form-group\">");
            Write(Html.LabelFor(m => m.AppVersion, new { @class = "control-label col-md-2" }));
            WriteLiteral("<div class=\"col-md-10 form-control-static\" id=\"AppVersion\">");
            Write(Model.AppVersion);
            WriteLiteral("</div></div>\r\n    <div class=\"form-group\">");
            Write(Html.LabelFor(m => m.LicenseKey, new { @class = "control-label col-md-2" }));
            WriteLiteral("<div class=\"col-md-10\"><div class=\"input-group\">");
            // TextBoxFor gives the input the id LicenseKey, which the Install Key script reads.
            Write(Html.TextBoxFor(m => m.LicenseKey, new { @class = "form-control" }));
            WriteLiteral("<span class=\"input-group-btn\"><button type=\"button\" id=\"SetKey\" class=\"btn btn-default\">Install Key</button></span></div>\r\n" +
                         "        <div id=\"keyResult\"></div></div></div>\r\n</div>\r\n");
            DefineSection("Scripts", () =>
            {
                WriteLiteral("\r\n<script>\r\n    $('#SetKey').click(function () {\r\n        $.ajax({ type: \"GET\", url: '");
                Write(Url.Action("SetKey", "Settings"));
                // The key travels as a query-string parameter of a GET request, and the reply's
                // HTML replaces #keyResult.
                WriteLiteral("', data: { LicenseKey: $('#LicenseKey').val() }, cache: false, success: function (data) { $('#keyResult').html(data); } });\r\n" +
                             "    });\r\n</script>\r\n");
            });
        }
    }
}
