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
        public List<string> NotFoundOjbects { get; set; }

        #region Methods

        public static List<SelectListItem> GetTargetObjects(List<RuleObjects> omRules, string[] splitobejctNames)
        {
            var allListObjs = new List<SelectListItem>();

            foreach (var o1 in omRules)
            {
                allListObjs.Add(new SelectListItem { Text = o1.objname, Value = o1.objguid });
            }

            return allListObjs;
        }
        public static MMTargetObjects GetTargetObjects(List<RuleObjects> omRules, string[] splitobejctNames, string[] splitobejctIDs)
        {
            var tarObj = new MMTargetObjects();
            var allListObjs = new List<SelectListItem>();
            var foundObjsNames = new List<string>();
            var notfoundObjsNames = new List<string>();

            foreach (var o1 in omRules)
            {
                if (splitobejctNames != null)
                {
                    if (splitobejctNames.Contains(o1.objname.ToLower()))
                    {
                        allListObjs.Add(new SelectListItem { Text = o1.objname, Value = o1.objguid.ToString(), Selected = true });
                        foundObjsNames.Add(o1.objname.ToLower());
                    }
                    else
                    {
                        allListObjs.Add(new SelectListItem { Text = o1.objname, Value = o1.objguid.ToString() });
                    }
                }
                else if (splitobejctIDs != null)
                {
                    if (splitobejctIDs.Contains(o1.objguid.ToString()))
                    {
                        allListObjs.Add(new SelectListItem { Text = o1.objname, Value = o1.objguid.ToString(), Selected = true });
                        foundObjsNames.Add(o1.objname.ToLower());
                    }
                    else
                    {
                        allListObjs.Add(new SelectListItem { Text = o1.objname, Value = o1.objguid.ToString() });
                    }
                }
                else
                {
                    allListObjs.Add(new SelectListItem { Text = o1.objname, Value = o1.objguid.ToString() });
                }
            }

            if (splitobejctNames != null)
            {
                //Find out what objects didnt match
                foreach (var rul in splitobejctNames)
                {
                    if (!foundObjsNames.Contains(rul))
                    {
                        notfoundObjsNames.Add(rul);
                    }
                }
            }

            tarObj.TargetObjectsList = allListObjs;
            tarObj.NotFoundOjbects = notfoundObjsNames;

            return tarObj;
        }

        #endregion
    }
}
