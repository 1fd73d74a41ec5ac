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
            using (ServerManager vsrvman = new ServerManager())
            {
                ApplicationPool apc_myAppiAppPool = vsrvman.ApplicationPools.Add(myAppPoolName);

                apc_myAppiAppPool.AutoStart = true;
                apc_myAppiAppPool.ManagedPipelineMode = ManagedPipelineMode.Integrated;
                apc_myAppiAppPool.ManagedRuntimeVersion = "v4.0";
                apc_myAppiAppPool.ProcessModel.IdleTimeout = TimeSpan.Zero;
                apc_myAppiAppPool.Recycling.PeriodicRestart.Time = TimeSpan.Zero;
                apc_myAppiAppPool.SetAttributeValue("startmode", "AlwaysRunning");
                apc_myAppiAppPool.SetAttributeValue("autostart", true);
                apc_myAppiAppPool.ProcessModel.IdentityType = ProcessModelIdentityType.NetworkService;

                apc_myAppiAppPool.ProcessModel.IdentityType = ProcessModelIdentityType.SpecificUser;

                apc_myAppiAppPool.ProcessModel.UserName = myAppPoolUser;
                apc_myAppiAppPool.ProcessModel.Password = myAppPoolPass;

                vsrvman.CommitChanges();
            }
        }

        public static string CreateSite(string myAppPoolName)
        {
            using (ServerManager vsrvman = new ServerManager())
            {
                Site appSite = vsrvman.Sites["Default Web Site"];

                string myRightSite = Assembly.GetEntryAssembly().Location;
                myRightSite = myRightSite.Replace("AzMMConfig.exe", "Website");

                Application viewerApp = appSite.Applications.Add("/AzMM", myRightSite);

                viewerApp.ApplicationPoolName = myAppPoolName;

                viewerApp.SetAttributeValue("preloadEnabled", true);

                //Don't forget to save!
                vsrvman.CommitChanges();

                return myRightSite;
            }
        }

        public static void SetConfig(string path, string TennantIDBox, string clientIDBox, string clientSecretBox, string domainBox, string myAppPoolUser, string myAppPoolPass, string dateConfig)
        {
            string myConfig = path + "\\Web.config";

            System.Configuration.Configuration myWebConfig = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = myConfig }, ConfigurationUserLevel.None);

            myWebConfig.AppSettings.Settings["TennantID"].Value = TennantIDBox;
            myWebConfig.AppSettings.Settings["ClientID"].Value = clientIDBox;
            myWebConfig.AppSettings.Settings["CSec"].Value = rocco.TurtleIn(clientSecretBox,"7RkPn9sUd");
            myWebConfig.AppSettings.Settings["Domain"].Value = domainBox;
            myWebConfig.AppSettings.Settings["User"].Value = myAppPoolUser;
            myWebConfig.AppSettings.Settings["Sonic"].Value = rocco.TurtleIn(myAppPoolPass, "7RkPn9sUd");
            myWebConfig.AppSettings.Settings["DateConfig"].Value = dateConfig;

            if (myWebConfig.AppSettings.Settings["Splinter"].Value == "")
            {
                //setting the key determines the viewer date
                myWebConfig.AppSettings.Settings["Splinter"].Value = rocco.GetKey();
            }

            myWebConfig.Save(ConfigurationSaveMode.Minimal, true);
        }
        public static void ResetWebsite()
        {
            DeleteWebsite();
            DeleteApplicationPool();
        }

        private static void DeleteApplicationPool()
        {
            using (ServerManager vsrvman = new ServerManager())
            {
                ApplicationPool ViewerApplicationPool = vsrvman.ApplicationPools["AzMMAppPool"];
                vsrvman.ApplicationPools.Remove(ViewerApplicationPool);
                vsrvman.CommitChanges();
            }
        }

        private static void DeleteWebsite()
        {
            using (ServerManager vsrvman = new ServerManager())
            {
                Site defaultSite = vsrvman.Sites["Default Web Site"];
                Application azMMApp = defaultSite.Applications["/AzMM"];
                //remove if it exists
                if (azMMApp != null)
                {
                    defaultSite.Applications.Remove(azMMApp);
                    vsrvman.CommitChanges();
                }
            }
        }

        public static bool PoolExists()
        {
            bool exists = false;

            using (ServerManager manager = new ServerManager())
            {
                exists = manager.ApplicationPools.Any(t => t.Name == "AzMMAppPool");
            }

            return exists;
        }
    }
}
