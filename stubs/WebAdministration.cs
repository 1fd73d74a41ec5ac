// Stand-in for Microsoft.Web.Administration (IIS's configuration), which isn't served and has no
// IIS to talk to here. Only the members that IISWork and removeMM call. The configuration is one
// XML file, $IIS_CONFIG (default ~/.local/share/IIS/applicationHost.config), shared by the setup
// program and the remover; "Default Web Site" exists. A missing pool, site or application is null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public enum ManagedPipelineMode { Integrated, Classic }

    public enum ProcessModelIdentityType { LocalSystem, LocalService, NetworkService, SpecificUser, ApplicationPoolIdentity }

    public sealed class ServerManager : IDisposable
    {
        private static readonly string File = Environment.GetEnvironmentVariable("IIS_CONFIG")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IIS", "applicationHost.config");

        private readonly XDocument config;

        public ServerManager()
        {
            config = System.IO.File.Exists(File) ? XDocument.Load(File)
                : new XDocument(new XElement("configuration", new XElement("system.applicationHost",
                    new XElement("applicationPools"),
                    new XElement("sites", new XElement("site", new XAttribute("name", "Default Web Site"), new XAttribute("id", 1),
                        new XElement("application", new XAttribute("path", "/")))))));
            var host = config.Root.Element("system.applicationHost");
            ApplicationPools = new ApplicationPoolCollection(host.Element("applicationPools"));
            Sites = new SiteCollection(host.Element("sites"));
        }

        public ApplicationPoolCollection ApplicationPools { get; private set; }

        public SiteCollection Sites { get; private set; }

        public void CommitChanges()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(File));
            config.Save(File);
        }

        public void Dispose() { }
    }

    /// <summary>One element of the configuration; attribute names match whatever their case.</summary>
    public class ConfigurationElement
    {
        internal readonly XElement Element;

        internal ConfigurationElement(XElement element) { Element = element; }

        public void SetAttributeValue(string attributeName, object value)
        {
            var existing = Element.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, attributeName, StringComparison.OrdinalIgnoreCase));
            if (existing != null) { existing.Remove(); }
            Element.SetAttributeValue(existing == null ? attributeName : existing.Name.LocalName, value is bool ? value.ToString().ToLowerInvariant() : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        public object GetAttributeValue(string attributeName)
        {
            var attribute = Element.Attributes().FirstOrDefault(a => string.Equals(a.Name.LocalName, attributeName, StringComparison.OrdinalIgnoreCase));
            return attribute == null ? null : attribute.Value;
        }

        internal ConfigurationElement Child(string name)
        {
            var child = Element.Element(name);
            if (child == null) { Element.Add(child = new XElement(name)); }
            return new ConfigurationElement(child);
        }

        internal string Get(string name) { return (string)GetAttributeValue(name); }

        internal T GetEnum<T>(string name) where T : struct
        {
            T value;
            Enum.TryParse(Get(name), true, out value);
            return value;
        }

        /// <summary>
        /// In this stub, an absent time reads as zero, whereas IIS gives a missing attribute its
        /// schema default, such as 20 minutes for idleTimeout.
        /// </summary>
        internal TimeSpan GetTime(string name) { return TimeSpan.Parse(Get(name) ?? "00:00:00"); }
    }

    /// <summary>A list of the elements named tag under a parent, looked up by their key attribute.</summary>
    public abstract class ElementCollection<T> : IEnumerable<T> where T : ConfigurationElement
    {
        private readonly XElement parent;
        private readonly string tag;
        private readonly string key;

        internal ElementCollection(XElement parent, string tag, string key) { this.parent = parent; this.tag = tag; this.key = key; }

        protected abstract T Wrap(XElement element);

        public T this[string name]
        {
            get { return this.FirstOrDefault(e => e.Get(key) == name); }
        }

        protected T AddElement(params object[] content)
        {
            var element = new XElement(tag, content);
            parent.Add(element);
            return Wrap(element);
        }

        public void Remove(T element) { element.Element.Remove(); }

        public IEnumerator<T> GetEnumerator() { return parent.Elements(tag).Select(Wrap).ToList().GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public class ApplicationPoolCollection : ElementCollection<ApplicationPool>
    {
        internal ApplicationPoolCollection(XElement parent) : base(parent, "add", "name") { }

        protected override ApplicationPool Wrap(XElement element) { return new ApplicationPool(element); }

        public ApplicationPool Add(string name) { return AddElement(new XAttribute("name", name)); }
    }

    public class ApplicationPool : ConfigurationElement
    {
        internal ApplicationPool(XElement element) : base(element) { }

        public string Name { get { return Get("name"); } }

        /// <summary>
        /// In this stub, an absent autoStart reads as false, whereas IIS treats a missing autoStart
        /// on an application pool as true.
        /// </summary>
        public bool AutoStart { get { return Get("autoStart") == "true"; } set { SetAttributeValue("autoStart", value); } }

        public ManagedPipelineMode ManagedPipelineMode { get { return GetEnum<ManagedPipelineMode>("managedPipelineMode"); } set { SetAttributeValue("managedPipelineMode", value); } }

        public string ManagedRuntimeVersion { get { return Get("managedRuntimeVersion"); } set { SetAttributeValue("managedRuntimeVersion", value); } }

        public ProcessModel ProcessModel { get { return new ProcessModel(Child("processModel").Element); } }

        public Recycling Recycling { get { return new Recycling(Child("recycling").Element); } }
    }

    public class ProcessModel : ConfigurationElement
    {
        internal ProcessModel(XElement element) : base(element) { }

        public TimeSpan IdleTimeout { get { return GetTime("idleTimeout"); } set { SetAttributeValue("idleTimeout", value); } }

        /// <summary>
        /// In this stub, an absent identityType reads as LocalSystem, the enum's first value,
        /// whereas IIS defaults an application pool's identity to ApplicationPoolIdentity.
        /// </summary>
        public ProcessModelIdentityType IdentityType { get { return GetEnum<ProcessModelIdentityType>("identityType"); } set { SetAttributeValue("identityType", value); } }

        public string UserName { get { return Get("userName"); } set { SetAttributeValue("userName", value); } }

        public string Password { get { return Get("password"); } set { SetAttributeValue("password", value); } }
    }

    public class Recycling : ConfigurationElement
    {
        internal Recycling(XElement element) : base(element) { }

        public PeriodicRestart PeriodicRestart { get { return new PeriodicRestart(Child("periodicRestart").Element); } }
    }

    public class PeriodicRestart : ConfigurationElement
    {
        internal PeriodicRestart(XElement element) : base(element) { }

        public TimeSpan Time { get { return GetTime("time"); } set { SetAttributeValue("time", value); } }
    }

    public class SiteCollection : ElementCollection<Site>
    {
        internal SiteCollection(XElement parent) : base(parent, "site", "name") { }

        protected override Site Wrap(XElement element) { return new Site(element); }
    }

    public class Site : ConfigurationElement
    {
        internal Site(XElement element) : base(element) { }

        public string Name { get { return Get("name"); } }

        public ApplicationCollection Applications { get { return new ApplicationCollection(Element); } }
    }

    public class ApplicationCollection : ElementCollection<Application>
    {
        internal ApplicationCollection(XElement parent) : base(parent, "application", "path") { }

        protected override Application Wrap(XElement element) { return new Application(element); }

        public Application Add(string path, string physicalPath)
        {
            return AddElement(new XAttribute("path", path), new XElement("virtualDirectory", new XAttribute("path", "/"), new XAttribute("physicalPath", physicalPath)));
        }
    }

    public class Application : ConfigurationElement
    {
        internal Application(XElement element) : base(element) { }

        public string Path { get { return Get("path"); } }

        public string ApplicationPoolName { get { return Get("applicationPool"); } set { SetAttributeValue("applicationPool", value); } }
    }
}
