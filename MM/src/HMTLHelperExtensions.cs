/*
 * Razor helpers that read the current request's route values: one returns a CSS class when a given
 * controller and action match the current route, and the other returns the current action name.
 */
using System.Web.Mvc;

namespace MM
{
    public static class HMTLHelperExtensions
    {
        public static string IsSelected(this HtmlHelper html, string controller = null, string action = null, string cssClass = null)
        {
            if (string.IsNullOrEmpty(cssClass))
            {
                cssClass = "active";
            }

            string currAction = (string)html.ViewContext.RouteData.Values["action"];
            string currController = (string)html.ViewContext.RouteData.Values["controller"];

            // An omitted controller or action falls back to the current one, so
            // IsSelected(controller: "Home") returns "active" on any Home action.
            if (string.IsNullOrEmpty(controller))
            {
                controller = currController;
            }

            if (string.IsNullOrEmpty(action))
            {
                action = currAction;
            }

            return controller == currController && action == currAction ? cssClass : string.Empty;
        }

        public static string PageClass(this HtmlHelper html)
        {
            return (string)html.ViewContext.RouteData.Values["action"];
        }
    }
}
