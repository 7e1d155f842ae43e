using System;
using System.Collections.Generic;
using System.Data;
using BxLibCore;

namespace BxPPSDataSets
{
    /// <summary>
    /// Base of the typed tables: columns from a spec such as "Code DocEntry:int", typed rows, Count and indexer.
    /// </summary>
    public class BxTypedTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        private static readonly BxDictionary<String, Type> theTypes = new BxDictionary<String, Type>
        {
            { "int", typeof(Int32) }, { "dec", typeof(Decimal) }, { "date", typeof(DateTime) }, { "bool", typeof(Boolean) }
        };

        public BxTypedTable(String tableName, String columns)
        {
            TableName = tableName;
            foreach (String spec in columns.Split(' '))
            {
                String[] parts = spec.Split(':');
                // A doubled or trailing space gives an empty spec, which adds an extra String
                // column with a generated name.
                Columns.Add(parts[0], parts.Length == 1 ? typeof(String) : theTypes[parts[1]]);
            }
        }

        public int Count
        {
            get { return Rows.Count; }
        }

        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            // Every TRow needs a public constructor taking a DataRowBuilder; otherwise NewRow
            // throws MissingMethodException.
            return (TRow)Activator.CreateInstance(typeof(TRow), builder);
        }
    }

    /// <summary>
    /// Base of the typed rows: DBNull reads as null, 0 or false.
    /// </summary>
    public class BxTypedRow : DataRow
    {
        public BxTypedRow(DataRowBuilder builder)
            : base(builder)
        {
        }

        protected T Get<T>(String column)
        {
            Object value = this[column];
            // The unboxing cast needs T to match the column type exactly, so Get<Int32> on a
            // Decimal column throws InvalidCastException.
            return value is DBNull ? default(T) : (T)value;
        }

        protected void Set(String column, Object value)
        {
            this[column] = value ?? DBNull.Value;
        }
    }
}
