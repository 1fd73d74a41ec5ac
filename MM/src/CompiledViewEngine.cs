/*
 * Serves every view from classes already in this assembly, using a map from PageVirtualPath to
 * type that is built when the engine is created. Register makes this engine the only view engine
 * and also the virtual path factory, so views, partials, layouts and _ViewStart pages all resolve
 * through Exists and CreateInstance. A view type is created anew for each render.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using System.Web.WebPages;

namespace MM
{
    /// <summary>
    /// Finds the views among this assembly's compiled view classes by their PageVirtualPath, since
    /// no .cshtml is compiled at run time. The same map serves layouts, partials and _ViewStart
    /// through VirtualPathFactoryManager.
    /// </summary>
    public class CompiledViewEngine : RazorViewEngine, IVirtualPathFactory
    {
        /// <summary>
        /// ToDictionary throws on two types with the same path, compared case-insensitively, so
        /// each view path must be declared only once.
        /// </summary>
        private readonly Dictionary<string, Type> views = typeof(CompiledViewEngine).Assembly.GetTypes()
            .Where(t => t.GetCustomAttribute<PageVirtualPathAttribute>() != null)
            .ToDictionary(t => t.GetCustomAttribute<PageVirtualPathAttribute>().VirtualPath, StringComparer.OrdinalIgnoreCase);

        public static void Register()
        {
            var engine = new CompiledViewEngine();
            // Clearing the list first leaves this engine as the only one, so a view that is not
            // compiled into the assembly is reported as not found.
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(engine);
            // With the factory registered, layout and partial paths named inside a view are
            // created from the same map.
            VirtualPathFactoryManager.RegisterVirtualPathFactory(engine);
        }

        public bool Exists(string virtualPath) { return views.ContainsKey(virtualPath); }

        /// <summary>
        /// An unknown path throws KeyNotFoundException; the MVC lookup calls FileExists first, so
        /// views normally reach this only for paths that are known.
        /// </summary>
        public object CreateInstance(string virtualPath) { return Activator.CreateInstance(views[virtualPath]); }

        /// <summary>
        /// RazorViewEngine tests each candidate location through this method, so its search formats
        /// are matched against the map.
        /// </summary>
        protected override bool FileExists(ControllerContext controllerContext, string virtualPath) { return Exists(virtualPath); }

        protected override IView CreateView(ControllerContext controllerContext, string viewPath, string masterPath)
        {
            return new CompiledView(controllerContext, viewPath, masterPath, true, this);
        }

        protected override IView CreatePartialView(ControllerContext controllerContext, string partialPath)
        {
            // Partials pass false for runViewStartPages, so _ViewStart and its layout are not
            // applied to partial output.
            return new CompiledView(controllerContext, partialPath, null, false, this);
        }

        private class CompiledView : RazorView
        {
            private readonly CompiledViewEngine engine;

            public CompiledView(ControllerContext controllerContext, string viewPath, string layoutPath, bool runViewStartPages, CompiledViewEngine engine)
                : base(controllerContext, viewPath, layoutPath, runViewStartPages, engine.FileExtensions)
            {
                this.engine = engine;
            }

            public override void Render(ViewContext viewContext, TextWriter writer)
            {
                // Supplies the engine's instance to RazorView.RenderView in place of the one the
                // base Render would build from the path.
                RenderView(viewContext, writer, engine.CreateInstance(ViewPath));
            }
        }
    }
}
