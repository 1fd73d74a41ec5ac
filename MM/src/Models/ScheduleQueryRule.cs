/*
 * Reads and toggles scheduled query alert rules through the management REST API. The nested
 * classes mirror the rule's JSON, so GetScheduleRule can deserialize a GET response into them.
 * ModifyAlerts instead works on the raw JSON: it GETs the rule, sets properties.enabled, and PUTs
 * the whole document back to the same URL. Both methods need an AADToken for the Bearer header,
 * and both throw on any non-200 status.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using System;

namespace MM.Models
{
	public class ScheduleQueryRule
	{
		#region Properties
		public class Rootobject
		{
			public string id { get; set; }
			public string name { get; set; }
			public string type { get; set; }
			public string location { get; set; }
			public Tags tags { get; set; }
			public Properties properties { get; set; }
		}

		public class Tags
		{
		}

		public class Properties
		{
			public string displayName { get; set; }
			public string description { get; set; }
			public int severity { get; set; }
			public bool enabled { get; set; }
			public string evaluationFrequency { get; set; }
			public string[] scopes { get; set; }
			public string windowSize { get; set; }
			public Criteria criteria { get; set; }
			public string muteActionsDuration { get; set; }
			public Actions actions { get; set; }
		}

		public class Criteria
		{
			public Allof[] allOf { get; set; }
		}

		public class Allof
		{
			public string query { get; set; }
			public string timeAggregation { get; set; }
			public string metricMeasureColumn { get; set; }
			/// <summary>
			/// "operator" is a C# keyword, so the property takes another name and this attribute
			/// maps it back to the JSON name.
			/// </summary>
			[JsonProperty("operator")]
			public string _operator { get; set; }
			public float threshold { get; set; }
			public Failingperiods failingPeriods { get; set; }
		}

		public class Failingperiods
		{
			public int numberOfEvaluationPeriods { get; set; }
			public int minFailingPeriodsToAlert { get; set; }
		}

		public class Actions
		{
			public string[] actionGroups { get; set; }
		}
		#endregion
		
		#region Methods
		public static Rootobject GetScheduleRule(string iD, AADToken aadToken)
		{
			RestClient restClient = new RestClient(SiteGlobal.ManagementUrl + iD + "?api-version=2021-08-01");
			restClient.Timeout = -1;
			RestRequest restRequest = new RestRequest(Method.GET);
			restRequest.AddHeader("Authorization", "Bearer " + aadToken.access_token);
			restRequest.AddHeader("Content-Type", "application/json");
			string requestBody = "";
			restRequest.AddParameter("application/json", requestBody, ParameterType.RequestBody);
			IRestResponse response = restClient.Execute(restRequest);

			if (response.StatusCode != System.Net.HttpStatusCode.OK) { throw new Exception(response.Content); }	

			return JsonConvert.DeserializeObject<Rootobject>(response.Content);
		}

		public static void ModifyAlerts(AADToken aadToken, string schUri, string EnableOrDisable)
		{
			string requestBody;
			IRestResponse response;
			dynamic jsonBody;

			RestClient restClient = new RestClient(SiteGlobal.ManagementUrl + schUri + "?api-version=2021-08-01");
			restClient.Timeout = -1;

			RestRequest restRequest = new RestRequest(Method.GET);
			restRequest.AddHeader("Authorization", "Bearer " + aadToken.access_token);
			restRequest.AddHeader("Content-Type", "application/json");

			requestBody = "";
			restRequest.AddParameter("application/json", requestBody, ParameterType.RequestBody);

			response = restClient.Execute(restRequest);

			if (response.StatusCode != System.Net.HttpStatusCode.OK) { throw new Exception(response.Content); }

			string srString = response.Content;

			// Only this exact text is removed, with this spacing and the PT0S value. A different
			// duration or different formatting stays in the body that is sent back.
			string muteActions = "\"muteActionsDuration\":\"PT0S\",";

			// Parsing into a dynamic JObject keeps every field of the rule, including ones the
			// nested classes lack, so the PUT sends the full rule back.
			dynamic jData = JObject.Parse(srString.Replace(muteActions, ""));

			// Only the exact string "Enable" turns the rule on. Any other value, including null or
			// "enable", turns it off.
			if (EnableOrDisable == "Enable") { jData.properties.enabled = true; }
			else { jData.properties.enabled = false; }

			jsonBody = JsonConvert.SerializeObject(jData);

			// The PUT reuses restClient, so it targets the same rule URL and api-version as the
			// preceding GET.
			restRequest = new RestRequest(Method.PUT);
			restRequest.AddHeader("Authorization", "Bearer " + aadToken.access_token);
			restRequest.AddHeader("Content-Type", "application/json");

			restRequest.AddParameter("application/json", jsonBody, ParameterType.RequestBody);

			response = restClient.Execute(restRequest);

			// Only a 200 counts as success; any other status, such as 201, throws with the
			// response body.
			if (response.StatusCode != System.Net.HttpStatusCode.OK) { throw new Exception(response.Content); }
		}
		#endregion
	}	
}
