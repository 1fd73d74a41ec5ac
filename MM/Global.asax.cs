using System.Web;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web.Routing;
using MM.Models;

namespace MM
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            FilterConfig.RegisterGlobalFilters(GlobalFilters.Filters);

            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // The default action is Home's Rules, so Settings, whose page is Index, gets its own route.
            RouteTable.Routes.MapRoute("Settings", "Settings/{action}", new { controller = "Settings", action = "Index" });
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Rules", id = UrlParameter.Optional });

            BundleConfig.RegisterBundles(BundleTable.Bundles);
            CompiledViewEngine.Register();
        }

        protected void Session_Start()
        {
            // Rules, InstantMM and Manage read the licence state from the session.
            Session["CheckStatus"] = Quarovel.CheckLicense();
        }
    }
}

namespace ASP
{
    /// <summary>The application class that the compiled views cast Context.ApplicationInstance to.</summary>
    public class global_asax : MM.MvcApplication
    {
    }
}
