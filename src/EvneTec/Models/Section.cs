/*
 * A section record stored in the local SQLite database and returned as a list by
 * IDataStore.GetSectionDetails for a mobile number. It holds a section code, name and id, a
 * manager name and mobile number, an employee id and a combined code-and-name value, each stored
 * through SetProperty. The table key is the integer SectionId, which is separate from the string
 * SectionIdField.
 */
using SQLite;
using Xamarin.Forms.Internals;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class Section : BaseDataObject
    {
        /// <summary>
        /// SQLite assigns this on insert, so it numbers rows locally and is unrelated to the string
        /// SectionIdField.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int SectionId { get; set; }

        /// <summary>
        /// Fields without an access modifier are private; each starts as string.Empty or false.
        /// </summary>
        bool sectionIdFieldSpecified;

        string managerMobileNoField = string.Empty;

        string managerNameField = string.Empty;

        string sectionCodeField = string.Empty;

        string sectionIdField = string.Empty;

        string sectionNameField = string.Empty;

        string empIdField = string.Empty;
        /// <summary>
        /// SectionCodeAndName is stored as its own value. Setting SectionCodeField or
        /// SectionNameField does not update it, so whoever fills a section must set all three.
        /// </summary>
        string sectionCodeAndName = string.Empty;

        public string ManagerMobileNoField
        {
            get
            {
                return managerMobileNoField;
            }
            set
            {
                SetProperty(ref managerMobileNoField, value, "ManagerMobileNoField");
            }
        }

        public string ManagerNameField
        {
            get
            {
                return managerNameField;
            }
            set
            {
                SetProperty(ref managerNameField, value, "ManagerNameField");
            }
        }

        public string SectionCodeField
        {
            get
            {
                return sectionCodeField;
            }
            set
            {
                SetProperty(ref sectionCodeField, value, "SectionCodeField");
            }
        }

        public string SectionIdField
        {
            get
            {
                return sectionIdField;
            }
            set
            {
                SetProperty(ref sectionIdField, value, "SectionIdField");
            }
        }

        public bool SectionIdFieldSpecified
        {
            get
            {
                return sectionIdFieldSpecified;
            }
            set
            {
                SetProperty(ref sectionIdFieldSpecified, value, "SectionIdFieldSpecified");
            }
        }

        public string SectionNameField
        {
            get
            {
                return sectionNameField;
            }
            set
            {
                SetProperty(ref sectionNameField, value, "SectionNameField");
            }
        }
        public string EmpIdField
        {
            get
            {
                return empIdField;
            }
            set
            {
                SetProperty(ref empIdField, value, "EmpIdField");
            }
        }

        public string SectionCodeAndName
        {
            get
            {
                return sectionCodeAndName;
            }
            set
            {
                SetProperty(ref sectionCodeAndName, value, "SectionCodeAndName");
            }
        }

    }


}
