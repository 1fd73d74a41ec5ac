/*
 * Runs the setup and removal programs under Mono in a scratch copy of the install. Environment
 * variables point them at a local IIS config file, an account list and a file-based event log.
 * Configure drives the setup window through xdotool, typing values into its boxes in tab order.
 * The tests then read iis.config and Web.config back as XML. The removal tests write iis.config
 * themselves from the Configured template and check what the remover leaves.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Xunit;

public class SetupAndRemoveTests
{
    private static readonly string InstallDir = Environment.GetEnvironmentVariable("INSTALL_DIR");

    /// <summary>A scratch install folder: the setup program, the remover and the site's shipped Web.config, with one AD account.</summary>
    private static string NewInstall()
    {
        var dir = Path.Combine(Path.GetTempPath(), "azmm-install-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "Website"));
        foreach (var file in new[] { "AzMMConfig.exe", "removeMM.exe", "Stubs.dll" }) { File.Copy(Path.Combine(InstallDir, file), Path.Combine(dir, file)); }
        File.Copy(Path.Combine(Site.RepoDir, "MM/Web.config"), Path.Combine(dir, "Website/Web.config"));
        File.WriteAllText(Path.Combine(dir, "accounts"), "CORP\\admin:S3cret!\n");
        return dir;
    }

    private static string Run(string dir, string file, string arguments)
    {
        var process = Start(dir, file, arguments);
        process.WaitForExit(30000);
        return process.StandardOutput.ReadToEnd();
    }

    private static Process Start(string dir, string file, string arguments)
    {
        var start = new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dir };
        start.EnvironmentVariables["IIS_CONFIG"] = Path.Combine(dir, "iis.config");
        start.EnvironmentVariables["AD_ACCOUNTS"] = Path.Combine(dir, "accounts");
        // MONO_IOMAP=all lets Mono resolve Windows-style paths and case differences. The local:
        // event log type makes Mono write log entries as files under dir/eventlog.
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        start.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + Path.Combine(dir, "eventlog");
        return Process.Start(start);
    }

    private static string[] Windows()
    {
        // xdotool prints one window id per line, so the number of lines is the number of visible
        // windows with the setup title.
        return Run(".", "xdotool", "search --onlyvisible --name \"Maintenance Mode Scheduler Configuration\"").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>Starts the setup program, types the values into its boxes in order and presses its button; waits for its message.</summary>
    private static void Configure(string dir, params string[] values)
    {
        var process = Start(dir, "mono", "AzMMConfig.exe");
        try
        {
            // Polls every half second, up to 60 times, until the window appears or the program
            // exits.
            for (int i = 0; i < 60 && Windows().Length == 0 && !process.HasExited; i++) { Thread.Sleep(500); }
            Assert.False(process.HasExited, "The setup program ended: " + (process.HasExited ? process.StandardError.ReadToEnd() : ""));
            // A click inside the window gives it focus, so the keystrokes that follow reach its
            // first box.
            Run(".", "xdotool", "mousemove --window " + Windows()[0] + " 300 23 click 1");
            // Ctrl+A before typing replaces whatever a box already holds, and Tab moves on, so
            // values must be given in the window's tab order.
            foreach (var value in values) { Run(".", "xdotool", "key ctrl+a type --delay 10 '" + value + "'"); Run(".", "xdotool", "key Tab"); }
            Run(".", "xdotool", "key Return");
            // The message box shares the title, so a second matching window means the setup
            // program has answered.
            for (int i = 0; i < 60 && Windows().Length < 2; i++) { Thread.Sleep(500); }
            Assert.Equal(2, Windows().Length);
        }
        finally { if (!process.HasExited) { process.Kill(); } process.WaitForExit(); }
    }

    private static string Setting(XDocument config, string key)
    {
        // Single throws when the key is missing or repeated, so each lookup also checks that the
        // key occurs once; a key without a value attribute gives null.
        return config.Descendants("add").Single(a => (string)a.Attribute("key") == key).Attribute("value")?.Value;
    }

    [Fact]
    public void ConfiguringCreatesThePoolAndApplicationAndFillsWebConfig()
    {
        var dir = NewInstall();
        Configure(dir, "tenant-1", "client-1", "secret-1", "CORP", "admin", "S3cret!", "3");

        var iis = XDocument.Load(Path.Combine(dir, "iis.config"));
        var pool = iis.Descendants("add").Single(p => (string)p.Attribute("name") == "AzMMAppPool");
        Assert.Equal("AlwaysRunning", (string)pool.Attribute("startmode"));
        Assert.Equal("SpecificUser", (string)pool.Element("processModel").Attribute("identityType"));
        Assert.Equal("CORP\\admin", (string)pool.Element("processModel").Attribute("userName"));
        var app = iis.Descendants("application").Single(a => (string)a.Attribute("path") == "/AzMM");
        Assert.Equal("AzMMAppPool", (string)app.Attribute("applicationPool"));
        Assert.Equal(Path.Combine(dir, "Website"), (string)app.Element("virtualDirectory").Attribute("physicalPath"));

        var web = XDocument.Load(Path.Combine(dir, "Website/Web.config"));
        Assert.Equal("tenant-1", Setting(web, "TennantID"));
        Assert.Equal("client-1", Setting(web, "ClientID"));
        // The stored CSec and Sonic values are passed back through rocco.TurtleOut with the same
        // argument and must give the typed text.
        Assert.Equal("secret-1", AzMMConfig.rocco.TurtleOut(Setting(web, "CSec"), "7RkPn9sUd"));
        Assert.Equal("S3cret!", AzMMConfig.rocco.TurtleOut(Setting(web, "Sonic"), "7RkPn9sUd"));
        Assert.Equal("CORP", Setting(web, "Domain"));
        Assert.Equal("admin", Setting(web, "User"));
        Assert.Equal("3", Setting(web, "DateConfig"));
        var key = Setting(web, "Splinter");
        Assert.False(string.IsNullOrEmpty(key));
        Assert.Contains(Directory.GetFiles(Path.Combine(dir, "eventlog"), "*.log", SearchOption.AllDirectories), f => File.ReadAllText(f).Contains("configured for CORP\\admin"));

        // Configuring again resets the site, and keeps the key it wrote.
        Configure(dir, "tenant-2", "client-1", "secret-1", "CORP", "admin", "S3cret!", "1");
        iis = XDocument.Load(Path.Combine(dir, "iis.config"));
        Assert.Single(iis.Descendants("add").Where(p => (string)p.Attribute("name") == "AzMMAppPool"));
        Assert.Single(iis.Descendants("application").Where(a => (string)a.Attribute("path") == "/AzMM"));
        web = XDocument.Load(Path.Combine(dir, "Website/Web.config"));
        Assert.Equal("tenant-2", Setting(web, "TennantID"));
        Assert.Equal(key, Setting(web, "Splinter"));
    }

    [Fact]
    public void WrongCredentialsChangeNothing()
    {
        var dir = NewInstall();
        var webConfig = File.ReadAllText(Path.Combine(dir, "Website/Web.config"));
        // Only six values are typed, and the password differs from the one in the account file.
        Configure(dir, "tenant-1", "client-1", "secret-1", "CORP", "admin", "wrong");
        Assert.False(File.Exists(Path.Combine(dir, "iis.config")));
        Assert.Equal(webConfig, File.ReadAllText(Path.Combine(dir, "Website/Web.config")));
    }

    /// <summary>
    /// Template for a prepared iis.config: the AzMMAppPool pool beside another pool, and a site
    /// whose {0} is filled with the /AzMM application or left empty.
    /// </summary>
    private const string Configured =
        "<configuration><system.applicationHost><applicationPools><add name=\"AzMMAppPool\" /><add name=\"Other\" /></applicationPools>" +
        "<sites><site name=\"Default Web Site\"><application path=\"/\" />{0}</site></sites></system.applicationHost></configuration>";

    [Fact]
    public void RemovingDeletesTheApplicationAndThePool()
    {
        var dir = NewInstall();
        File.WriteAllText(Path.Combine(dir, "iis.config"), string.Format(Configured, "<application path=\"/AzMM\" applicationPool=\"AzMMAppPool\" />"));
        // Success prints nothing, and afterwards only the other pool and the root application
        // remain.
        Assert.Equal("", Run(dir, "mono", "removeMM.exe"));
        var iis = XDocument.Load(Path.Combine(dir, "iis.config"));
        Assert.Equal(new[] { "Other" }, iis.Descendants("add").Select(p => (string)p.Attribute("name")));
        Assert.Equal(new[] { "/" }, iis.Descendants("application").Select(a => (string)a.Attribute("path")));
    }

    [Fact]
    public void RemovingWithoutTheApplicationPrintsTheErrorAndKeepsThePool()
    {
        var dir = NewInstall();
        File.WriteAllText(Path.Combine(dir, "iis.config"), string.Format(Configured, ""));
        // When the application is absent, the remover prints the null-reference message and the
        // pool is left in place.
        Assert.Contains("Object reference not set to an instance of an object", Run(dir, "mono", "removeMM.exe"));
        Assert.Contains("AzMMAppPool", File.ReadAllText(Path.Combine(dir, "iis.config")));
    }
}
