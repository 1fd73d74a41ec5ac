/*
 * Gathers every scheduled query rule from the given subscriptions as name and ID pairs, querying
 * each subscription in turn and returning one flat list sorted by name.
 */
using System.Collections.Generic;
using System.Linq;

namespace MM.Models
{
    public class RuleObjects
    {
        public string objname { get; set; }
        public string objguid { get; set; }

        #region Methods

        public static List<RuleObjects> GetRules(Subscriptions.Rootobject azSubs, AADToken aadToken)
        {
            List<RuleObjects> allRules = new List<RuleObjects>();

            foreach (var sub in azSubs.value)
            {
                ScheduleQueryRules.Rootobject alResult = ScheduleQueryRules.GetScheduleRules(sub.subscriptionId, aadToken);

                foreach (var rule in alResult.value)
                {
                    allRules.Add(new RuleObjects() { objname = rule.name, objguid = rule.id });
                }
            }

            // Sorted by objname so the selection lists show rules alphabetically.
            return allRules.OrderBy(o => o.objname).ToList();
        }

        /// <summary>
        /// Fetches a fresh token and subscription list on each call, without using the controllers'
        /// session cache.
        /// </summary>
        public static int GetRuleCount()
        {
            AADToken aadToken = AADToken.GetAADToken();

            List<RuleObjects> allRules = GetRules(Subscriptions.GetSubscriptions(aadToken), aadToken);

            return allRules.Count;
        }
        #endregion
    }
}
