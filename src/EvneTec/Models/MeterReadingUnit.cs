/*
 * Describes a meter reading unit and the organization unit it belongs to. Public backing fields
 * sit under plain get/set properties that assign directly, with no validation or SetProperty call.
 * The owning unit appears both as a full OrganizationUnit object and as separate description, code
 * and id values, and nothing here keeps the two forms in step.
 */
using SQLite;

using Xamarin.Forms.Internals;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class MeterReadingUnit : BaseDataObject
    {

        public string codeField;

        public string descriptionField;

        /// <summary>
        /// Held alongside the flat orgUnit fields below; setting one does not update the other.
        /// </summary>
        public OrganizationUnit orgUnitField;

        public string orgunitdescField;

        public string orgUnitCodeField;

        public int orgUnitIdField;

        /// <summary>
        /// Records whether orgUnitIdField was given, since an int cannot express absence; this lets
        /// 0 be told apart from an unset id.
        /// </summary>
        public bool orgUnitIdFieldSpecified;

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

        public OrganizationUnit OrgUnit
        {
            get
            {
                return this.orgUnitField;
            }
            set
            {
                this.orgUnitField = value;
            }
        }

        public string Orgunitdesc
        {
            get
            {
                return this.orgunitdescField;
            }
            set
            {
                this.orgunitdescField = value;
            }
        }

        /// <summary>
        /// These properties start with a lowercase letter, unlike Code and Description, so callers
        /// must use these exact names.
        /// </summary>
        public string orgUnitCode
        {
            get
            {
                return this.orgUnitCodeField;
            }
            set
            {
                this.orgUnitCodeField = value;
            }
        }

        public int orgUnitId
        {
            get
            {
                return this.orgUnitIdField;
            }
            set
            {
                this.orgUnitIdField = value;
            }
        }

        public bool orgUnitIdSpecified
        {
            get
            {
                return this.orgUnitIdFieldSpecified;
            }
            set
            {
                this.orgUnitIdFieldSpecified = value;
            }
        }
    }
}
