/*
 * Builds the settings-page view model from SiteGlobal's values and a license-days count from
 * Quarovel. It also supplies a three-entry date-format dropdown whose values are the DateConfig
 * codes SiteGlobal maps to formats.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web.Mvc;

namespace MM.Models
{
	public class Settings
	{
		#region Properties
		public string DateConfig { get; set; }

		[DisplayName("License Key:")]
		public string LicenseKey { get; set; }

		[DisplayName("License:")]
		public string LicenseExpire { get; set; }

		[DisplayName("Version: ")]
		public string AppVersion { get; set; }

		[DisplayName("Enable Instant MM:")]
		public bool EnableInstantMM { get; set; }

		[DisplayName("Enable Manage:")]
		public bool EnableManage { get; set; }

		[DisplayName("Date Format:")]
		public List<SelectListItem> DateConfigList{ get; set; }
		#endregion

		#region Methods
		public static Settings GetSettings()
		{
			Settings settings = new Settings();
			
			int LicenseExpire = Quarovel.GetLicenseExpire();

			settings.EnableInstantMM = SiteGlobal.EnableInstantMM;
			settings.EnableManage = SiteGlobal.EnableManage;
			settings.AppVersion = SiteGlobal.AppVersion;
			settings.DateConfig = SiteGlobal.DateConfig;
			settings.DateConfigList = GetDateConfigList();

			// Zero or more days shows a countdown, so 12 becomes "Your license will expire in 12
			// days". Any negative count shows "Expired".
			if (LicenseExpire >= 0) { settings.LicenseExpire = "Your license will expire in " + LicenseExpire + " days"; }
			else { settings.LicenseExpire = "Expired"; }		

			settings.LicenseKey = SiteGlobal.Splinter;
			return settings;
		}

		public static List<SelectListItem> GetDateConfigList()
		{
			List<SelectListItem> DateConfigList = new List<SelectListItem>();

			// Each option's text is this moment rendered in that option's format, giving the user
			// a live sample rather than a pattern string.
			DateTime CurrentTime = System.DateTime.Now;

			DateConfigList.Add(new SelectListItem { Text = CurrentTime.ToString("MM/dd/yyyy hh:mm tt"), Value = "1" } );
			// Option "2" carries Selected = true in the list as built. Values "1" to "3" match the
			// codes SiteGlobal's constructor turns into DateFormat.
			DateConfigList.Add(new SelectListItem { Text = CurrentTime.ToString("dd/MM/yyyy hh:mm tt"), Value = "2", Selected = true });
			DateConfigList.Add(new SelectListItem { Text = CurrentTime.ToString("dd/MM/yyyy HH:mm") + " (24 Hour)", Value = "3" });
			return DateConfigList;
		}
		#endregion
	}
}
