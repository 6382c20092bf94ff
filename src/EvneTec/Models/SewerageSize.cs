/*
 * A sewerage size lookup record, returned as a list by IDataStore.GetAllSewerageSize, holding a
 * code, a description, an active flag and a separately set IsActiveSpecified flag. Its setters
 * assign the public fields directly, with no SetProperty call, so field writes and property writes
 * reach the same storage.
 */
using Xamarin.Forms.Internals;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class SewerageSize : BaseDataObject
    {
        public string codeField;

        public string descriptionField;

        public bool isActiveField;

        public bool isActiveFieldSpecified;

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

        public bool IsActive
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
    }
}
