/*
 * Sets the shared layout for views under ~/Views before each view runs, and a private static
 * factory method in a separate class returns a new instance of that start page. The page also
 * exposes the current application object as a global_asax.
 */
namespace __ASP {
    /// <summary>
    ///FastObjectFactory_app_web_okac25wi 的摘要描述
    ///</summary>
    internal class FastObjectFactory_app_web_okac25wi {
        
        private FastObjectFactory_app_web_okac25wi() {
        }
        
        /// <summary>
        ///請不要使用此方法。線上執行的時地式編譯程式才會使用此方法來以快速方式存取建構函式。
        ///</summary>
        /// <returns>一個要建立的類別實例</returns>
        private static object Create_ASP__Page_Views__ViewStart_cshtml() {
            return new ASP._Page_Views__ViewStart_cshtml();
        }
    }
}
namespace ASP {
    using System.Web;
    using System.Security;
    using System.Web.WebPages;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.SessionState;
    using System.Web.Mvc;
    using System.Web.Mvc.Ajax;
    using System.Web.Mvc.Html;
    using System.Web.Routing;
    
    
    /// <summary>
    ///_Page_Views__ViewStart_cshtml 的摘要描述
    ///</summary>
    [System.Web.WebPages.PageVirtualPathAttribute("~/Views/_ViewStart.cshtml")]
    public class _Page_Views__ViewStart_cshtml : System.Web.Mvc.ViewStartPage {
        
        public _Page_Views__ViewStart_cshtml() {
        }
        
        protected global_asax ApplicationInstance {
            get {
                // The cast throws InvalidCastException if the running application instance is not
                // a global_asax.
                return ((global_asax)(this.Context.ApplicationInstance));
            }
        }
        
        public override void Execute() {
            // Views run under this start page take this layout unless a view assigns its own
            // Layout.
            this.Layout = "~/Views/Shared/_Layout.cshtml";
            // Emits a single CRLF straight to the output without HTML encoding.
            this.WriteLiteral("\r\n");
        }
    }
}
#pragma warning restore 1591
