/*
 * Lists the subscriptions the token can see by calling the Azure Resource Manager subscriptions
 * endpoint and deserializing the JSON reply into the nested data classes. RuleObjects.GetRules
 * then walks Rootobject.value to query the rules of each subscription.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Net;
using System.Web;

namespace MM.Models
{
    public class Subscriptions
    {
        #region Methods

        //https://docs.microsoft.com/en-us/rest/api/resources/subscriptions/list
        public static Subscriptions.Rootobject GetSubscriptions(AADToken aadToken)
        {
            #region RestRequest

            // The request URL is SiteGlobal.ManagementUrl with the subscriptions path and the
            // api-version query parameter the endpoint expects.
            var client = new RestClient(SiteGlobal.ManagementUrl + "/subscriptions?api-version=2020-01-01");
            client.Timeout = -1;
            var request = new RestRequest(Method.GET);
            // The bearer header carries the token's access_token, which is read here before any
            // request is sent.
            request.AddHeader("Authorization", $"Bearer {aadToken.access_token}");
            request.AddHeader("Content-Type", "application/json");
            string jsonString = "";
            request.AddParameter("application/json", jsonString, ParameterType.RequestBody);

            IRestResponse response = client.Execute(request);

            // Any status other than 200, including other success codes, throws with the raw
            // response body as its message, and the controllers' catch blocks show that message
            // after "Error:".
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception(response.Content);
            }

            #endregion

            return JsonConvert.DeserializeObject<Subscriptions.Rootobject>(response.Content);
        }

        #endregion

        #region Data Classes

        /// <summary>
        /// Property names match the fields of the JSON response, so Json.NET maps them without
        /// attributes.
        /// </summary>
        public class Rootobject
        {
            public Value[] value { get; set; }
            public Count count { get; set; }
        }

        public class Count
        {
            public string type { get; set; }
            public int value { get; set; }
        }

        public class Value
        {
            public string id { get; set; }
            public string authorizationSource { get; set; }
            public Managedbytenant[] managedByTenants { get; set; }
            public string subscriptionId { get; set; }
            public string tenantId { get; set; }
            public string displayName { get; set; }
            public string state { get; set; }
            public Subscriptionpolicies subscriptionPolicies { get; set; }
        }

        public class Subscriptionpolicies
        {
            public string locationPlacementId { get; set; }
            public string quotaId { get; set; }
            public string spendingLimit { get; set; }
        }

        public class Managedbytenant
        {
            public string tenantId { get; set; }
        }

        #endregion
    }
}
