/*
 * Describes an organization unit: its address, code, description, id, active state, remarks and
 * OrganizationUnitType. Each value is a public backing field under a plain get/set property that
 * assigns directly, with no SetProperty call or validation. The int id and the bool active state
 * each have a Specified flag, so an unset value can be told apart from 0 or false. OrgUnitType
 * points to a full type object that can itself carry child types, so one unit can reference a
 * whole type tree.
 */
using Xamarin.Forms.Internals;
using SQLite;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class OrganizationUnit : BaseDataObject
    {

        /// <summary>
        /// Address and the other strings start as null, not empty, unlike the models here that
        /// default to string.Empty.
        /// </summary>
        public string addressField;

        public string codeField;

        public string descriptionField;

        public int idField;

        /// <summary>
        /// Set independently of idField, so assigning Id does not mark the id as given.
        /// </summary>
        public bool idFieldSpecified;

        public bool isActiveField;

        public bool isActiveFieldSpecified;

        /// <summary>
        /// Null until assigned, since no default type object is created.
        /// </summary>
        public OrganizationUnitType orgUnitTypeField;

        public string remarksField;

        public string Address
        {
            get
            {
                return this.addressField;
            }
            set
            {
                this.addressField = value;
            }
        }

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

        public OrganizationUnitType OrgUnitType
        {
            get
            {
                return this.orgUnitTypeField;
            }
            set
            {
                this.orgUnitTypeField = value;
            }
        }

        public string Remarks
        {
            get
            {
                return this.remarksField;
            }
            set
            {
                this.remarksField = value;
            }
        }
    }
}
