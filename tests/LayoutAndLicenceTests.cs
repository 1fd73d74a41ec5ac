/*
 * Without a licence key, each form page must show the expiry notice inside the shared layout, with
 * an active menu item and the jQuery script.
 */
using Xunit;

public class LayoutAndLicenceTests
{
    [Fact]
    public void FormPagesShowLicenseExpiredInsideTheLayoutWithoutAKey()
    {
        var browser = Site.Browser();
        foreach (var page in new[] { "Home/Rules", "Home/InstantMM", "Home/Manage" })
        {
            var html = browser.Get(page);
            Assert.Contains("Trial Period Expired", html);
            Assert.Contains("License Expired", html);
            Assert.Contains("<li class=\"active\">", html);
            Assert.Contains("/Scripts/jquery.min.js", html);
        }
    }
}
