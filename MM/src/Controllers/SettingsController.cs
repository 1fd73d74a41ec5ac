/*
 * Reads and writes site settings and installs a license key, storing each change in the
 * appSettings section of the application's web.config. Index on GET loads the current values
 * through Settings.GetSettings, and Index on POST writes EnableInstantMM, EnableManage and
 * DateConfig. SetKey checks a key through Quarovel.InstallKey and stores it under the Splinter
 * entry only when it is valid and has days remaining. Both write paths report their outcome
 * through the _InstallLoading partial as a ProcessResult.
 */
namespace MM.Controllers
{
    using Models;
    using System;
    using System.Configuration;
    using System.Web.Configuration;
    using System.Web.Mvc;

    public class SettingsController : Controller
    {

        #region Actions

        // GET: Settings
        [HttpGet()]
        public ActionResult Index(string Users)
        {
            Settings set = Settings.GetSettings();
            return View(set);
        }

        [HttpPost()]
        public ActionResult Index(Settings settings)
        {
            //Return for response
            ProcessResult results = new ProcessResult();

            // "~" opens the web.config at the application root; the three keys written below must
            // already exist in appSettings, since the settings indexer returns null for a missing
            // key.
            Configuration configManager = WebConfigurationManager.OpenWebConfiguration("~");
            AppSettingsSection section = (AppSettingsSection)configManager.GetSection("appSettings");

            if (section != null)
            {
                // Booleans are stored through ToString, so they read "True" or "False".
                section.Settings["EnableInstantMM"].Value = settings.EnableInstantMM.ToString();
                section.Settings["EnableManage"].Value = settings.EnableManage.ToString();
                section.Settings["DateConfig"].Value = settings.DateConfig;
                configManager.Save(); //Save Web.Config
            }

            results.Message = "<b>Sucess:</b> Configuration has been updated sucessfully";
            results.Successful = true;

            return PartialView("_InstallLoading", results);
        }

        public ActionResult SetKey(string LicenseKey)
        {
            ProcessResult results = new ProcessResult();
            try
            {
                //Send Message
                string sMessage = "";
                ProcessResult r1 = new ProcessResult();
                // Starts as true so that only an invalid or expired key turns it false; a valid
                // key with no appSettings section leaves the message empty.
                r1.Successful = true; //Default is true 

                Configuration configManager = WebConfigurationManager.OpenWebConfiguration("~");
                AppSettingsSection section = (AppSettingsSection)configManager.GetSection("appSettings");

                //Check License
                Quarovel r3 = Quarovel.InstallKey(LicenseKey);
                // A key needs both a true LicenseValid and at least one remaining day, so a result
                // with 0 days left is rejected just like an invalid one.
                if (r3.LicenseValid == true && r3.NumberOfDayRemaining > 0)
                {
                    if (section != null)
                    {
                        section.Settings["Splinter"].Value = LicenseKey;
                        sMessage = "<b>Sucess:</b> License Key has been installed sucessfully";
                        configManager.Save(); //Save Web.Config
                    }
                }
                else
                {
                    sMessage = "<b>Error:</b> License Key Invalid or Expired.  Please contact support@mm-licensing.example";
                    r1.Successful = false;
                }

                r1.Message = sMessage;
                results = r1;
            }
            catch (Exception ex)
            {
                // Exceptions other than the two types checked below pass their own message through
                // unchanged.
                string Message = ex.Message;

                //These are the errors that commonly occur when incorrect key is used (a key that is no Base-64 text, or
                //data that can't be decrypted); they are told by type, since .NET and Mono word their messages differently.
                if (ex is FormatException || ex is System.Security.Cryptography.CryptographicException)
                {
                    Message = "License Key Invalid.  Please contact support@mm-licensing.example";
                }

                results.Message = "<b>Error:</b> " + Message;
                results.Successful = false;
            }

            return PartialView("_InstallLoading", results);
        }

        #endregion
    }
}
