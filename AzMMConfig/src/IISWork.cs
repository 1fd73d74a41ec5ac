/*
 * Creates and configures an IIS application pool and an /AzMM application under "Default Web
 * Site", fills in that application's Web.config, and removes both again. Each method opens its own
 * ServerManager and writes nothing to IIS until CommitChanges. SetAppPool runs before CreateSite
 * so the pool exists when the application is bound to it. The folder CreateSite returns is the
 * path SetConfig expects. PoolExists and DeleteApplicationPool use the fixed name "AzMMAppPool",
 * so they only find the pool if SetAppPool was given that name.
 */
using Microsoft.Web.Administration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.Reflection;

namespace AzMMConfig
{
    public class IISWork
    {
        public static void SetAppPool(string myAppPoolName, string myAppPoolUser, string myAppPoolPass)
        {
            //Configure new app-pool for Viewer site
            using (ServerManager serverManager = new ServerManager())
            {
                // Callers can check PoolExists first to see whether the pool is already there.
                ApplicationPool appPool = serverManager.ApplicationPools.Add(myAppPoolName);

                appPool.AutoStart = true;
                appPool.ManagedPipelineMode = ManagedPipelineMode.Integrated;
                appPool.ManagedRuntimeVersion = "v4.0";
                // A zero idle timeout and a zero periodic restart time stop the worker process
                // from shutting down when idle or recycling on a schedule. With AlwaysRunning, the
                // pool stays up.
                appPool.ProcessModel.IdleTimeout = TimeSpan.Zero;
                appPool.Recycling.PeriodicRestart.Time = TimeSpan.Zero;
                appPool.SetAttributeValue("startmode", "AlwaysRunning");
                appPool.SetAttributeValue("autostart", true);
                appPool.ProcessModel.IdentityType = ProcessModelIdentityType.NetworkService;

                // This later assignment replaces NetworkService, so the pool runs as the given
                // user.
                appPool.ProcessModel.IdentityType = ProcessModelIdentityType.SpecificUser;

                appPool.ProcessModel.UserName = myAppPoolUser;
                appPool.ProcessModel.Password = myAppPoolPass;

                serverManager.CommitChanges();
            }
        }

        public static string CreateSite(string myAppPoolName)
        {
            using (ServerManager serverManager = new ServerManager())
            {
                Site appSite = serverManager.Sites["Default Web Site"];

                // For example, an entry assembly at C:\Tools\AzMMConfig.exe gives
                // C:\Tools\Website. If the executable has another name, the path stays unchanged.
                string sitePath = Assembly.GetEntryAssembly().Location;
                sitePath = sitePath.Replace("AzMMConfig.exe", "Website");

                Application viewerApp = appSite.Applications.Add("/AzMM", sitePath);

                viewerApp.ApplicationPoolName = myAppPoolName;

                // With preloadEnabled and an AlwaysRunning pool, the application is loaded before
                // the first request arrives.
                viewerApp.SetAttributeValue("preloadEnabled", true);

                //Don't forget to save!
                serverManager.CommitChanges();

                return sitePath;
            }
        }

        public static void SetConfig(string path, string TennantIDBox, string clientIDBox, string clientSecretBox, string domainBox, string myAppPoolUser, string myAppPoolPass, string dateConfig)
        {
            string myConfig = path + "\\Web.config";

            // Mapping the file as an exe configuration lets the Web.config appSettings be edited
            // outside IIS.
            System.Configuration.Configuration myWebConfig = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = myConfig }, ConfigurationUserLevel.None);

            // Each key must already exist in appSettings. A missing key gives null from the
            // indexer, and setting Value then throws.
            myWebConfig.AppSettings.Settings["TennantID"].Value = TennantIDBox;
            myWebConfig.AppSettings.Settings["ClientID"].Value = clientIDBox;
            // The secret and password are stored encrypted with TurtleIn. Code that reads them
            // needs TurtleOut with the same key string.
            myWebConfig.AppSettings.Settings["CSec"].Value = rocco.TurtleIn(clientSecretBox,"7RkPn9sUd");
            myWebConfig.AppSettings.Settings["Domain"].Value = domainBox;
            myWebConfig.AppSettings.Settings["User"].Value = myAppPoolUser;
            myWebConfig.AppSettings.Settings["Sonic"].Value = rocco.TurtleIn(myAppPoolPass, "7RkPn9sUd");
            myWebConfig.AppSettings.Settings["DateConfig"].Value = dateConfig;

            // Splinter is written only when it is empty, so running setup again keeps the existing
            // value.
            if (myWebConfig.AppSettings.Settings["Splinter"].Value == "")
            {
                //setting the key determines the viewer date
                myWebConfig.AppSettings.Settings["Splinter"].Value = rocco.GetKey();
            }

            // Passing true saves the file even if nothing is marked as modified.
            myWebConfig.Save(ConfigurationSaveMode.Minimal, true);
        }
        public static void ResetWebsite()
        {
            // The application goes before the pool because it refers to the pool by name.
            DeleteWebsite();
            DeleteApplicationPool();
        }

        private static void DeleteApplicationPool()
        {
            using (ServerManager serverManager = new ServerManager())
            {
                // This looks up the fixed name, not the name passed to SetAppPool.
                ApplicationPool ViewerApplicationPool = serverManager.ApplicationPools["AzMMAppPool"];
                serverManager.ApplicationPools.Remove(ViewerApplicationPool);
                serverManager.CommitChanges();
            }
        }

        private static void DeleteWebsite()
        {
            using (ServerManager serverManager = new ServerManager())
            {
                Site defaultSite = serverManager.Sites["Default Web Site"];
                Application azMMApp = defaultSite.Applications["/AzMM"];
                //remove if it exists
                if (azMMApp != null)
                {
                    defaultSite.Applications.Remove(azMMApp);
                    serverManager.CommitChanges();
                }
            }
        }

        public static bool PoolExists()
        {
            bool exists = false;

            using (ServerManager manager = new ServerManager())
            {
                // This only reads the pool list, so no CommitChanges is needed.
                exists = manager.ApplicationPools.Any(t => t.Name == "AzMMAppPool");
            }

            return exists;
        }
    }
}
