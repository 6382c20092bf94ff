/*
 * Connection category record as returned by the service's category list, held in public backing
 * fields behind plain pass-through properties, with a Specified flag beside each int or bool
 * value.
 */
using System.Xml.Serialization;

namespace EvneTec.Models
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class ConnectionCategory : BaseDataObject
    {

        public string codeField;

        public int conChargCategoryField;

        /// <summary>
        /// The Specified flags follow the XmlSerializer convention of marking whether the
        /// value-type field next to them was supplied, since an int or bool cannot be null; a
        /// category of 0 with this flag false means no value was given.
        /// </summary>
        public bool conChargCategoryFieldSpecified;

        public string descriptionField;

        public bool isActiveField;

        public bool isActiveFieldSpecified;

        /// <summary>
        /// These accessors only read and write the fields and raise no change notification, unlike
        /// the road type flags in the road-cutting model.
        /// </summary>
        public string Code
        {
            get
            {
                return this.codeField;
            }
            set
            {
                this.codeField = value;
            }
        }

        public int ConChargCategory
        {
            get
            {
                return this.conChargCategoryField;
            }
            set
            {
                this.conChargCategoryField = value;
            }
        }
        
        public bool ConChargCategorySpecified
        {
            get
            {
                return this.conChargCategoryFieldSpecified;
            }
            set
            {
                this.conChargCategoryFieldSpecified = value;
            }
        }

        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }

        public bool IsActive
        {
            get
            {
                return this.isActiveField;
            }
            set
            {
                this.isActiveField = value;
            }
        }
        
        public bool IsActiveSpecified
        {
            get
            {
                return this.isActiveFieldSpecified;
            }
            set
            {
                this.isActiveFieldSpecified = value;
            }
        }
    }
}
