// Stand-in for System.Web.Optimization (Microsoft.AspNet.Web.Optimization), which isn't served
// here. Only the members the site calls: bundles registered at start, and Scripts.Render writing
// one script tag per file of a bundle, without minifying or joining.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace System.Web.Optimization
{
    public class Bundle
    {
        public Bundle(string virtualPath) { Path = virtualPath; Files = new List<string>(); }

        public string Path { get; private set; }

        public List<string> Files { get; private set; }

        public Bundle Include(params string[] virtualPaths) { Files.AddRange(virtualPaths); return this; }
    }

    public class ScriptBundle : Bundle
    {
        public ScriptBundle(string virtualPath) : base(virtualPath) { }
    }

    public class BundleCollection : List<Bundle>
    {
        public Bundle GetBundleFor(string virtualPath) { return this.FirstOrDefault(b => string.Equals(b.Path, virtualPath, StringComparison.OrdinalIgnoreCase)); }
    }

    public static class BundleTable
    {
        private static readonly BundleCollection bundles = new BundleCollection();

        public static BundleCollection Bundles { get { return bundles; } }
    }

    public static class Scripts
    {
        /// <summary>A script tag for each file of each named bundle; a path that is no bundle stands for itself.</summary>
        public static IHtmlString Render(params string[] paths)
        {
            var html = new StringBuilder();
            foreach (var path in paths)
            {
                var bundle = BundleTable.Bundles.GetBundleFor(path);
                foreach (var file in bundle == null ? new List<string> { path } : bundle.Files)
                {
                    html.AppendFormat("<script src=\"{0}\"></script>\r\n", HttpUtility.HtmlAttributeEncode(VirtualPathUtility.ToAbsolute(file)));
                }
            }
            return new HtmlString(html.ToString());
        }
    }
}
