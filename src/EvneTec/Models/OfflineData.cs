/*
 * Pairs a file number with a data type under an integer Id. Both strings are written through
 * SetProperty and start as empty strings.
 */
using SQLite;

using Xamarin.Forms.Internals;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class OfflineData : BaseDataObject
    {
        string fileNumber = string.Empty;

        string dataType = string.Empty;
        /// <summary>
        /// Unlike the keys in the other models, Id carries no PrimaryKey or AutoIncrement attribute
        /// and does not go through SetProperty.
        /// </summary>
        public int Id { get; set; }

        public string FileNumber 
        {
            get
            {
                return this.fileNumber;
            }
            set
            {
                this.SetProperty(ref this.fileNumber, value);
            }
        }

        public string DataType
        {
            get
            {
                return this.dataType;
            }
            set
            {
                this.SetProperty(ref this.dataType, value);
            }
        }
    }
}
