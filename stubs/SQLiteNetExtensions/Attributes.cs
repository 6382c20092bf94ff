// Stand-in for SQLiteNetExtensions (SQLiteNetExtensions.Attributes): the relationship attributes the models carry.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    /// <summary>
    /// No CascadeDelete or All here, unlike SQLiteNetExtensions.
    /// </summary>
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1,
        CascadeInsert = 2,
    }

    // A list of children in another table. Derives from sqlite-net's IgnoreAttribute: sqlite-net maps no column for it.
    [AttributeUsage(AttributeTargets.Property)]
    public class OneToManyAttribute : IgnoreAttribute
    {
        public CascadeOperation CascadeOperations { get; set; }
    }

    // On a child's column holding the primary key of its parent of type ForeignType.
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : Attribute
    {
        public ForeignKeyAttribute(Type foreignType) => ForeignType = foreignType;
        public Type ForeignType { get; }
    }
}
