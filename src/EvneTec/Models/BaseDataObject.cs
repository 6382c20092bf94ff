/*
 * Common base for the models below: an Id, creation and update times and a version string, on
 * ObservableObject.
 */
using System;
using EvneTec.Helpers;
using Xamarin.Forms.Internals;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class BaseDataObject : ObservableObject
    {
        public string Id { get; set; }

        public DateTimeOffset CreatedAt { get; set; }

        public DateTimeOffset UpdatedAt { get; set; }
        public string AzureVersion { get; set; }
    }
}
