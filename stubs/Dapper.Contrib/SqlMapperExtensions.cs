// Stub: a small replacement for the Dapper.Contrib package (not served by NuGet here), with only the
// members BelneRa calls: Insert and Update of one object on a connection. It
// names the table after the type plus "s", takes the property named Id as the key, and writes the
// object's public read/write properties of simple types as [column] = @property (SQL Server).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace Dapper.Contrib.Extensions
{
    public static class SqlMapperExtensions
    {
        /// <summary>
        /// Inserts the object as one row and returns the identity value the insert made (0 when the
        /// table has none); the Id key, if any, is set from it and not itself inserted.
        /// </summary>
        public static long Insert<T>(this IDbConnection connection, T entityToInsert, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var key = KeyProperty(typeof(T));
            var columns = Columns(typeof(T)).Where(p => p != key).ToList();
            var sql = $"insert into {TableName(typeof(T))} ({string.Join(", ", columns.Select(p => "[" + p.Name + "]"))}) "
                    + $"values ({string.Join(", ", columns.Select(p => "@" + p.Name))});select SCOPE_IDENTITY() id";
            var id = connection.ExecuteScalar(sql, entityToInsert, transaction, commandTimeout);
            if (id == null || id == DBNull.Value)
                return 0;
            var value = Convert.ToInt64(id);
            if (key != null)
                key.SetValue(entityToInsert, Convert.ChangeType(value, Nullable.GetUnderlyingType(key.PropertyType) ?? key.PropertyType));
            return value;
        }

        /// <summary>
        /// Writes every column of the row whose key equals the object's Id; true when a row was
        /// updated. A type without an Id property cannot be updated.
        /// </summary>
        public static bool Update<T>(this IDbConnection connection, T entityToUpdate, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var key = KeyProperty(typeof(T)) ?? throw new ArgumentException("Entity must have at least one [Key] or [ExplicitKey] property");
            var columns = Columns(typeof(T)).Where(p => p != key);
            var sql = $"update {TableName(typeof(T))} set {string.Join(", ", columns.Select(p => $"[{p.Name}] = @{p.Name}"))} where [{key.Name}] = @{key.Name}";
            return connection.Execute(sql, entityToUpdate, transaction, commandTimeout) > 0;
        }

        private static string TableName(Type type)
        {
            var name = type.Name + "s";
            return type.IsInterface && name.StartsWith("I") ? name.Substring(1) : name;
        }

        private static PropertyInfo KeyProperty(Type type)
        {
            return Columns(type).FirstOrDefault(p => string.Equals(p.Name, "id", StringComparison.OrdinalIgnoreCase));
        }

        private static IEnumerable<PropertyInfo> Columns(Type type)
        {
            return type.GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && IsSimple(p.PropertyType));
        }

        private static bool IsSimple(Type t)
        {
            t = Nullable.GetUnderlyingType(t) ?? t;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                || t == typeof(DateTimeOffset) || t == typeof(TimeSpan) || t == typeof(Guid) || t == typeof(byte[]);
        }
    }
}
