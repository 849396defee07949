/*
 * Process-wide counters keyed by name. Update adds to a key, creating it at the given value on
 * first use; for example, Update("put", 1) twice yields put = 2. Clear swaps in a fresh instance,
 * so a dictionary taken earlier from Stats keeps the old counts. ToWWWForm and __str__ export the
 * current counts as form fields or JSON.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dordaria._GridEvent
{
    public class Grid_Statistic
    {
        public const string Put = "Put";

        static Grid_Statistic instance = new Grid_Statistic();
        public Grid_Statistic() { }

        Dictionary<string, int> stats = new Dictionary<string, int>();

        public static void Update(string key, int value)
        {
            if (instance.stats.ContainsKey(key))
            {
                instance.stats[key] += value;
            }
            else
            {
                instance.stats.Add(key, value);
            }
        }

        public static WWWForm ToWWWForm()
        {
            var f = new WWWForm();
            foreach(var x in instance.stats)
            {
                f.AddField(x.Key, x.Value);
            }
            return f;
        }

        public static void Clear()
        {
            // Replaces the instance instead of clearing its dictionary, so earlier references to
            // Stats are left untouched.
            instance = new Grid_Statistic();
        }

        public static string __str__ { get { return LitJson.JsonMapper.ToJson(instance.stats); } }

        public static Dictionary<string, int> Stats { get { return instance.stats; } }
        
    }
}
