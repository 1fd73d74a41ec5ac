/*
 * Serves the maintenance pages. License-gated GET actions render views, while the POST and partial
 * actions build maintenance requests and hand them to model helpers. Each request fills three
 * session entries on first use and reuses them afterwards, in a fixed order: an AADToken first,
 * then the subscriptions fetched with it, then the rules fetched with both. Rules picks target
 * rules through GetObjects and schedules them with DoMaintenance. InstantMM starts or stops an
 * immediate window for one rule by disabling or enabling its alerts, and Manage lists and edits
 * existing schedules. Every POST result, success or error, comes back through the _InstallLoading
 * partial as a ProcessResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using MM.Models;

namespace MM.Controllers
{
    public class HomeController : Controller
    {
        #region Action Results

        /// <summary>
        /// Passes the rule names and IDs from the request into an MMObjects model so the view can
        /// preselect them; when LicenseValid is anything but true, the LicenseExpired view is shown
        /// instead.
        /// </summary>
        public ActionResult Rules(string rules, string objectId)
        {
            var m1 = Session["CheckStatus"] as Quarovel;
            if (m1.LicenseValid == true)
            {
                var r1 = new MMObjects();
                r1.ObjectParmeter = rules;
                r1.ObjectID = objectId;
                return View(r1);
            }

            return View("LicenseExpired");
        }

        [HttpPost]
        public ActionResult Rules(MMObjects mmObjects)
        {
            // Created before the try so the catch can still fill in Message and Successful when
            // the token fetch or DoMaintenance throws.
            var results = new ProcessResult();

            try
            {
                if (Session["AADToken"] == null)
                    Session.Add("AADToken", AADToken.GetAADToken());

                var aadToken = Session["AADToken"] as AADToken;

                // InstantMM calls the same method with true as the second argument.
                results = MMObjects.DoMaintenance(mmObjects, false, aadToken);
                // Reached only when DoMaintenance returns without throwing, so failed runs are not
                // logged.
                Core.CreateEventLog("Azure Schedule Maintenance :  \"" + results.TaskName + "\" created by " + User.Identity.Name, 131); //Azure Maintenance Split Schedule:
            }
            catch (System.Exception ex)
            {
                results.Message = "<b>Error:</b> " + ex.Message;
                results.Successful = false;
            }

            return PartialView("_InstallLoading", results);
        }
        /// <summary>
        /// Builds the selectable rule list from three sources: names from an uploaded CSV when
        /// iscsv is "true", names from the comma-separated rules string, and IDs from the
        /// comma-separated id string.
        /// </summary>
        public PartialViewResult GetObjects(string rules, string id, string objectType, string iscsv)
        {
            var arr = new List<string>();

            string[] comlist = null;
            if (iscsv == "true")
            {
                // Every line of the first uploaded file is split on commas and each field is
                // lowercased, so "Web,DB" yields "web" and "db"; blank fields stay in as empty
                // strings, and with no file comlist becomes an empty array.
                if (Request.Files.Count > 0 && Request.Files[0] != null)
                {
                    HttpPostedFileBase reqfile = Request.Files[0];
                    var sr = new StreamReader(reqfile.InputStream);

                    while (sr.EndOfStream != true)
                    {
                        foreach (string r in sr.ReadLine().Split(','))
                        {
                            string sVar = r.ToLower();
                            arr.Add(sVar);
                        }
                    }
                }

                comlist = arr.ToArray();
            }

            // A non-null rules string replaces any names read from the CSV.
            if (rules != null)
            {
                // Lowercased because GetTargetObjects compares against lowercased rule names.
                comlist = rules.ToLower().Split(',');
            }

            string[] comlistID = null;
            if (id != null)
            {
                // IDs keep their case; GetTargetObjects compares them exactly with each rule's
                // objguid.
                comlistID = id.Split(',');
            }

            // The token is cached first because the subscription and rule lookups below both need
            // it.
            if (Session["AADToken"] == null)
                Session.Add("AADToken", AADToken.GetAADToken());

            var aadToken = Session["AADToken"] as AADToken;

            if (Session["Subscriptions"] == null)
                Session.Add("Subscriptions", Subscriptions.GetSubscriptions(aadToken));

            var subs = Session["Subscriptions"] as Subscriptions.Rootobject;

            // Once cached, this rule list is reused for the rest of the session, so later calls
            // see the rules as they were at the first lookup.
            if (Session["Rules"] == null)
                Session.Add("Rules", RuleObjects.GetRules(subs, aadToken));

            // When both names and IDs are given, the names decide the selection.
            MMTargetObjects targetObjects = MMTargetObjects.GetTargetObjects(((List<RuleObjects>)Session["Rules"]), comlist, comlistID);
            targetObjects.TypeOfObjects = "Rules";
            targetObjects.SingleOrMultiple = objectType;

            return PartialView("_TargetObjectsPartial", targetObjects);
        }

        #endregion

        #region Instant Maintenance

        public ActionResult InstantMM()
        {
            var m1 = Session["CheckStatus"] as Quarovel;
            if (m1.LicenseValid == true)
            {
                return View();
            }

            return View("LicenseExpired");
        }

        [HttpPost]
        public ActionResult InstantMM(string RuleName, string RuleID, string Min, string MMAction)
        {
            //The start date and time will is current time.
            var startTime = DateTime.Now;

            //Convert string to int. Add Minuetes to End Date/Time
            var endTime = startTime.AddMinutes(Convert.ToDouble(Min));

            //Create new object.
            var oSch = new MMObjects();

            // Without a name, the posted RuleID is used directly as the target.
            if (RuleName == null)
            {
                oSch.ObjectsForMm = new string[] { RuleID };
            }
            else
            {
                if (Session["AADToken"] == null)
                    Session.Add("AADToken", AADToken.GetAADToken());

                var aadToken = Session["AADToken"] as AADToken;

                if (Session["Subscriptions"] == null)
                    Session.Add("Subscriptions", Subscriptions.GetSubscriptions(aadToken));

                var subs = Session["Subscriptions"] as Subscriptions.Rootobject;

                if (Session["Rules"] == null)
                    Session.Add("Rules", RuleObjects.GetRules(subs, aadToken));

                // The first rule whose objname equals RuleName exactly (case-sensitive) supplies
                // both the maintenance target and the ID whose alerts are toggled; if none
                // matches, ObjectsForMm stays unset and RuleID keeps its posted value.
                foreach (var r in ((List<RuleObjects>)Session["Rules"]))
                {
                    if (r.objname == RuleName)
                    {
                        oSch.ObjectsForMm = new string[] { r.objguid };
                        RuleID = r.objguid;

                        break;
                    }
                }
            }

            // Only the category, DailyDays and the two times are set; every other ScheduleInfo
            // field keeps its default.
            var oS = new ScheduleInfo();
            oS.Category = "PlannedOther";
            oS.DailyDays = 1;
            // Both times are formatted with SiteGlobal.DateFormat; with Min "30", the window runs
            // from now until 30 minutes later.
            oS.StartTime = startTime.ToString(SiteGlobal.DateFormat);
            oS.EndTime = endTime.ToString(SiteGlobal.DateFormat);
            oSch.Schedule = oS;

            var results = new ProcessResult();
            try
            {
                if (Session["AADToken"] == null)
                    Session.Add("AADToken", AADToken.GetAADToken());

                var aadToken = Session["AADToken"] as AADToken;

                // Only "Start" or "start" starts maintenance; any other value, including null,
                // takes the stop branch.
                if (MMAction == "Start" || MMAction == "start")
                {
                    // Alerts are disabled before the maintenance call, while the stop branch only
                    // re-enables them and schedules nothing.
                    ScheduleQueryRule.ModifyAlerts(aadToken, RuleID, "Disable");
                    results = MMObjects.DoMaintenance(oSch, true, aadToken);
                }
                else
                {
                    ScheduleQueryRule.ModifyAlerts(aadToken, RuleID, "Enable");

                    results.Message = "<strong>Instant Maintenance Mode Stopped </strong> Successfully";
                    results.Successful = true;
                }

                Core.CreateEventLog("Azure Schedule Maintenance : \"" + results.TaskName + "\" created by " + User.Identity.Name, 131);
            }
            catch (System.Exception ex)
            {
                results.Message = "<b>Error:</b> " + ex.Message;
                results.Successful = false;
            }

            return PartialView("_InstallLoading", results);
        }


        #endregion

        #region Manage

        [HttpGet]
        public ActionResult Manage()
        {
            var m1 = Session["CheckStatus"] as Quarovel;
            if (m1.LicenseValid == true)
            {
                return View();
            }
            
            return View("LicenseExpired");
        }

        [HttpPost]
        public ActionResult Manage(string ObjectID, string MMAction)
        {
            var Results = new ProcessResult();

            try
            {
                if (Session["AADToken"] == null)
                    Session.Add("AADToken", AADToken.GetAADToken());

                var aadToken = Session["AADToken"] as AADToken;

                Results = MMSchedule.ModifyScheduleMM(ObjectID, MMAction, aadToken);

                Core.CreateEventLog("Azure Managed Maintenance for Schedule \"" + ObjectID + "\" edited by " + User.Identity.Name, 144);
            }
            catch (System.Exception ex)
            {
                Results.Message = "<b>Error:</b> " + ex.Message;
                Results.Successful = false;
            }

            return PartialView("_InstallLoading", Results);
        }
        /// <summary>
        /// Unlike the other actions, this one reads no session token.
        /// </summary>
        public PartialViewResult GetManageSchedules()
        {
            var schedules = MMSchedule.GetMMSchedulesListMM();
            return PartialView("_ManageSchedulesPartial", schedules);
        }
        public PartialViewResult GetManageofClass(string id)
        {
            if (Session["AADToken"] == null)
                Session.Add("AADToken", AADToken.GetAADToken());

            var aadToken = Session["AADToken"] as AADToken;

            var schedules = MMSchedule.GetMMSchedulesMM(id, aadToken);

            var schedule = new MMSchedule();
            // Scans all returned schedules, so the last one whose ScheduleName equals id is shown;
            // with no match, the view gets a new, empty MMSchedule.
            foreach (var m in schedules)
            {
                if (m.ScheduleName == id)
                {
                    schedule = m;
                }
            }

            return PartialView("_ManagePartial", schedule);
        }

        #endregion
    }

}
