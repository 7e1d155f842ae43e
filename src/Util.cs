using System.Data;
using System.Data.SqlClient;
using System.Runtime.InteropServices;
using BxLibCore;
using BxDALforADONET;
using BxPPSBLLModules;
using BxPPSDataSets;
using CrystalDecisions.Shared;

namespace BXPPSCOM
{
    /// <summary>
    /// Provides some statc methods for internal use projectwide.
    /// </summary>
    [ComVisible(false)]
    public class Util
    {
        /// <summary>
        /// Copies one given DataTable values to another DataTable with
        /// techniques of this library designed to this procedure.
        /// </summary>
        public static void CopyTableToModelTable(DataTable fromTable, DataTable toTable)
        {
            // Keys are source column names and values are the attribute IDs used as column names
            // in the model table, so each model column must be named by the attribute ID of its
            // source column.
            BxDictionary<string, string> colNameMap =
                new BxDictionary<string, string>();

            // Every source column is mapped, so the model table needs a column for each one or the
            // copy fails on the first row. Two source columns with the same name would be a
            // duplicate key here.
            foreach (DataColumn col in fromTable.Columns)
            {
                colNameMap.Add(col.ColumnName,
                    BxCoreUtility.GetDataColumnAttributeID(col));
            }

            // Rows are appended to toTable and existing rows are kept, so copying twice into the
            // same table duplicates every row.
            CopyColumnsUsingMap(fromTable, toTable, colNameMap);
        }

        private static void CopyColumnsUsingMap(DataTable fromTable, DataTable toTable,
                                                BxDictionary<string, string> colNameMap)
        {
            // An empty source table adds nothing and leaves toTable unchanged.
            foreach (DataRow row in fromTable.Rows)
            {
                // NewRow gives a row with toTable's schema and defaults. It is not part of the
                // table until Rows.Add below.
                DataRow newOne = toTable.NewRow();
                // Columns of toTable that are not in the map keep their default values.
                foreach (string col in colNameMap.Keys)
                {
                    // Each value is read from the source by the map key and written to the target
                    // by the mapped name. Whatever the row holds, DBNull included, is copied.
                    newOne[colNameMap[col]] = row[col];
                }
                // Adding the row enforces toTable's constraints, so a duplicate primary key or a
                // null in a non-null column throws here. Rows added before that point stay in the
                // table.
                toTable.Rows.Add(newOne);
            }
        }

        /// <summary>
        /// Copies one given model DataTable values to another DataTable with
        /// techniques of this library designed to this procedure.
        /// </summary>
        public static void CopyModelTableToTable(DataTable fromTable, DataTable toTable)
        {
            // The mapping is built in the opposite direction. Keys are the attribute IDs of
            // toTable's columns, which are also the model column names, and values are toTable's
            // own column names.
            BxDictionary<string, string> colNameMap =
                new BxDictionary<string, string>();

            // The map is built from the target's columns, so the model table must have a column
            // named by each target column's attribute ID.
            foreach (DataColumn col in toTable.Columns)
            {
                // Two target columns sharing an attribute ID would be a duplicate key here.
                colNameMap.Add(BxCoreUtility.GetDataColumnAttributeID(col),
                    col.ColumnName);
            }

            CopyColumnsUsingMap(fromTable, toTable, colNameMap);
        }

        /// <summary>
        /// Copies one given DataSet values to another DataSet with
        /// techniques of this library designed to this procedure.
        /// </summary>
        public static void CopyDataSetToModelDataSet(DataSet bxDataSet, DataSet modelDSet)
        {
            foreach (DataTable table in bxDataSet.Tables)
            {
                // Tables are matched by name. If modelDSet has no table with that name, modelTable
                // is null and the copy fails.
                DataTable modelTable = modelDSet.Tables[table.TableName];
                CopyTableToModelTable(table, modelTable);
            }
        }

        /// <summary>
        /// Copies one given model DataSet values to another DataSet with
        /// techniques of this library designed to this procedure.
        /// </summary>
        public static void CopyModelDataSetToDataSet(DataSet modelDSet, DataSet bxDataSet)
        {
            foreach (DataTable table in modelDSet.Tables)
            {
                // Each model table must have a table with the same name in bxDataSet. Tables found
                // only in bxDataSet are left untouched.
                DataTable dtable = bxDataSet.Tables[table.TableName];
                CopyModelTableToTable(table, dtable);
            }
        }
    }
}//namespace
