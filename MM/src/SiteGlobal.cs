/*
 * Process-wide settings read once from web.config appSettings in the static constructor, before
 * any member is first used. Two entries pass through Quarovel.TurtleOut with a fixed second
 * argument before storage, and the others are stored as read. The two flags go through
 * Convert.ToBoolean. DateConfig then selects DateFormat and its matching CSS class, which other
 * code reads through these static properties.
 */
using MM.Models;
using System;
using System.Web.Configuration;

public static class SiteGlobal
{
    static SiteGlobal()
    {
        SiteGlobal.Sonic = Quarovel.TurtleOut(WebConfigurationManager.AppSettings["Sonic"], "7RkPn9sUd");
        SiteGlobal.TennantID = WebConfigurationManager.AppSettings["TennantID"];
        SiteGlobal.User = WebConfigurationManager.AppSettings["User"];
        SiteGlobal.CSec = Quarovel.TurtleOut(WebConfigurationManager.AppSettings["CSec"], "7RkPn9sUd");
        SiteGlobal.ClientID = WebConfigurationManager.AppSettings["ClientID"];
        SiteGlobal.Splinter = WebConfigurationManager.AppSettings["splinter"];
        SiteGlobal.AppVersion = WebConfigurationManager.AppSettings["AppVersion"];
        SiteGlobal.LoginUrl = WebConfigurationManager.AppSettings["LoginUrl"];
        SiteGlobal.ManagementUrl = WebConfigurationManager.AppSettings["ManagementUrl"];
        // Convert.ToBoolean returns false for a missing setting. Text other than true or false
        // throws FormatException, which fails the type initializer and makes every later
        // SiteGlobal access throw.
        SiteGlobal.EnableInstantMM = Convert.ToBoolean(WebConfigurationManager.AppSettings["EnableInstantMM"]);
        SiteGlobal.EnableManage = Convert.ToBoolean(WebConfigurationManager.AppSettings["EnableManage"]);
        SiteGlobal.DateConfig = WebConfigurationManager.AppSettings["DateConfig"];
        // These defaults remain for code "1", a missing DateConfig or any unknown value:
        // month-first dates with a 12-hour clock.
        SiteGlobal.DateFormat = "MM/dd/yyyy hh:mm tt";
        SiteGlobal.CssDateFormat = "form-control input-lg dateOne maxdatewdth";
        string dateConfig = SiteGlobal.DateConfig;
        // Code "2" sets a day-first, 12-hour format and returns. Code "3" falls through to the
        // day-first, 24-hour assignments at the end. Any other value returns early and keeps the
        // defaults.
        if (!(dateConfig == "2"))
        {
			if (!(dateConfig == "3"))
			{
				return;
			}
		}
        else
        {
            SiteGlobal.DateFormat = "dd/MM/yyyy hh:mm tt";
            SiteGlobal.CssDateFormat = "form-control input-lg dateTwo maxdatewdth";
            return;
        }
        SiteGlobal.DateFormat = "dd/MM/yyyy HH:mm";
        SiteGlobal.CssDateFormat = "form-control input-lg dateThree maxdatewdth";
    }

    public static string Sonic { get; set; }

    public static string User { get; set; }

    public static string Splinter { get; set; }

    public static string DateFormat { get; set; }

    public static string CssDateFormat { get; set; }

    public static bool EnableInstantMM { get; set; }

    public static bool EnableManage { get; set; }

    public static string AppVersion { get; set; }

    public static string DateConfig { get; set; }

    public static string TennantID { get; set; }

    public static string ClientID { get; set; }

    public static string CSec { get; set; }

    public static string LoginUrl { get; set; }

    public static string ManagementUrl { get; set; }
}
