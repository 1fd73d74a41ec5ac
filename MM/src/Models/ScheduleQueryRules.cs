/*
 * Fetches every scheduled query rule in a subscription from the management API and binds the JSON
 * reply to the nested classes. GetScheduleRules builds the list URL from SiteGlobal.ManagementUrl
 * and the subscription ID, sends a GET with the bearer token from an AADToken the caller obtained
 * first, and deserializes the reply by property name onto Rootobject, Value and their children.
 */
using Newtonsoft.Json;
using RestSharp;
using System;

namespace MM.Models
{
	 public class ScheduleQueryRules
	{
		#region Properties
		/// <summary>
		/// Shape of the list reply; only the first page of value is read, since no next link is
		/// followed.
		/// </summary>
		public class Rootobject
		{
			public Value[] value { get; set; }
		}

		public class Value
		{
			public string id { get; set; }
			public string name { get; set; }
			public string type { get; set; }
			public string location { get; set; }
			public Tags tags { get; set; }
			public Properties properties { get; set; }
			public Systemdata systemData { get; set; }
		}

		/// <summary>
		/// Tags has no members, so any tag keys in the reply are dropped during deserialization.
		/// </summary>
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
			public Actions actions { get; set; }
			public string muteActionsDuration { get; set; }
			public string[] targetResourceTypes { get; set; }
			/// <summary>
			/// A key missing from the reply leaves these bools false, so a missing enabled reads
			/// the same as a disabled rule.
			/// </summary>
			public bool autoMitigate { get; set; }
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
			/// "operator" is a C# keyword, so this attribute binds the JSON key to _operator.
			/// </summary>
			[JsonProperty("operator")]
			public string _operator { get; set; }
			public float threshold { get; set; }
			public Failingperiods failingPeriods { get; set; }
			/// <summary>
			/// Dimensions are typed only as object, so each entry stays a raw Json.NET token rather
			/// than a typed class.
			/// </summary>
			public object[] dimensions { get; set; }
			public string resourceIdColumn { get; set; }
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

		public class Systemdata
		{
			public string lastModifiedBy { get; set; }
			public string lastModifiedByType { get; set; }
			/// <summary>
			/// A timestamp missing from the reply leaves DateTime.MinValue here.
			/// </summary>
			public DateTime lastModifiedAt { get; set; }
			public string createdBy { get; set; }
			public string createdByType { get; set; }
			public DateTime createdAt { get; set; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Lists every scheduled query rule in the subscription; subscriptionID is placed in the
		/// path without encoding.
		/// </summary>
		public static Rootobject GetScheduleRules(string subscriptionID, AADToken aadToken)
		{
			RestClient restClient = new RestClient(SiteGlobal.ManagementUrl + "/subscriptions/" + subscriptionID + "/providers/microsoft.insights/scheduledqueryrules?api-version=2021-08-01");
			// With no timeout, a stalled reply blocks the calling thread indefinitely.
			restClient.Timeout = -1;
			RestRequest restRequest = new RestRequest(Method.GET);
			restRequest.AddHeader("Authorization", "Bearer " + aadToken.access_token);
			restRequest.AddHeader("Content-Type", "application/json");
			string requestBody = "";
			restRequest.AddParameter("application/json", requestBody, ParameterType.RequestBody);
			IRestResponse response = restClient.Execute(restRequest);

			// Non-200 replies throw with the raw body.
			if (response.StatusCode != System.Net.HttpStatusCode.OK) { throw new Exception(response.Content); }

			return JsonConvert.DeserializeObject<Rootobject>(response.Content);
		}
		#endregion
	}
}
