/*
 * Describes an applicable area for charges, with its section as an OrganizationUnit, an area code,
 * an active flag and instalment settings. Each value sits in a public backing field under a plain
 * get/set property. Every int or bool value has a companion Specified flag that records whether it
 * was given, because a value type alone cannot tell 0 or false from absent. The setters do no
 * checking and do not call SetProperty, so flags and values are set independently, and nothing
 * ties NoOfInstalments to IsInstallmentApplicable.
 */
using Xamarin.Forms.Internals;
using SQLite;

namespace EvneTec.Models
{
    /// <summary>
    /// The class is named MIDChargesApplicableArea while the file is MidChargesApplicableArea, so
    /// references must use the class name's casing.
    /// </summary>
    [Preserve(AllMembers = true)]
    public class MIDChargesApplicableArea : BaseDataObject
    {

        public string codeField;

        public string descriptionField;

        public int idField;

        public bool idFieldSpecified;

        /// <summary>
        /// IsActive and IsActiveSpecified are separate values: a false IsActive reads the same
        /// whether or not the flag is set, unless the flag is checked.
        /// </summary>
        public bool isActiveField;

        public bool isActiveFieldSpecified;

        public bool isInstallmentApplicableField;

        public bool isInstallmentApplicableFieldSpecified;

        /// <summary>
        /// Despite the Is prefix this is an int, not a bool, so any integer can be stored, and
        /// callers must agree on which values it uses.
        /// </summary>
        public int isInstalmentsFullColField;

        public bool isInstalmentsFullColFieldSpecified;

        /// <summary>
        /// No range check applies, so 0 or a negative count is accepted as-is.
        /// </summary>
        public int noOfInstalmentsField;

        public bool noOfInstalmentsFieldSpecified;

        public string orgUnitAreaCodeField;

        /// <summary>
        /// Holds a whole OrganizationUnit, while OrgUnitAreaCode is a separate string; setting one
        /// does not update the other.
        /// </summary>
        public OrganizationUnit sectionRefField;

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

        public int Id
        {
            get
            {
                return this.idField;
            }
            set
            {
                this.idField = value;
            }
        }

        public bool IdSpecified
        {
            get
            {
                return this.idFieldSpecified;
            }
            set
            {
                this.idFieldSpecified = value;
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

        public bool IsInstallmentApplicable
        {
            get
            {
                return this.isInstallmentApplicableField;
            }
            set
            {
                this.isInstallmentApplicableField = value;
            }
        }

        public bool IsInstallmentApplicableSpecified
        {
            get
            {
                return this.isInstallmentApplicableFieldSpecified;
            }
            set
            {
                this.isInstallmentApplicableFieldSpecified = value;
            }
        }

        public int IsInstalmentsFullCol
        {
            get
            {
                return this.isInstalmentsFullColField;
            }
            set
            {
                this.isInstalmentsFullColField = value;
            }
        }

        public bool IsInstalmentsFullColSpecified
        {
            get
            {
                return this.isInstalmentsFullColFieldSpecified;
            }
            set
            {
                this.isInstalmentsFullColFieldSpecified = value;
            }
        }

        public int NoOfInstalments
        {
            get
            {
                return this.noOfInstalmentsField;
            }
            set
            {
                this.noOfInstalmentsField = value;
            }
        }

        public bool NoOfInstalmentsSpecified
        {
            get
            {
                return this.noOfInstalmentsFieldSpecified;
            }
            set
            {
                this.noOfInstalmentsFieldSpecified = value;
            }
        }

        public string OrgUnitAreaCode
        {
            get
            {
                return this.orgUnitAreaCodeField;
            }
            set
            {
                this.orgUnitAreaCodeField = value;
            }
        }

        public OrganizationUnit SectionRef
        {
            get
            {
                return this.sectionRefField;
            }
            set
            {
                this.sectionRefField = value;
            }
        }
    }
}
