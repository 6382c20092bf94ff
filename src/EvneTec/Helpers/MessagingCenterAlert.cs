/*
 * Carries the title, message, cancel text and completion callback for an alert; Init only reads
 * the current UTC time into a local.
 */
using System;
using Xamarin.Forms.Internals;

namespace EvneTec.Helpers
{
    public class MessagingCenterAlert
    {
        public static void Init()
        {
            var began = DateTime.UtcNow;
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string Cancel { get; set; }

        public Action OnCompleted { get; set; }
    }
}
