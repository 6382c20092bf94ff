/*
 * Holds the status description of a pending connection application, written through SetProperty
 * and starting as an empty string rather than null.
 */
using Xamarin.Forms.Internals;

using SQLite;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class PendingConnApp : BaseDataObject
    {
        private string connStatusDescField = string.Empty;

        public string ConnStatusDescField
        {
            get
            {
                return this.connStatusDescField;
            }
            set
            {
                this.SetProperty(ref this.connStatusDescField, value);
            }
        }
       
    }
}
