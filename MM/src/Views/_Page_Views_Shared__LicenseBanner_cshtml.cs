namespace ASP {
    using System.Web;
    using System.Web.Helpers;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.WebPages;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Optimization;
    using System.Web.Routing;
    using System.Web.WebPages.Html;
    
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("RazorGenerator", "2.0.0.0")]
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/Shared/_LicenseBanner.cshtml")]
    public class _Page_Views_Shared__LicenseBanner_cshtml : System.Web.Mvc.WebViewPage<dynamic> {
        #line hidden
 protected global_asax ApplicationInstance { get { return ((global_asax)(this.Context.ApplicationInstance)); } } 
        public override void Execute() {
            
             string Style="alert-warning";
             string InfoMessage="License has Expired: Go to www.licensing.example/shop to purchase renewal";
             string WebReference="Click Here to Purchase";
             string Icon="fa-exclamation-triangle";
             bool Show=false;
             MM.Models.Quarovel License = MM.Models.Quarovel.CheckLicense();
             
            
            
             if (License.LicenseType == "Trial")
             {
                 if (License.NumberOfDayRemaining < 10 && License.NumberOfDayRemaining > 0)
                 {
                     InfoMessage = "Trial Period Expiring in <b>" + License.NumberOfDayRemaining + "</b> days ";
                     Show = true;
                 }
                 else if (License.NumberOfDayRemaining <= 0)
                 {
                     Style = "alert-danger";
                     InfoMessage = "Trial Period Expired: ";
                     Icon = "fa-times-circle";
                     Show = true;
                 }
             }
             else if (License.LicenseType == "Full")
             {
                 WebReference = "Click Here to Purchase Renewal";
                 if (License.NumberOfDayRemaining < 30 && License.NumberOfDayRemaining > 0)
                 {
                     InfoMessage = "License Expiring in <b>" + License.NumberOfDayRemaining + "</b> days ";
                     Show = true;
                 }
                 else if (License.NumberOfDayRemaining <= 0 && License.NumberOfDayRemaining > -30)
                 {
                     int DaysLeft = 30 + License.NumberOfDayRemaining;
                     InfoMessage = "License Expired: Product will stop working in  <b>" + DaysLeft + "</b> days ";
                     Style = "alert-danger";
                     Icon = "fa-times-circle";
                     Show = true;
                 }
                 else if (License.NumberOfDayRemaining < -29)
                 {
                     InfoMessage = "License Expired:";
                     Style = "alert-danger";
                     Icon = "fa-times-circle";
                     Show = true;
                 }
             }
            
            
            
            
            if (Show)
            {
            
            WriteLiteral("        <div >\r\n            <div");
            
            
            WriteAttribute("class", System.Tuple.Create(" class=\"", 1992), System.Tuple.Create("\"", 2015),
            System.Tuple.Create(System.Tuple.Create("", 2000), System.Tuple.Create<System.Object, System.Int32>("alert", 2000), true),
            System.Tuple.Create(System.Tuple.Create(" ", 2005), System.Tuple.Create<System.Object, System.Int32>(Style, 2006), false));
            
            WriteLiteral(" id=\"LicenseLink\"");
            
            WriteLiteral(" style=\"font-size: 13px\"");
            
            WriteLiteral(">\r\n                <i");
            
            
            WriteAttribute("class", System.Tuple.Create(" class=\"", 2078), System.Tuple.Create("\"", 2100),
            System.Tuple.Create(System.Tuple.Create("", 2086), System.Tuple.Create<System.Object, System.Int32>("fa", 2086), true),
            System.Tuple.Create(System.Tuple.Create(" ", 2088), System.Tuple.Create<System.Object, System.Int32>(Icon, 2089), false),
            System.Tuple.Create(System.Tuple.Create(" ", 2094), System.Tuple.Create<System.Object, System.Int32>("fa-3x", 2095), true));
            
            WriteLiteral(" style=\"vertical-align:middle \"");
            
            WriteLiteral("></i>\r\n                <span");
            
            WriteLiteral(" style=\"padding-right: 10px; font-size: 30px\"");
            
            WriteLiteral("></span>\r\n                <span");
            
            WriteLiteral(" style=\"font-size: 15px\"");
            
            WriteLiteral(">\r\n");
            
            WriteLiteral("                    ");
            
            
            #line 42 "..\..\Views\Shared\_LicenseBanner.cshtml"
               Write(Html.Raw(InfoMessage));
            
            
            #line default
            #line hidden
            WriteLiteral("\r\n                    <a");
            
            WriteLiteral(" class=\"alert-link\"");
            
            WriteLiteral(" href=\"http://www.licensing.example/shop\"");
            
            WriteLiteral(">");
            
            
            #line 43 "..\..\Views\Shared\_LicenseBanner.cshtml"
                                                                 Write(WebReference);
            
            
            #line default
            #line hidden
            WriteLiteral("</a>\r\n                </span>\r\n            </div>\r\n        </div>\r\n");
            
            
            #line 47 "..\..\Views\Shared\_LicenseBanner.cshtml"
}
            
            
            #line default
            #line hidden
            WriteLiteral("\r\n\r\n\r\n\r\n");
            
        }
    }
}
#pragma warning restore 1591
