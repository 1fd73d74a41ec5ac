// Stand-in for the cloud's sign-in (token) and management endpoints, which can't be reached here.
// A small HTTP server on 127.0.0.1 that answers the calls the web app makes (AADToken,
// Subscriptions, ScheduleQueryRules, ScheduleQueryRule) from a data file. State lives in memory
// for the run.
//   mono CloudStub.exe PORT DATAFILE
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudStub
{
    public static class Program
    {
        private static JObject data;
        private static readonly HashSet<string> tokens = new HashSet<string>();

        public static void Main(string[] args)
        {
            data = JObject.Parse(File.ReadAllText(args[1]));
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/");
            listener.Start();
            Console.WriteLine("cloud stand-in listening on port " + args[0]);
            while (true)
            {
                var context = listener.GetContext();
                int status;
                string body;
                try { status = Answer(context.Request, out body); }
                catch (Exception ex) { status = 500; body = Error("InternalError", ex.Message); }
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + status);
                var bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static string Error(string code, string message)
        {
            return new JObject(new JProperty("error", new JObject(new JProperty("code", code), new JProperty("message", message)))).ToString(Formatting.None);
        }

        private static int Answer(HttpListenerRequest request, out string body)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string text = new StreamReader(request.InputStream).ReadToEnd();

            if (request.HttpMethod == "POST" && path.EndsWith("/oauth2/token"))
            {
                var form = HttpUtility.ParseQueryString(text);
                string tenant = path.Split('/')[1];
                bool known = data["clients"].Any(c => (string)c["tenant"] == tenant && (string)c["client_id"] == form["client_id"] && (string)c["client_secret"] == form["client_secret"]);
                if (form["grant_type"] != "client_credentials" || !known)
                {
                    body = new JObject(new JProperty("error", "invalid_client"), new JProperty("error_description", "Invalid client secret provided for client '" + form["client_id"] + "'.")).ToString(Formatting.None);
                    return 401;
                }
                string token = Guid.NewGuid().ToString("N");
                // In this stub, tokens stay valid for the whole run even though expires_in says
                // 3599 seconds; tokens from the real sign-in service expire.
                tokens.Add(token);
                long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                body = JsonConvert.SerializeObject(new
                {
                    token_type = "Bearer", expires_in = "3599", ext_expires_in = "3599", expires_on = (now + 3599).ToString(),
                    not_before = now.ToString(), resource = form["resource"], access_token = token
                });
                return 200;
            }

            string auth = request.Headers["Authorization"] ?? "";
            if (!auth.StartsWith("Bearer ") || !tokens.Contains(auth.Substring(7)))
            {
                body = Error("AuthenticationFailed", "Authentication failed. The 'Authorization' header is missing or invalid.");
                return 401;
            }

            var rules = (JArray)data["rules"];
            if (request.HttpMethod == "GET" && path == "/subscriptions")
            {
                body = new JObject(new JProperty("value", data["subscriptions"]), new JProperty("count", new JObject(new JProperty("type", "Total"), new JProperty("value", data["subscriptions"].Count())))).ToString(Formatting.None);
                return 200;
            }
            string listSuffix = "/providers/microsoft.insights/scheduledqueryrules";
            if (request.HttpMethod == "GET" && path.EndsWith(listSuffix, StringComparison.OrdinalIgnoreCase))
            {
                string scope = path.Substring(0, path.Length - listSuffix.Length) + "/";
                body = new JObject(new JProperty("value", new JArray(rules.Where(r => ((string)r["id"]).StartsWith(scope, StringComparison.OrdinalIgnoreCase))))).ToString(Formatting.None);
                return 200;
            }

            var rule = rules.FirstOrDefault(r => string.Equals((string)r["id"], path, StringComparison.OrdinalIgnoreCase));
            if (rule == null)
            {
                body = Error("ResourceNotFound", "The Resource '" + path + "' was not found.");
                return 404;
            }
            // A PUT to a rule id that is not in the data file gets 404 in this stub, whereas a PUT
            // to Azure Resource Manager creates the missing resource.
            if (request.HttpMethod == "PUT")
            {
                var sent = JObject.Parse(text);
                sent["id"] = rule["id"];
                rule.Replace(sent);
                rule = sent;
            }
            body = rule.ToString(Formatting.None);
            return 200;
        }
    }
}
