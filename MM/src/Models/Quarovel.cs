/*
 * Decodes a license key of the form "part0-part1" and decides whether it is valid. Each part is
 * Base64 text decrypted with TurtleOut: the first part gives a number that sets the license type,
 * and the second gives an expiry date. CheckLicense and GetLicenseExpire read the key from
 * SiteGlobal.Splinter, while InstallKey checks a given key and also applies rule-count limits.
 */
using System;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace MM.Models
{
	public class Quarovel
	{
		public String LicenseType { get; set; }
		public DateTime DateExpires { get; set; }
		public int NumberOfRules { get; set; }
		public String LicenseKey { get; set; }
		public int NumberKey { get; set; }
		public Boolean LicenseValid { get; set; }
		public int NumberOfDayRemaining { get; set; }

		public static String TurtleIn(string Plaintext, string Key)
		{
			byte[] Results;
			TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();
			MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
			// The key text is hashed with MD5 into 16 bytes, which serve as the TripleDES key.
			// TurtleOut builds the same key, so the two methods reverse each other.
			byte[] TDESKey = HashProvider.ComputeHash(ASCIIEncoding.ASCII.GetBytes(Key));
			TDESAlgorithm.Key = TDESKey;
			TDESAlgorithm.Mode = CipherMode.ECB;
			ICryptoTransform Encryptor = TDESAlgorithm.CreateEncryptor();
			Results = ASCIIEncoding.ASCII.GetBytes(Plaintext);
			return Convert.ToBase64String(Encryptor.TransformFinalBlock(Results, 0, Results.Length));
		}

		/// <summary>
		/// Reverses TurtleIn: Base64-decodes the text, decrypts it in ECB mode, and reads the bytes
		/// as ASCII.
		/// </summary>
		public static String TurtleOut(string base64Text, string Key)
		{
			byte[] Results;
			TripleDESCryptoServiceProvider TDESAlgorithm = new TripleDESCryptoServiceProvider();
			MD5CryptoServiceProvider HashProvider = new MD5CryptoServiceProvider();
			byte[] TDESKey = HashProvider.ComputeHash(ASCIIEncoding.ASCII.GetBytes(Key));
			TDESAlgorithm.Key = TDESKey;
			TDESAlgorithm.Mode = CipherMode.ECB;
			ICryptoTransform Decryptor = TDESAlgorithm.CreateDecryptor();
			Results = Convert.FromBase64String(base64Text);
			return ASCIIEncoding.ASCII.GetString(Decryptor.TransformFinalBlock(Results, 0, Results.Length));
		}

		/// <summary>
		/// Builds the current license state from SiteGlobal.Splinter. The license starts as an
		/// invalid Trial, and an invalid result is written to the event log as error 999.
		/// </summary>
		public static Quarovel CheckLicense()
		{
			Quarovel theLicense = new Quarovel();
			theLicense.LicenseKey = SiteGlobal.Splinter;
			theLicense.LicenseValid = false;
			theLicense.LicenseType = "Trial";

			if (theLicense.LicenseKey != "")
			{
				// Sets the thread culture so Convert.ToDateTime parses the decrypted date in en-US
				// form. This change stays in effect on the thread after the method returns.
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
				string[] SerialKey = theLicense.LicenseKey.Split('-');
				theLicense.NumberKey = Convert.ToInt32(TurtleOut(SerialKey[0], "LICENSE_DECRYPTION_KEY_PLACEHOLDER"));
				theLicense.DateExpires = Convert.ToDateTime(TurtleOut(SerialKey[1], "LICENSE_DECRYPTION_KEY_PLACEHOLDER"));
				// Days are rounded up. For example, 2.3 days left gives 3, and 0.5 days past
				// expiry gives 0.
				theLicense.NumberOfDayRemaining = Convert.ToInt32(Math.Ceiling((theLicense.DateExpires - DateTime.Now).TotalDays));

				// Numbers 1 to 99 are trial keys, valid only while days remain.
				if ((theLicense.NumberKey >= 1) && (theLicense.NumberKey < 100))
				{
					theLicense.LicenseType = "Trial";
					if (theLicense.NumberOfDayRemaining > 0) { theLicense.LicenseValid = true; }
				}
				if ((theLicense.NumberKey >= 100) && (theLicense.NumberKey <= 4001))
				{
					theLicense.LicenseType = "Full";
					// Full keys (100 to 4001) stay valid until 29 days past expiry. For example,
					// -29 passes and -30 fails. Numbers outside both ranges leave the license
					// invalid.
					if (theLicense.NumberOfDayRemaining > -30)
					{
						theLicense.LicenseValid = true;
					}
				}
			}
			if (theLicense.LicenseValid == false)
			{
				CreateErrorEventLog("Azure Maintenance Mode Scheduler License Expired. Go to http://www.vendor.example/shop to purchase or renew license", 999);
			}
			return theLicense;
		}
		public static void CreateErrorEventLog(string eventInfo, int eventNumber)
		{
			Core.WriteEntry(eventInfo, System.Diagnostics.EventLogEntryType.Error, eventNumber);
		}
		/// <summary>
		/// Returns the days remaining, or 0 when no key is set.
		/// </summary>
		public static int GetLicenseExpire()
		{
			Quarovel theLicense = new Quarovel();
			theLicense.LicenseKey = SiteGlobal.Splinter;
			if (theLicense.LicenseKey != "")
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
				string[] SerialKey = theLicense.LicenseKey.Split('-');
				theLicense.NumberKey = Convert.ToInt32(TurtleOut(SerialKey[0], "LICENSE_DECRYPTION_KEY_PLACEHOLDER"));
				theLicense.DateExpires = Convert.ToDateTime(TurtleOut(SerialKey[1], "LICENSE_DECRYPTION_KEY_PLACEHOLDER"));
				theLicense.NumberOfDayRemaining = Convert.ToInt32(Math.Ceiling((theLicense.DateExpires - DateTime.Now).TotalDays));
			}
			return theLicense.NumberOfDayRemaining;
		}
		/// <summary>
		/// Checks a new key like CheckLicense does, but also compares the current rule count with a
		/// limit set by the number's tier. A number outside 1 to 4001 throws.
		/// </summary>
		public static Quarovel InstallKey(string Key)
		{
			Quarovel theLicense = new Quarovel();
			theLicense.LicenseKey = Key;
			theLicense.LicenseValid = false;
			theLicense.LicenseType = "Trial";

			if (!string.IsNullOrEmpty(theLicense.LicenseKey))
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
				string[] SerialKey = theLicense.LicenseKey.Split('-');
				theLicense.NumberKey = Convert.ToInt32(TurtleOut(SerialKey[0], "LICENSE_DECRYPTION_KEY_PLACEHOLDER"));
				theLicense.DateExpires = Convert.ToDateTime(TurtleOut(SerialKey[1], "LICENSE_DECRYPTION_KEY_PLACEHOLDER"));
				theLicense.NumberOfDayRemaining = Convert.ToInt32(Math.Ceiling((theLicense.DateExpires - DateTime.Now).TotalDays));
				theLicense.NumberOfRules = RuleObjects.GetRuleCount();

				if ((theLicense.NumberKey >= 1) && (theLicense.NumberKey < 100))
				{
					theLicense.LicenseType = "Trial";
					if (theLicense.NumberOfDayRemaining > 0) { theLicense.LicenseValid = true; }
				}
				else if ((theLicense.NumberKey >= 100) && (theLicense.NumberKey <= 4001))
				{
				    theLicense.LicenseType = "Full";
				    if (theLicense.NumberOfDayRemaining > -30)
				    {
                        // The tiers allow fewer than 150, 300, 600 and 20000 rules. Numbers 2001
                        // and 3001 each fall in two tiers, and the larger limit decides, since any
                        // tier that passes sets the license valid.
                        if ((theLicense.NumberKey >= 100) && (theLicense.NumberKey <= 1000))
                        {
                            if (theLicense.NumberOfRules < 150) { theLicense.LicenseValid = true; }
                        }
                        if ((theLicense.NumberKey >= 1001) && (theLicense.NumberKey <= 2001))
                        {
                            if (theLicense.NumberOfRules < 300) { theLicense.LicenseValid = true; }
                        }
                        if ((theLicense.NumberKey >= 2001) && (theLicense.NumberKey <= 3001))
                        {
                            if (theLicense.NumberOfRules < 600) { theLicense.LicenseValid = true; }
                        }
                        if ((theLicense.NumberKey >= 3001) && (theLicense.NumberKey <= 4001))
                        {
                            if (theLicense.NumberOfRules < 20000) { theLicense.LicenseValid = true; }
                        }
				    }
				}
				else
				{
					throw new Exception("Error! Issue with License.");
				}
			}
			return theLicense;
		}
	}
}
