using System;
using System.Data;

namespace BxLibCore
{
    /// <summary>
    /// Static helpers used projectwide.
    /// </summary>
    public static class BxCoreUtility
    {
        public static bool IsEmpty(String value)
        {
            return String.IsNullOrEmpty(value);
        }

        public static void LogError(String text)
        {
            Console.Error.WriteLine(text);
        }

        /// <summary>
        /// The attribute ID of a column: its name, which is the column name in the model.
        /// </summary>
        public static String GetDataColumnAttributeID(DataColumn col)
        {
            return col.ColumnName;
        }

        public static String DBColumnName(DataColumn col)
        {
            return "\"" + col.ColumnName + "\"";
        }

        public static String QDBColumnName(DataColumn col)
        {
            return "\"" + col.Table.TableName + "\"." + DBColumnName(col);
        }

        /// <summary>
        /// Returns "Table"."Col" = 'value' with quotes doubled; callers pass the clause on as text.
        /// </summary>
        public static String ClauseEQ(DataColumn col, Object value)
        {
            return QDBColumnName(col) + " = '" + Convert.ToString(value).Replace("'", "''") + "'";
        }

        public static decimal DoubleToDecimal(double value)
        {
            return Convert.ToDecimal(value);
        }

        /// <summary>
        /// Accepts the row, then marks it Modified (modified true) or Added.
        /// </summary>
        public static void SetRowStateAddedOrModified(DataRow row, bool modified)
        {
            row.AcceptChanges();
            if (modified)
                row.SetModified();
            else
                row.SetAdded();
        }
    }
}
