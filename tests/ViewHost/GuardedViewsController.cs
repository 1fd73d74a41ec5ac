using System.Web.Mvc;
using MM.Models;

namespace ViewHost
{
    public class GuardedViewsController : Controller
    {
        // GET /GuardedViews/Show/{Rules|InstantMM|Manage}
        public ActionResult Show(string id)
        {
            // Rendered as Home's own views, so their partials are found beside them.
            RouteData.Values["controller"] = "Home";
            RouteData.Values["action"] = id;
            return View(id, new MMObjects { ObjectParmeter = Request["rules"] });
        }
    }
}
