// Stand-ins for Unity's services: Analytics, Ads and IAP, and for the Simple Android Notifications
// package. They print what they are asked and do nothing else; the store answers unpaid and no ad is
// ready unless a test's own call says otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("[analytics] {0} {{{1}}}", customEventName,
                string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value)));
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        /// <summary>Only a test's own call sets it: there is no ad network here.</summary>
        internal static bool ready;

        public static bool IsReady() { return ready; }

        public static void Show() { Console.WriteLine("[ad]"); }
    }
}

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
    }

    /// <summary>The store's button: a click asks the store, which answers unpaid.</summary>
    public class IAPButton : MonoBehaviour
    {
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        public string productId;
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();

        void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() => Console.WriteLine("[store] {0}: not paid", productId));
        }
    }
}

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Star }

    public static class NotificationManager
    {
        static int lastId;

        public static int Send(TimeSpan delay, string title, string message, UnityEngine.Color smallIconColor, NotificationIcon smallIcon)
        {
            Console.WriteLine("[notification in {0}:{1:mm\\:ss}] {2}: {3}", (int)delay.TotalHours, delay, title, message);
            return ++lastId;
        }
    }
}
