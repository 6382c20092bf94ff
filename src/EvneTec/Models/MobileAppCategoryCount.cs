/*
 * Holds one category code with its count, both written through SetProperty, plus a flag telling
 * whether the count was supplied. The code starts as an empty string, the count as 0 and the flag
 * as false, so a new instance reports no supplied count.
 */
using Xamarin.Forms.Internals;

using SQLite;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class MobileAppCategoryCount : BaseDataObject
    {
        private string categoryCodeField = string.Empty;

        private int categoryCountField;

        /// <summary>
        /// CategoryCountField's setter does not set this, so assign it explicitly when a count is
        /// given.
        /// </summary>
        private bool categoryCountFieldSpecified;

        public string CategoryCodeField
        {
            get
            {
                return this.categoryCodeField;
            }
            set
            {
                this.SetProperty(ref this.categoryCodeField, value);
            }
        }

        public int CategoryCountField
        {
            get
            {
                return this.categoryCountField;
            }
            set
            {
                this.SetProperty(ref this.categoryCountField, value);
            }
        }

        public bool CategoryCountFieldSpecified
        {
            get
            {
                return this.categoryCountFieldSpecified;
            }
            set
            {
                this.SetProperty(ref this.categoryCountFieldSpecified, value);
            }
        }
    }
}
