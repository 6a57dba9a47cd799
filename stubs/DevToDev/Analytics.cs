// Stand-in for the analytics SDK API (namespace DevToDev) that the analytics scripts call.
// A plain stand-in, not the real SDK: each call is written as one line through UnityEngine.Debug.Log
// (and appended to Analytics.hostLog); nothing is sent anywhere.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace DevToDev
{
    public static class TutorialState
    {
        public const int Start = -1;
        public const int Finish = -2;
    }

    public sealed class CustomEventParams
    {
        private readonly List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();

        public void AddParam(string key, int value) { Put(key, value.ToString(CultureInfo.InvariantCulture)); }
        public void AddParam(string key, long value) { Put(key, value.ToString(CultureInfo.InvariantCulture)); }
        public void AddParam(string key, double value) { Put(key, value.ToString("R", CultureInfo.InvariantCulture)); }
        public void AddParam(string key, string value) { Put(key, value); }

        // A repeated key keeps its first position and takes the new value.
        private void Put(string key, string value)
        {
            int i = items.FindIndex(kv => kv.Key == key);
            var item = new KeyValuePair<string, string>(key, value);
            if (i >= 0) items[i] = item; else items.Add(item);
        }

        public override string ToString()
        {
            var sb = new StringBuilder("{");
            for (int i = 0; i < items.Count; i++)
                sb.Append(i == 0 ? "" : ", ").Append(items[i].Key).Append('=').Append(items[i].Value);
            return sb.Append('}').ToString();
        }
    }

    public static class Analytics
    {
        // host-only: every line reported, in order, for tests to read.
        public static List<string> hostLog = new List<string>();

        public static void CustomEvent(string eventName) { Report("CustomEvent " + eventName); }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Report("CustomEvent " + eventName + " " + (eventParams != null ? eventParams.ToString() : "{}"));
        }

        public static void StartSession() { Report("StartSession"); }

        public static void EndSession() { Report("EndSession"); }

        public static void InAppPurchase(string purchaseId, string purchaseType, int purchaseAmount, int purchasePrice, string purchaseCurrency)
        {
            Report(string.Format(CultureInfo.InvariantCulture,
                "InAppPurchase {{purchaseId={0}, purchaseType={1}, purchaseAmount={2}, purchasePrice={3}, purchaseCurrency={4}}}",
                purchaseId, purchaseType, purchaseAmount, purchasePrice, purchaseCurrency));
        }

        public static void Tutorial(int step) { Report("Tutorial {step=" + step.ToString(CultureInfo.InvariantCulture) + "}"); }

        private static void Report(string call)
        {
            string line = "DevToDev " + call;
            if (hostLog != null) hostLog.Add(line);
            global::UnityEngine.Debug.Log(line);
        }
    }
}
