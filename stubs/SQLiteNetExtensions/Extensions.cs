// Stand-in for SQLiteNetExtensions.Async (SQLiteNetExtensionsAsync.Extensions): insert and read parents with their [OneToMany] children.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensionsAsync.Extensions
{
    public static class RelationExtensions
    {
        // Inserts each element; recursive: also its [OneToMany(CascadeInsert)] children, their foreign key set to the element's primary key.
        public static Task InsertAllWithChildrenAsync(this SQLiteAsyncConnection connection, IEnumerable elements, bool recursive = false)
            => connection.RunInTransactionAsync(c =>
            {
                foreach (var element in elements)
                    Insert(c, element, recursive);
            });

        // Every row of T, each [OneToMany] list filled with the child rows whose foreign key is the row's primary key.
        public static async Task<List<T>> GetAllWithChildrenAsync<T>(this SQLiteAsyncConnection connection) where T : new()
        {
            List<T> parents = null;
            await connection.RunInTransactionAsync(c =>
            {
                parents = c.Table<T>().ToList();
                var key = c.GetMapping(typeof(T)).PK;
                // This stub fills only [OneToMany] lists; SQLiteNetExtensions also loads
                // one-to-one, many-to-one and many-to-many relationships.
                foreach (var relation in Relations(typeof(T)))
                {
                    var children = c.GetMapping(relation.ChildType);
                    var sql = $"select * from \"{children.TableName}\" where \"{children.FindColumnWithPropertyName(relation.ForeignKey.Name).Name}\" = ?";
                    foreach (var parent in parents)
                    {
                        var list = (IList)Activator.CreateInstance(relation.List.PropertyType);
                        foreach (var child in c.Query(children, sql, key.GetValue(parent)))
                            list.Add(child);
                        relation.List.SetValue(parent, list);
                    }
                }
            });
            return parents;
        }

        static void Insert(SQLiteConnection c, object element, bool recursive)
        {
            c.Insert(element);
            if (!recursive)
                return;
            var key = c.GetMapping(element.GetType()).PK.GetValue(element);
            // This stub cascades inserts only through [OneToMany] lists; SQLiteNetExtensions also
            // follows its other relationship kinds.
            foreach (var relation in Relations(element.GetType()).Where(r => r.Attribute.CascadeOperations.HasFlag(CascadeOperation.CascadeInsert)))
                foreach (var child in (IEnumerable)relation.List.GetValue(element) ?? Array.Empty<object>())
                {
                    relation.ForeignKey.SetValue(child, key);
                    Insert(c, child, recursive);
                }
        }

        // The [OneToMany] List<Child> properties of a type, with the child's [ForeignKey(typeof(parent))] property.
        static IEnumerable<(PropertyInfo List, OneToManyAttribute Attribute, Type ChildType, PropertyInfo ForeignKey)> Relations(Type parent)
            => from list in parent.GetProperties()
               let attribute = list.GetCustomAttribute<OneToManyAttribute>()
               where attribute != null
               let childType = list.PropertyType.GetGenericArguments()[0]
               select (list, attribute, childType, childType.GetProperties().Single(p => p.GetCustomAttribute<ForeignKeyAttribute>()?.ForeignType == parent));
    }
}
