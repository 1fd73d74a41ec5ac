using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Microsoft.Win32.TaskScheduler;
using Newtonsoft.Json.Linq;
using Xunit;

// The tests share one site, its Web.config and its task folder.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The running site, the cloud stand-in behind it and the task folder, as test.sh starts them.</summary>
public static class Site
{
    public static readonly string SiteDir = Environment.GetEnvironmentVariable("SITE_DIR");
    public static readonly string RepoDir = Environment.GetEnvironmentVariable("REPO_DIR");
    public static readonly JObject Cloud = JObject.Parse(File.ReadAllText(Path.Combine(RepoDir, "stubs/cloud/cloud.json")));

    /// <summary>A browser of its own: its own cookies, so its own session.</summary>
    public static HttpClient Browser()
    {
        return new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(Environment.GetEnvironmentVariable("SITE_URL")) };
    }

    public static string Get(this HttpClient client, string path)
    {
        return client.GetAsync(path).Result.Content.ReadAsStringAsync().Result;
    }

    public static string Post(this HttpClient client, string path, params string[] namesAndValues)
    {
        var form = new List<KeyValuePair<string, string>>();
        for (int i = 0; i < namesAndValues.Length; i += 2) { form.Add(new KeyValuePair<string, string>(namesAndValues[i], namesAndValues[i + 1])); }
        return client.PostAsync(path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }

    public static string RuleId(string name)
    {
        return (string)Cloud["rules"].Single(r => (string)r["name"] == name)["id"];
    }

    /// <summary>A time the way the site reads it with the shipped DateConfig.</summary>
    public static string Time(DateTime time)
    {
        return time.ToString("MM/dd/yyyy hh:mm tt", CultureInfo.InvariantCulture);
    }

    public static List<Task> Tasks(string nameContains)
    {
        return new TaskService().GetFolder("AzureMM").Tasks.Where(t => t.Name.Contains(nameContains)).ToList();
    }

    /// <summary>Reads or sets a rule's enabled flag in the cloud stand-in, as its own client.</summary>
    public static bool RuleEnabled(string id, bool? set = null)
    {
        var client = (JObject)Cloud["clients"][0];
        using (var http = new HttpClient())
        {
            var cloud = Environment.GetEnvironmentVariable("CLOUD_URL");
            var token = JObject.Parse(http.PostAsync(cloud + "/" + client["tenant"] + "/oauth2/token", new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "grant_type", "client_credentials" }, { "client_id", (string)client["client_id"] }, { "client_secret", (string)client["client_secret"] }
            })).Result.Content.ReadAsStringAsync().Result);
            http.DefaultRequestHeaders.Add("Authorization", "Bearer " + token["access_token"]);
            var rule = JObject.Parse(http.GetStringAsync(cloud + id).Result);
            if (set.HasValue)
            {
                rule["properties"]["enabled"] = set.Value;
                http.PutAsync(cloud + id, new StringContent(rule.ToString())).Result.EnsureSuccessStatusCode();
            }
            return (bool)rule["properties"]["enabled"];
        }
    }

    public static string WebConfig { get { return Path.Combine(SiteDir, "Web.config"); } }

    /// <summary>Runs a test on a copy of the site's Web.config and puts the original back after it.</summary>
    public static void WithOwnWebConfig(System.Action test)
    {
        var original = File.ReadAllText(WebConfig);
        try { test(); }
        finally { File.WriteAllText(WebConfig, original); Restart(); }
    }

    /// <summary>
    /// Restarts the site with test.sh's settings, so it reads Web.config anew. Mono reloads the site by
    /// itself only until the site has saved its Web.config once, so the host is restarted.
    /// </summary>
    public static void Restart()
    {
        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("bash", Path.Combine(RepoDir, "site.sh") + " start") { UseShellExecute = false }).WaitForExit();
    }

    public static string AppSetting(string key)
    {
        var match = Regex.Match(File.ReadAllText(WebConfig), "key=\"" + key + "\"( value=\"(?<v>[^\"]*)\")?");
        return match.Success ? match.Groups["v"].Value : null;
    }
}
