// Stand-in for the licence module's DataSet (TxDataSets): the three typed tables, with the columns that this
// project's licence wrappers read.
using System;
using System.Data;

namespace TxDataSets
{
    public class TxDataSet : DataSet
    {
        public class TxTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
        {
            protected TxTable(String tableName, String stringColumns, String intColumns)
            {
                TableName = tableName;
                foreach (String col in stringColumns.Split(' '))
                    Columns.Add(col, typeof(String));
                foreach (String col in intColumns.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    Columns.Add(col, typeof(Int32));
            }

            public int Count { get { return Rows.Count; } }

            protected override Type GetRowType() { return typeof(TRow); }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return (TRow)Activator.CreateInstance(typeof(TRow), builder);
            }
        }

        public class TxRow : DataRow
        {
            public TxRow(DataRowBuilder builder) : base(builder) { }
            protected String Text(String col) { return this[col] as String; }
            protected Int32 Number(String col) { return this[col] is Int32 ? (Int32)this[col] : 0; }
        }

        public class LicenseSetsDataTable : TxTable<LicenseSetsRow>
        {
            public LicenseSetsDataTable() : base("LicenseSets", "Code Name Description", "NumberOfUsers AllocatedUsersCountTrans "
                + "NumberOfEmployees AllocatedEmployeesCountTrans NumberOfTerminals AllocatedTerminalsCountTrans") { }
        }

        public class LicenseSetsRow : TxRow
        {
            public LicenseSetsRow(DataRowBuilder builder) : base(builder) { }
            public String Code { get { return Text("Code"); } }
            public String Name { get { return Text("Name"); } }
            public String Description { get { return Text("Description"); } }
            public Int32 NumberOfUsers { get { return Number("NumberOfUsers"); } }
            public Int32 AllocatedUsersCountTrans { get { return Number("AllocatedUsersCountTrans"); } }
            public Int32 NumberOfEmployees { get { return Number("NumberOfEmployees"); } }
            public Int32 AllocatedEmployeesCountTrans { get { return Number("AllocatedEmployeesCountTrans"); } }
            public Int32 NumberOfTerminals { get { return Number("NumberOfTerminals"); } }
            public Int32 AllocatedTerminalsCountTrans { get { return Number("AllocatedTerminalsCountTrans"); } }
        }

        public class UserLicenseDataTable : TxTable<UserLicenseRow>
        {
            public UserLicenseDataTable() : base("UserLicense", "Code Name TerminalCode UserName LicenseSetName", "EmployeeID") { }
        }

        public class UserLicenseRow : TxRow
        {
            public UserLicenseRow(DataRowBuilder builder) : base(builder) { }
            public String Code { get { return Text("Code"); } }
            public String Name { get { return Text("Name"); } }
            public Int32 EmployeeID { get { return Number("EmployeeID"); } }
            public String TerminalCode { get { return Text("TerminalCode"); } }
            public String UserName { get { return Text("UserName"); } }
            public String LicenseSetName { get { return Text("LicenseSetName"); } }
        }

        public class LicenseTerminalsDataTable : TxTable<LicenseTerminalsRow>
        {
            public LicenseTerminalsDataTable() : base("LicenseTerminals", "Code Name IPAddress Comment", "") { }
        }

        public class LicenseTerminalsRow : TxRow
        {
            public LicenseTerminalsRow(DataRowBuilder builder) : base(builder) { }
            public String Code { get { return Text("Code"); } }
            public String Name { get { return Text("Name"); } }
            public String IPAddress { get { return Text("IPAddress"); } }
            public String Comment { get { return Text("Comment"); } }
        }

        public TxDataSet()
        {
            Tables.Add(new LicenseSetsDataTable());
            Tables.Add(new UserLicenseDataTable());
            Tables.Add(new LicenseTerminalsDataTable());
        }
    }
}
