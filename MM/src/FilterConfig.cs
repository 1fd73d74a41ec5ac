/*
 * Adds MVC's HandleErrorAttribute to the global filter collection so it applies to every
 * controller action.
 */
using System.Web.Mvc;

namespace MM
{
    public class FilterConfig
    {
        public static void RegisterGlobalFilters(GlobalFilterCollection filters)
        {
            filters.Add(new HandleErrorAttribute());
        }
    }
}
