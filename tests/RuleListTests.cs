/*
 * Checks the rule picker that Home/GetObjects returns for three inputs: names passed in the query,
 * names from an uploaded CSV, and a single-select lookup by id.
 */
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class RuleListTests
{
    /// <summary>
    /// Shared check: every rule in Site.Cloud appears as exactly one option, only the named rule is
    /// selected, and the unmatched name is listed as not found.
    /// </summary>
    private static void AssertList(string html, string selected, string notFound)
    {
        Assert.Contains("name=\"ObjectsForMm\"", html);
        Assert.Contains("multiple=\"multiple\"", html);
        foreach (var rule in Site.Cloud["rules"])
        {
            Assert.Single(Regex.Matches(html, "value=\"" + Regex.Escape((string)rule["id"]) + "\"").Cast<Match>());
        }
        Assert.Contains("<option selected=\"selected\" value=\"" + Site.RuleId(selected) + "\">", html);
        Assert.Single(Regex.Matches(html, "selected=\"selected\"").Cast<Match>());
        Assert.Contains("<li>" + notFound + "</li>", html);
    }

    [Fact]
    public void NamesGivenAreListedOnceAndPreselected()
    {
        AssertList(Site.Browser().Get("Home/GetObjects?objectType=multiple&rules=CPU-High,nope"), "CPU-High", "nope");
    }

    [Fact]
    public void NamesFromAnUploadedCsvAreListedOnceAndPreselected()
    {
        var upload = new MultipartFormDataContent();
        // The lower-case names here still preselect Disk-Space-Low, so matching against rule names
        // is expected to ignore case.
        upload.Add(new ByteArrayContent(Encoding.ASCII.GetBytes("disk-space-low,missing-one\r\n")), "FileUpload", "rules.csv");
        var html = Site.Browser().PostAsync("Home/GetObjects?objectType=multiple&iscsv=true", upload).Result.Content.ReadAsStringAsync().Result;
        AssertList(html, "Disk-Space-Low", "missing-one");
    }

    [Fact]
    public void ASingleListIsNamedRuleIdAndPreselectsById()
    {
        var html = Site.Browser().Get("Home/GetObjects?objectType=single&id=" + Site.RuleId("Failed-Logins"));
        Assert.Contains("name=\"RuleID\"", html);
        // The single form must lack any multiple attribute, not merely carry a false one.
        Assert.DoesNotContain("multiple=", html);
        Assert.Contains("<option selected=\"selected\" value=\"" + Site.RuleId("Failed-Logins") + "\">", html);
    }
}
