/*
 * Checks that posted settings reach Web.config's appSettings and survive a site restart, and that
 * a malformed licence key is refused without being stored.
 */
using System.Threading;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void PostedSettingsAreSavedAndShownAfterARestart()
    {
        Site.WithOwnWebConfig(() =>
        {
            var browser = Site.Browser();
            // EnableManage is posted twice, as a checked box with its hidden false field would
            // send it; the saved True shows that the first value wins.
            Assert.Contains("Configuration has been updated", browser.Post("Settings", "EnableInstantMM", "false", "EnableManage", "true", "EnableManage", "false", "DateConfig", "3"));
            Assert.Equal("False", Site.AppSetting("EnableInstantMM"));
            Assert.Equal("True", Site.AppSetting("EnableManage"));
            Assert.Equal("3", Site.AppSetting("DateConfig"));

            Site.Restart();
            var html = Site.Browser().Get("Settings");
            Assert.Contains("<option selected=\"selected\" value=\"3\">", html);
            Assert.Contains("checked=\"checked\" data-val=\"true\" data-val-required=\"The Enable Manage: field is required.\"", html);
            Assert.DoesNotContain("checked=\"checked\" data-val=\"true\" data-val-required=\"The Enable Instant MM: field is required.\"", html);
            // With instant mode off, the menu no longer links to Home/InstantMM.
            Assert.DoesNotContain("/Home/InstantMM", html);
            Assert.Contains("/Home/Manage", html);
        });
    }

    [Fact]
    public void AKeyThatIsNoKeyIsRefused()
    {
        var html = Site.Browser().Get("Settings/SetKey?LicenseKey=abc");
        Assert.Contains("<b>Error:</b> License Key Invalid.", html);
        Assert.Equal("", Site.AppSetting("Splinter") ?? "");
    }
}
