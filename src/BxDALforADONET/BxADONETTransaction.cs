using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Npgsql;
using BxLibCore;
using BxDALInterfaces;

namespace BxDALforADONET
{
    /// <summary>
    /// A connection with one transaction on the company database. What is not committed is rolled back on Dispose.
    /// Values bind as @p0, @p1 ...; a list binds as an array (use = ANY(@p0)).
    /// </summary>
    public class BxADONETTransaction : IDisposable
    {
        private const String TRANSIENT = "Trans";

        private NpgsqlConnection myConnection;
        private NpgsqlTransaction myTransaction;

        public BxADONETTransaction(BxDBConnectionParams connectionParams)
        {
            myConnection = new NpgsqlConnection(connectionParams.ConnectionString);
            myConnection.Open();
            myTransaction = myConnection.BeginTransaction(connectionParams.UseReadUncommittedIsolationLevelWhenPossible
                ? IsolationLevel.ReadUncommitted : IsolationLevel.ReadCommitted);
        }

        /// <summary>
        /// Creates the sequence table if it does not exist.
        /// </summary>
        public static void AuditSequenceServiceInitialize(BxDBConnectionParams connectionParams)
        {
            using (BxADONETTransaction tx = new BxADONETTransaction(connectionParams))
            {
                tx.ExecuteNonQuery("CREATE TABLE IF NOT EXISTS \"Sequences\" (\"Name\" text PRIMARY KEY, \"Value\" bigint)");
                tx.Commit();
            }
        }

        private NpgsqlCommand Command(String sql, Object[] values)
        {
            NpgsqlCommand cmd = new NpgsqlCommand(sql, myConnection, myTransaction);
            for (int i = 0; i < values.Length; i++)
                cmd.Parameters.AddWithValue("p" + i, values[i] ?? DBNull.Value);
            return cmd;
        }

        private static IEnumerable<DataColumn> StoredColumns(DataTable table)
        {
            return table.Columns.Cast<DataColumn>().Where(c => !c.ColumnName.EndsWith(TRANSIENT));
        }

        /// <summary>
        /// Fills the table with its own stored columns of the rows that match where, ordered by orderBy (else by the key).
        /// </summary>
        public void Fill(DataTable table, String where, String orderBy, params Object[] values)
        {
            List<DataColumn> cols = StoredColumns(table).ToList();
            // DateTime columns read date columns as timestamps, which arrive as DateTime.
            String sql = "SELECT " + String.Join(", ", cols.Select(c => c.DataType == typeof(DateTime)
                    ? BxCoreUtility.DBColumnName(c) + "::timestamp AS " + BxCoreUtility.DBColumnName(c) : BxCoreUtility.DBColumnName(c)))
                + " FROM \"" + table.TableName + "\""
                + (BxCoreUtility.IsEmpty(where) ? "" : " WHERE " + where)
                + " ORDER BY " + (BxCoreUtility.IsEmpty(orderBy) ? BxCoreUtility.DBColumnName(cols[0]) : orderBy);
            using (NpgsqlCommand cmd = Command(sql, values))
                new NpgsqlDataAdapter(cmd).Fill(table);
        }

        public Object ExecuteScalar(String sql, params Object[] values)
        {
            using (NpgsqlCommand cmd = Command(sql, values))
                return cmd.ExecuteScalar();
        }

        public int ExecuteNonQuery(String sql, params Object[] values)
        {
            using (NpgsqlCommand cmd = Command(sql, values))
                return cmd.ExecuteNonQuery();
        }

        public DataTable Query(String sql, params Object[] values)
        {
            DataTable table = new DataTable("Table");
            using (NpgsqlCommand cmd = Command(sql, values))
                new NpgsqlDataAdapter(cmd).Fill(table);
            return table;
        }

        public void Save(DataRow row)
        {
            Save(row, null);
        }

        /// <summary>
        /// Inserts an Added row, else updates the row by its first column; UDF columns are written beside the row's own.
        /// </summary>
        public void Save(DataRow row, IDictionary<String, Object> udfs)
        {
            List<String> names = StoredColumns(row.Table).Select(c => c.ColumnName).ToList();
            List<Object> values = names.Select(n => row[n]).ToList();
            if (udfs != null)
            {
                names.AddRange(udfs.Keys);
                values.AddRange(udfs.Values);
            }
            List<String> cols = names.Select(n => "\"" + n + "\"").ToList();
            String sql;
            if (row.RowState == DataRowState.Added)
                sql = "INSERT INTO \"" + row.Table.TableName + "\" (" + String.Join(", ", cols) + ") VALUES ("
                    + String.Join(", ", cols.Select((c, i) => "@p" + i)) + ")";
            else
                sql = "UPDATE \"" + row.Table.TableName + "\" SET "
                    + String.Join(", ", cols.Select((c, i) => c + " = @p" + i).Skip(1)) + " WHERE " + cols[0] + " = @p0";
            ExecuteNonQuery(sql, values.ToArray());
            row.AcceptChanges();
        }

        public void Commit()
        {
            myTransaction.Commit();
            myTransaction = null;
        }

        public void Dispose()
        {
            if (myTransaction != null)
                myTransaction.Rollback();
            myConnection.Dispose();
        }
    }
}
