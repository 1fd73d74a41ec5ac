// Stand-in for System.DirectoryServices.AccountManagement (Active Directory sign-in), which Mono
// lacks and which needs a domain controller. ValidateCredentials checks the user and password
// against a small accounts file, $AD_ACCOUNTS (default ~/.local/share/AD/accounts), one
// "DOMAIN\user:password" a line; domain and user match whatever their case.
using System;
using System.IO;
using System.Linq;

namespace System.DirectoryServices.AccountManagement
{
    public enum ContextType { Machine, Domain, ApplicationDirectory }

    [Flags]
    public enum ContextOptions { Negotiate = 1, SimpleBind = 2, SecureSocketLayer = 4, Signing = 8, Sealing = 16, ServerBind = 32 }

    public class PrincipalContext : IDisposable
    {
        private static readonly string File = Environment.GetEnvironmentVariable("AD_ACCOUNTS")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "AD", "accounts");

        private readonly string name;

        public PrincipalContext(ContextType contextType, string name) { this.name = name; }

        public bool ValidateCredentials(string userName, string password, ContextOptions options)
        {
            if (!System.IO.File.Exists(File)) { return false; }
            string account = (name + "\\" + userName).ToLowerInvariant();
            return System.IO.File.ReadAllLines(File).Select(l => l.Split(new[] { ':' }, 2))
                .Any(p => p.Length == 2 && p[0].Trim().ToLowerInvariant() == account && p[1] == password);
        }

        public void Dispose() { }
    }
}
