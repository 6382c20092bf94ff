/*
 * Holds one document record for a connection application in the local SQLite database. Each value
 * lives in a public backing field, with a plain get/set property over it that assigns directly.
 * DocumentId is filled in by SQLite on insert, and FileNumber ties the row to a PendingFiles
 * record.
 */
using Xamarin.Forms.Internals;

using SQLite;
using SQLiteNetExtensions.Attributes;
using Newtonsoft.Json;

namespace EvneTec.Models
{
    [Preserve(AllMembers = true)]
    public class FeasibilityDocumentDetails : BaseDataObject
    {

        public int connAppPkeyField;

        public bool connAppPkeyFieldSpecified;

        public string documentTypeField;

        public string fileNameField;

        public string fileNumberField;

        public string filePathField;

        /// <summary>
        /// Stays 0 until the row is inserted, at which point SQLite assigns the next key value.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int DocumentId { get; set; }


        /// <summary>
        /// Setting this leaves ConnAppPkeySpecified untouched, so assign both when a key is known.
        /// </summary>
        public int ConnAppPkey
        {
            get
            {
                return this.connAppPkeyField;
            }
            set
            {
                this.connAppPkeyField = value;
            }
        }

        public bool ConnAppPkeySpecified
        {
            get
            {
                return this.connAppPkeyFieldSpecified;
            }
            set
            {
                this.connAppPkeyFieldSpecified = value;
            }
        }

        public string DocumentType
        {
            get
            {
                return this.documentTypeField;
            }
            set
            {
                this.documentTypeField = value;
            }
        }

        public string FileName
        {
            get
            {
                return this.fileNameField;
            }
            set
            {
                this.fileNameField = value;
            }
        }

        /// <summary>
        /// Marks FileNumber as the key matched against PendingFiles when SQLiteNetExtensions
        /// resolves relationships; nothing here checks that such a record exists.
        /// </summary>
        [SQLiteNetExtensions.Attributes.ForeignKey(typeof(PendingFiles))]
        public string FileNumber
        {
            get
            {
                return this.fileNumberField;
            }
            set
            {
                this.fileNumberField = value;
            }
        }

        public string FilePath
        {
            get
            {
                return this.filePathField;
            }
            set
            {
                this.filePathField = value;
            }
        }

    }
}
