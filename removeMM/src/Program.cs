/*
 * Removes the "/AzMM" application from "Default Web Site" and then the "AzMMAppPool" application
 * pool through the IIS configuration API, but only when that pool exists. Each step opens its own
 * ServerManager and commits its change at once, so the application is removed before the pool is.
 */
using Microsoft.Web.Administration;
using System;
using System.Linq;

namespace removeMM {
    internal class Program {
        private const string appPoolName = "AzMMAppPool";
        private const string webName = "Default Web Site";
        private const string appName = "/AzMM";

        private static void Main(string[] args) {
            try {
                if (PoolExists())
                    ResetWebsite();
            }
            catch (Exception ex) {
                // If removing the application throws, the pool is left in place and only the
                // message is printed.
                Console.WriteLine(ex.Message);
            }
        }

        private static bool PoolExists() {
            var exists = false;
            using (ServerManager serverManager = new ServerManager()) {
                exists = serverManager.ApplicationPools.Any(t => t.Name == appPoolName);
            }

            return exists;
        }

        public static void DeleteApplicationPool() {
            using (var serverManager = new ServerManager()) {
                var applicationPool = serverManager.ApplicationPools[appPoolName];

                serverManager.ApplicationPools.Remove(applicationPool);
                serverManager.CommitChanges();
            }
        }

        private static void DeleteWebsite() {
            using (var serverManager = new ServerManager()) {
                var website = serverManager.Sites[webName];
                var application = website.Applications[appName];

                website.Applications.Remove(application);
                serverManager.CommitChanges();
            }
        }

        private static void ResetWebsite() {
            DeleteWebsite();
            // PoolExists opens a fresh ServerManager, which reads the configuration committed by
            // DeleteWebsite before the pool is looked up by name.
            if (PoolExists())
                DeleteApplicationPool();
        }
    }
}
