/*
 * Docket entry for a section, as listed by the service for a section code, carrying its meter
 * reading unit both as a nested object and as a code.
 */
using SQLiteNetExtensions.Attributes;
using System.Xml.Serialization;

namespace EvneTec.Models
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    public class Docket : BaseDataObject
    {

        public string codeField;

        /// <summary>
        /// Stored as received and not built from Code and Description, so changing either of those
        /// leaves it stale.
        /// </summary>
        public string codeWithDescField;

        public string descriptionField;

        /// <summary>
        /// MRUnit and MRUnitCode are set independently; either may be filled without the other, and
        /// nothing here checks that they match.
        /// </summary>
        public MeterReadingUnit mRUnitField;

        public string mRUnitCodeField;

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

        public string CodeWithDesc
        {
            get
            {
                return this.codeWithDescField;
            }
            set
            {
                this.codeWithDescField = value;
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

        public MeterReadingUnit MRUnit
        {
            get
            {
                return this.mRUnitField;
            }
            set
            {
                this.mRUnitField = value;
            }
        }

        public string MRUnitCode
        {
            get
            {
                return this.mRUnitCodeField;
            }
            set
            {
                this.mRUnitCodeField = value;
            }
        }
    }
}
