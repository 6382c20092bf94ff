/*
 * A tariff category lookup record with the same members as RBSSewerageTariffCategories, returned
 * as a list by IDataStore.GetRBSTariffCategories for a given category id. Properties only wrap the
 * public fields, with no SetProperty call, so a change made through either reaches the same
 * storage. Every int value travels with a bool companion whose name ends in Specified. Each pair
 * is set separately, and the type never ties one to the other.
 */
using Xamarin.Forms.Internals;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class RBSTariffCategories : BaseDataObject
    {
        /// <summary>
        /// Fields take the defaults of 0 and false until something sets them.
        /// </summary>
        public int categoryGroupField;

        public bool categoryGroupFieldSpecified;

        public string codeField;

        public string descriptionField;

        /// <summary>
        /// Holds the active state as an int, so any integer is accepted; a check for active status
        /// must compare against a number rather than test a bool.
        /// </summary>
        public int isActiveField;

        public bool isActiveFieldSpecified;

        public int otherCategoryField;

        public bool otherCategoryFieldSpecified;

        public int CategoryGroup
        {
            get
            {
                return categoryGroupField;
            }
            set
            {
                categoryGroupField = value;
            }
        }

        public bool CategoryGroupSpecified
        {
            get
            {
                return categoryGroupFieldSpecified;
            }
            set
            {
                categoryGroupFieldSpecified = value;
            }
        }

        public string Code
        {
            get
            {
                return codeField;
            }
            set
            {
                codeField = value;
            }
        }

        public string Description
        {
            get
            {
                return descriptionField;
            }
            set
            {
                descriptionField = value;
            }
        }

        public int IsActive
        {
            get
            {
                return isActiveField;
            }
            set
            {
                isActiveField = value;
            }
        }

        public bool IsActiveSpecified
        {
            get
            {
                return isActiveFieldSpecified;
            }
            set
            {
                isActiveFieldSpecified = value;
            }
        }

        public int OtherCategory
        {
            get
            {
                return otherCategoryField;
            }
            set
            {
                otherCategoryField = value;
            }
        }

        public bool OtherCategorySpecified
        {
            get
            {
                return otherCategoryFieldSpecified;
            }
            set
            {
                otherCategoryFieldSpecified = value;
            }
        }
    }
}
