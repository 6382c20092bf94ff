/*
 * Carries three road lengths for a connection layout, each a decimal written through SetProperty.
 * Beside each length is a plain bool flag that says whether that length was supplied.
 */
using System.Runtime.CompilerServices;

using SQLite;

using Xamarin.Forms.Internals;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class FeasibilityMobileAppConnectionLayoutDTO : BaseDataObject
    {
        private decimal bTRoadLengthField;

        private decimal cCRoadLengthField;

        private decimal ordinaryRoadLengthField;
        public decimal BTRoadLengthField
        {
            get
            {
                return this.bTRoadLengthField;
            }
            set
            {
                this.SetProperty(ref this.bTRoadLengthField, value);
            }
        }

        /// <summary>
        /// Setting BTRoadLengthField leaves this flag untouched, and the flag does not pass through
        /// SetProperty, so the two must be assigned separately; the same holds for the other two
        /// pairs.
        /// </summary>
        public bool bTRoadLengthFieldSpecified { get; set; }

        public decimal CCRoadLengthField
        {
            get
            {
                return this.cCRoadLengthField;
            }
            set
            {
                this.SetProperty(ref this.cCRoadLengthField, value);
            }
        }

        public bool cCRoadLengthFieldSpecified { get; set; }

        public decimal OrdinaryRoadLengthField
        {
            get
            {
                return this.ordinaryRoadLengthField;
            }
            set
            {
                this.SetProperty(ref this.ordinaryRoadLengthField, value);
            }
        }

        public bool ordinaryRoadLengthFieldSpecified { get; set; }
    }
}
