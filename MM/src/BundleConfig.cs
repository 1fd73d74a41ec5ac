/*
 * Registers three named script bundles at application start. Layout's Scripts.Render call looks
 * them up by these paths and writes one script tag per file, in the order listed.
 */
using System.Web.Optimization;

namespace MM
{
    public class BundleConfig
    {
        public static void RegisterBundles(BundleCollection bundles)
        {
            // jQuery comes first in its own bundle because the plugins in the bootstrap bundle
            // need it to be loaded before them.
            bundles.Add(new ScriptBundle("~/bundles/jquery").Include(
                "~/Scripts/jquery.min.js",
                "~/Scripts/jquery.unobtrusive-ajax.min.js"));

            bundles.Add(new ScriptBundle("~/bundles/jqueryval").Include(
                "~/Scripts/jquery.validate.min.js",
                "~/Scripts/jquery.validate.unobtrusive.min.js"));

            // chosen.jquery supplies the .chosen() call that the views apply to their select
            // lists.
            bundles.Add(new ScriptBundle("~/bundles/bootstrap").Include(
                "~/Scripts/bootstrap.min.js",
                "~/Scripts/chosen.jquery.min.js",
                "~/Scripts/bootstrap-filestyle.min.js"));
        }
    }
}
