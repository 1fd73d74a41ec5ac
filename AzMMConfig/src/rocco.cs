/*
 * Encrypts and decrypts strings, writes event log entries, builds the Splinter setting and
 * validates domain credentials. TurtleIn and TurtleOut are inverses: both use TripleDES in ECB
 * mode with a key taken from the MD5 hash of the key string, and they exchange base64 text. Text
 * is converted with ASCII, so non-ASCII characters become '?' and do not come back unchanged.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Security.Principal;
using System.DirectoryServices.AccountManagement;
using System.Security.Cryptography;

namespace AzMMConfig
{
    public class rocco
    {
        public static string TurtleIn(string Plaintext, string Key)
        {
            Byte[] bytes = new Byte[0];

            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();

            // MD5 gives 16 bytes, which is a valid TripleDES key length.
            des.Key = MD5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(Key));
            des.Mode = CipherMode.ECB;

            ICryptoTransform cryptotransform = des.CreateEncryptor();

            bytes = ASCIIEncoding.ASCII.GetBytes(Plaintext);

            // With the default padding, "1" (one byte) pads to one 8-byte block, which is 12
            // base64 characters.
            return Convert.ToBase64String(cryptotransform.TransformFinalBlock(bytes, 0, bytes.Length));
        }
        public static string TurtleOut(string base64Text, string Key)
        {
            Byte[] bytes = new Byte[0];

            TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider();
            MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();

            des.Key = MD5.ComputeHash(ASCIIEncoding.ASCII.GetBytes(Key));
            des.Mode = CipherMode.ECB;

            ICryptoTransform cryptotransform = des.CreateDecryptor();

            // Invalid base64 throws FormatException. A wrong key can fail at the padding check in
            // TransformFinalBlock.
            bytes = Convert.FromBase64String(base64Text);

            return ASCIIEncoding.ASCII.GetString(cryptotransform.TransformFinalBlock(bytes, 0, bytes.Length));
        }
        public static void CreateEventLog(string eventInfo)
        {
            string sSource = "AzureMMConfig";
            string sLog = "Application";

            // Creating an event source generally needs administrator rights.
            if (!EventLog.SourceExists(sSource))
            {
                EventLog.CreateEventSource(sSource, sLog);
            }

            EventLog.WriteEntry(sSource, eventInfo, EventLogEntryType.Information, 411);
        }

        public static string GetKey()
        {
            // The result is two base64 strings joined by "-". Base64 never contains "-", so
            // splitting at the hyphen recovers both parts.
            string rand1 = TurtleIn("1", "7RkPn9sUd");
            string rand2;

            DateTime myTime = DateTime.Now;
            myTime = myTime.AddDays(30);

            // The date is 30 days from now, written as full month name, two-digit day and
            // four-digit year. The month name follows the current culture.
            rand2 = TurtleIn(myTime.ToString("MMMM dd, yyyy"), "7RkPn9sUd");

            return rand1 + "-" + rand2;
        }

        public static bool CheckADuser(string userName, string passWord, string myDomain)
        {
            bool buildStatus = false;
            using (PrincipalContext pc = new PrincipalContext(ContextType.Domain, myDomain))
            {
                // Wrong credentials return false. An unreachable domain can make the
                // PrincipalContext constructor throw.
                buildStatus = pc.ValidateCredentials(userName, passWord, ContextOptions.Negotiate);
            }

            return buildStatus;
        }
    }
}
