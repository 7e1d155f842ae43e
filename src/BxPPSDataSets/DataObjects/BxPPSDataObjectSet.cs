using System;
using System.Collections.Generic;
using System.Data;
using BxLibCore;

namespace BxPPSDataSets.DataObjects
{
    /// <summary>
    /// A data object: keeps the values of one row by column name.
    /// </summary>
    public class BxDataObjectRow
    {
        private BxDictionary<String, Object> myValues = new BxDictionary<String, Object>();

        public Object this[String column]
        {
            get
            {
                Object value;
                // A column that was never loaded and a DBNull value both read as null.
                return myValues.TryGetValue(column, out value) && !(value is DBNull) ? value : null;
            }
            set { myValues[column] = value; }
        }

        public void LoadFromDataRowWithAllProperties(DataRow row)
        {
            // This copies raw values, DBNull included, and never clears. Loading a second row
            // overwrites its columns but keeps the values of columns only the first row had.
            foreach (DataColumn col in row.Table.Columns)
                myValues[col.ColumnName] = row[col];
        }

        public void SaveToDataRowWithAllProperties(DataRow row)
        {
            SaveToDataRow(row, true);
        }

        internal void SaveToDataRow(DataRow row, bool withTransient)
        {
            foreach (KeyValuePair<String, Object> value in myValues)
            {
                // Keys the target table lacks are skipped, and the match on Trans is
                // case-sensitive. Null is written back as DBNull.
                if ((withTransient || !value.Key.EndsWith("Trans")) && row.Table.Columns.Contains(value.Key))
                    row[value.Key] = value.Value ?? DBNull.Value;
            }
        }
    }

    /// <summary>
    /// A list of data objects.
    /// </summary>
    public class BxDataObjectList<TRow> : List<TRow> where TRow : BxDataObjectRow, new()
    {
        public void LoadFromDataTableWithAllProperties(DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                TRow objectRow = new TRow();
                objectRow.LoadFromDataRowWithAllProperties(row);
                Add(objectRow);
            }
        }

        /// <summary>
        /// Adds a row to the table for each object, without the transient values.
        /// </summary>
        public void SaveToDataTable(DataTable table)
        {
            SaveToDataTable(table, false);
        }

        public void SaveToDataTableWithAllProperties(DataTable table)
        {
            SaveToDataTable(table, true);
        }

        private void SaveToDataTable(DataTable table, bool withTransient)
        {
            foreach (TRow objectRow in this)
            {
                // Columns with no stored value keep the table's defaults.
                DataRow row = table.NewRow();
                objectRow.SaveToDataRow(row, withTransient);
                // If Add throws, the rows already added for earlier objects stay in the table.
                table.Rows.Add(row);
            }
        }
    }

    /// <summary>
    /// The data objects of the production order tables.
    /// </summary>
    public class BxPPSDataObjectSet
    {
        public class ProductionOrdersObjectRow : BxDataObjectRow
        {
        }

        public class ProductionOrdersObjectList : BxDataObjectList<ProductionOrdersObjectRow>
        {
        }

        public class ProductionOrders_LinesObjectRow : BxDataObjectRow
        {
            /// <summary>
            /// Convert.ToInt32 turns null into 0, so a missing DocEntry reads as 0, and the
            /// decimals below do the same. The String casts throw if the value is not a string.
            /// </summary>
            public Int32 DocEntry { get { return Convert.ToInt32(this["DocEntry"]); } }
            public String BxID { get { return (String)this["BxID"]; } }
            public String LineType { get { return (String)this["LineType"]; } }
            public String ProductionOrderOperationID { get { return (String)this["ProductionOrderOperationID"]; } }
        }

        public class ProductionOrders_LinesObjectList : BxDataObjectList<ProductionOrders_LinesObjectRow>
        {
        }

        public class ProductionOrderOperationObjectRow : BxDataObjectRow
        {
            public String OperationCode { get { return (String)this["OperationCode"]; } }
            public Decimal SetupTime { get { return Convert.ToDecimal(this["SetupTime"]); } }
            public Decimal TeardownTime { get { return Convert.ToDecimal(this["TeardownTime"]); } }
        }

        public class ProductionOrderOperationObjectList : BxDataObjectList<ProductionOrderOperationObjectRow>
        {
        }

        public class ProductionOrderOperationResourceRequirementsObjectRow : BxDataObjectRow
        {
            public BxPPSDataSet.VVOperationResourceTypeEnum ResourceType
            {
                // A missing ResourceType gives 0, which is no member of the enum, and the cast
                // does not check.
                get { return (BxPPSDataSet.VVOperationResourceTypeEnum)Convert.ToInt32(this["ResourceType"]); }
            }
            public String Feature { get { return (String)this["Feature"]; } }
        }

        public class ProductionOrderOperationResourceRequirementsObjectList
            : BxDataObjectList<ProductionOrderOperationResourceRequirementsObjectRow>
        {
        }
    }
}
