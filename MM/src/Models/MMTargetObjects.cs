/*
 * Turns the rule list into SelectListItem entries for a selection list and marks the requested
 * rules as selected. The three-argument overload matches requested names, or else requested IDs.
 * It also collects requested names that matched no rule, so the view can report them. The
 * two-argument overload lists every rule unselected, in the order given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace MM.Models
{
    public class MMTargetObjects
    {
        public List<SelectListItem> TargetObjectsList { get; set; }
        public string TypeOfObjects { get; set; }
        public string SingleOrMultiple { get; set; }
        /// <summary>
        /// Filled only from requested names; IDs that match no rule are not recorded here.
        /// </summary>
        public List<string> NotFoundObjects { get; set; }

        #region Methods

        public static List<SelectListItem> GetTargetObjects(List<RuleObjects> omRules, string[] splitObjectNames)
        {
            var allListObjs = new List<SelectListItem>();

            foreach (var rule in omRules)
            {
                allListObjs.Add(new SelectListItem { Text = rule.objname, Value = rule.objguid });
            }

            return allListObjs;
        }
        /// <summary>
        /// Each rule yields exactly one entry whatever the inputs, so the output list always has as
        /// many items as omRules.
        /// </summary>
        public static MMTargetObjects GetTargetObjects(List<RuleObjects> omRules, string[] splitObjectNames, string[] splitObjectIDs)
        {
            var tarObj = new MMTargetObjects();
            var allListObjs = new List<SelectListItem>();
            var foundObjsNames = new List<string>();
            var notfoundObjsNames = new List<string>();

            foreach (var rule in omRules)
            {
                // Names are checked first, so when both arrays are given the IDs are ignored;
                // requested names must already be lowercase, because only the rule name is
                // lowercased before the lookup.
                if (splitObjectNames != null)
                {
                    if (splitObjectNames.Contains(rule.objname.ToLower()))
                    {
                        allListObjs.Add(new SelectListItem { Text = rule.objname, Value = rule.objguid, Selected = true });
                        foundObjsNames.Add(rule.objname.ToLower());
                    }
                    else
                    {
                        allListObjs.Add(new SelectListItem { Text = rule.objname, Value = rule.objguid });
                    }
                }
                else if (splitObjectIDs != null)
                {
                    // ID matching is exact and case-sensitive.
                    if (splitObjectIDs.Contains(rule.objguid))
                    {
                        allListObjs.Add(new SelectListItem { Text = rule.objname, Value = rule.objguid, Selected = true });
                        foundObjsNames.Add(rule.objname.ToLower());
                    }
                    else
                    {
                        allListObjs.Add(new SelectListItem { Text = rule.objname, Value = rule.objguid });
                    }
                }
                else
                {
                    allListObjs.Add(new SelectListItem { Text = rule.objname, Value = rule.objguid });
                }
            }

            // Example: requested "web" and "db" against rules "Web" and "Cache" selects Web,
            // leaves Cache unselected and reports "db" as not found; every rule sharing a
            // requested name is selected.
            if (splitObjectNames != null)
            {
                //Find out what objects didnt match
                foreach (var rul in splitObjectNames)
                {
                    if (!foundObjsNames.Contains(rul))
                    {
                        notfoundObjsNames.Add(rul);
                    }
                }
            }

            tarObj.TargetObjectsList = allListObjs;
            tarObj.NotFoundObjects = notfoundObjsNames;

            return tarObj;
        }

        #endregion
    }
}
