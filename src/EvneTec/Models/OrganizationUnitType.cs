/*
 * Describes one organization unit type with its code, description and remarks. It links downward
 * to child types as an array of full OrganizationUnitType objects, but upward only through the
 * ParentOrgUnitType string. Plain get/set properties assign the public fields directly.
 */
using Xamarin.Forms.Internals;
using SQLite;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class OrganizationUnitType : BaseDataObject
    {

        /// <summary>
        /// Recursive: each child can hold its own children, so code that walks this array must
        /// handle nesting as well as a null array.
        /// </summary>
        public OrganizationUnitType[] childHierarchyOrgUnitTypesField;

        public string codeField;

        public string descriptionField;

        /// <summary>
        /// A string rather than an OrganizationUnitType, so it cannot be followed directly the way
        /// the child array can.
        /// </summary>
        public string parentOrgUnitTypeField;

        public string remarksField;

        public OrganizationUnitType[] ChildHierarchyOrgUnitTypes
        {
            get
            {
                return this.childHierarchyOrgUnitTypesField;
            }
            set
            {
                this.childHierarchyOrgUnitTypesField = value;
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

        public string ParentOrgUnitType
        {
            get
            {
                return this.parentOrgUnitTypeField;
            }
            set
            {
                this.parentOrgUnitTypeField = value;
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
