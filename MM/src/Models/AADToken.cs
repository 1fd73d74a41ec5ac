/*
 * Holds an OAuth2 token response and fetches one from the login endpoint with the
 * client-credentials grant, using the tenant, client ID and the CSec value from SiteGlobal.
 * ScheduleQueryRule sends the resulting access_token as a Bearer header on its management calls.
 */
using Newtonsoft.Json;
using RestSharp;
using System;

namespace MM.Models
{
	public class AADToken
	{
		#region Properties
		public string token_type { get; set; }

		public string expires_in { get; set; }

		public string ext_expires_in { get; set; }

		public string expires_on { get; set; }

		public string not_before { get; set; }

		public string resource { get; set; }

		public string access_token { get; set; }
		#endregion

		#region Methods
		public static AADToken GetAADToken()
		{
			RestClient restClient = new RestClient(SiteGlobal.LoginUrl + SiteGlobal.TennantID + "/oauth2/token");
			restClient.Timeout = -1;
			RestRequest restRequest = new RestRequest(Method.POST);
			restRequest.AddHeader("Content-Type", "application/x-www-form-urlencoded");
			restRequest.AddHeader("Cookie", "fpc=<cookie-value>; stsservicecookie=estsfd; x-ms-gateway-slice=estsfd");
			restRequest.AddParameter("grant_type", "client_credentials");
			restRequest.AddParameter("client_id", SiteGlobal.ClientID);
			restRequest.AddParameter("client_secret", SiteGlobal.CSec);
			restRequest.AddParameter("resource", "https://management.azure.com");
			IRestResponse response = restClient.Execute(restRequest);

			// Any status other than 200 throws with the raw response body as the message. On
			// success, the JSON fields map by name onto the snake_case properties.
			if (response.StatusCode != System.Net.HttpStatusCode.OK) { throw new Exception(response.Content); }

			return JsonConvert.DeserializeObject<AADToken>(response.Content);
		}
		#endregion
	}
}
