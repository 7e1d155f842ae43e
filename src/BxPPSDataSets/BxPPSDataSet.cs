using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace BxPPSDataSets
{
    /// <summary>
    /// The typed DataSet of the company database's tables. Me is a shared instance whose tables serve as column metadata.
    /// Columns ending in "Trans" are transient: they are not stored in the database.
    /// </summary>
    public class BxPPSDataSet : DataSet
    {
        /// <summary>
        /// Stored as plain ints in the PostingCode columns, so these numbers must not change. 0 is
        /// no member, yet a DBNull PostingCode reads as 0.
        /// </summary>
        public enum VVPDCPostingCodeEnum { Setup = 1, StartJob = 2, Break = 3, FinishJob = 4, Teardown = 5 }

        /// <summary>
        /// Read from the int ResourceType column by a plain cast, so any stored number converts,
        /// including one with no member here.
        /// </summary>
        public enum VVOperationResourceTypeEnum { ManufacturingFeature = 1 }

        /// <summary>
        /// Built once, on first use of the class. Any rows added to its tables are shared by every
        /// caller.
        /// </summary>
        public static readonly BxPPSDataSet Me = new BxPPSDataSet();

        public BxPPSDataSet()
        {
            DataSetName = "BxPPSDataSet";
            // Each table's name comes from its constructor and must match the string its accessor
            // below looks up. A mismatch makes the accessor return null rather than throw, because
            // Tables[name] gives null for an unknown name and casting null succeeds.
            Tables.AddRange(new DataTable[] {
                new WorkCenterDataTable(), new ResourceAllocationDataTable(), new ProductionOrdersDataTable(),
                new ProductionOrders_LinesDataTable(), new ProductionOrderOperationDataTable(),
                new ProductionOrderOperationResourceRequirementsDataTable(), new ProductionOrderOperationParametersDataTable(),
                new ManufacturingOperationDataTable(), new ManufacturingOperationParametersDataTable(),
                new OperationParameterTypesDataTable(), new EmployeesDataTable(), new ItemsDataTable(), new BatchNumbersDataTable(),
                new SerialNumbersDataTable(), new PDCBookingDataTable(), new PDCSerialBatchDataTable(),
                new PDCMaterialQuantitiesDataTable(), new PDCProductQuantitiesDataTable(), new PDCOperationParametersDataTable(),
                new QualityAssuranceJournalHeadDataTable(), new QualityAssuranceJournalDataTable(), new ReportUserDataDataTable() });
            // This must follow AddRange, since the accessors look the tables up by name. The
            // relation name is the one Parameters passes to GetChildRows. With createConstraints
            // false, Code gets no unique constraint and OperationCode gets no foreign key. So
            // parameter rows without a matching operation, and duplicate operation codes, are
            // accepted, and every operation sharing a code gets the same children.
            Relations.Add(ManufacturingOperationRow.PARAMETERS, ManufacturingOperation.Columns["Code"],
                ManufacturingOperationParameters.Columns["OperationCode"], false);
        }

        public WorkCenterDataTable WorkCenter { get { return (WorkCenterDataTable)Tables["WorkCenter"]; } }
        public ResourceAllocationDataTable ResourceAllocation { get { return (ResourceAllocationDataTable)Tables["ResourceAllocation"]; } }
        public ProductionOrdersDataTable ProductionOrders { get { return (ProductionOrdersDataTable)Tables["ProductionOrders"]; } }
        public ProductionOrders_LinesDataTable ProductionOrders_Lines { get { return (ProductionOrders_LinesDataTable)Tables["ProductionOrders_Lines"]; } }
        public ProductionOrderOperationDataTable ProductionOrderOperation { get { return (ProductionOrderOperationDataTable)Tables["ProductionOrderOperation"]; } }
        public ProductionOrderOperationResourceRequirementsDataTable ProductionOrderOperationResourceRequirements { get { return (ProductionOrderOperationResourceRequirementsDataTable)Tables["ProductionOrderOperationResourceRequirements"]; } }
        public ProductionOrderOperationParametersDataTable ProductionOrderOperationParameters { get { return (ProductionOrderOperationParametersDataTable)Tables["ProductionOrderOperationParameters"]; } }
        public ManufacturingOperationDataTable ManufacturingOperation { get { return (ManufacturingOperationDataTable)Tables["ManufacturingOperation"]; } }
        public ManufacturingOperationParametersDataTable ManufacturingOperationParameters { get { return (ManufacturingOperationParametersDataTable)Tables["ManufacturingOperationParameters"]; } }
        public OperationParameterTypesDataTable OperationParameterTypes { get { return (OperationParameterTypesDataTable)Tables["OperationParameterTypes"]; } }
        public EmployeesDataTable Employees { get { return (EmployeesDataTable)Tables["Employees"]; } }
        public ItemsDataTable Items { get { return (ItemsDataTable)Tables["Items"]; } }
        public BatchNumbersDataTable BatchNumbers { get { return (BatchNumbersDataTable)Tables["BatchNumbers"]; } }
        public SerialNumbersDataTable SerialNumbers { get { return (SerialNumbersDataTable)Tables["SerialNumbers"]; } }
        public PDCBookingDataTable PDCBooking { get { return (PDCBookingDataTable)Tables["PDCBooking"]; } }
        public PDCSerialBatchDataTable PDCSerialBatch { get { return (PDCSerialBatchDataTable)Tables["PDCSerialBatch"]; } }
        public PDCMaterialQuantitiesDataTable PDCMaterialQuantities { get { return (PDCMaterialQuantitiesDataTable)Tables["PDCMaterialQuantities"]; } }
        public PDCProductQuantitiesDataTable PDCProductQuantities { get { return (PDCProductQuantitiesDataTable)Tables["PDCProductQuantities"]; } }
        public PDCOperationParametersDataTable PDCOperationParameters { get { return (PDCOperationParametersDataTable)Tables["PDCOperationParameters"]; } }
        public QualityAssuranceJournalHeadDataTable QualityAssuranceJournalHead { get { return (QualityAssuranceJournalHeadDataTable)Tables["QualityAssuranceJournalHead"]; } }
        public QualityAssuranceJournalDataTable QualityAssuranceJournal { get { return (QualityAssuranceJournalDataTable)Tables["QualityAssuranceJournal"]; } }
        public ReportUserDataDataTable ReportUserData { get { return (ReportUserDataDataTable)Tables["ReportUserData"]; } }

        /// <summary>
        /// These return new, empty tables that belong to no DataSet, so they share no rows with Me
        /// or with this instance.
        /// </summary>
        public ResourceAllocationDataTable NewResourceAllocationDataTable() { return new ResourceAllocationDataTable(); }
        public ProductionOrdersDataTable NewProductionOrdersDataTable() { return new ProductionOrdersDataTable(); }
        public ProductionOrders_LinesDataTable NewProductionOrders_LinesDataTable() { return new ProductionOrders_LinesDataTable(); }
        public ProductionOrderOperationDataTable NewProductionOrderOperationDataTable() { return new ProductionOrderOperationDataTable(); }
        public ProductionOrderOperationResourceRequirementsDataTable NewProductionOrderOperationResourceRequirementsDataTable() { return new ProductionOrderOperationResourceRequirementsDataTable(); }
        public ProductionOrderOperationParametersDataTable NewProductionOrderOperationParametersDataTable() { return new ProductionOrderOperationParametersDataTable(); }
        public ManufacturingOperationParametersDataTable NewManufacturingOperationParametersDataTable() { return new ManufacturingOperationParametersDataTable(); }
        public PDCBookingDataTable NewPDCBookingDataTable() { return new PDCBookingDataTable(); }
        public ReportUserDataDataTable NewReportUserDataDataTable() { return new ReportUserDataDataTable(); }

        public class WorkCenterDataTable : BxTypedTable<WorkCenterRow>
        {
            /// <summary>
            /// The column spec is split on single spaces. A name without a :type suffix becomes a
            /// String column.
            /// </summary>
            public WorkCenterDataTable() : base("WorkCenter", "Code Name IsActive FeatureCode") { }
            public DataColumn CodeColumn { get { return Columns["Code"]; } }
            public DataColumn IsActiveColumn { get { return Columns["IsActive"]; } }
        }

        public class WorkCenterRow : BxTypedRow
        {
            public WorkCenterRow(DataRowBuilder builder) : base(builder) { }
        }

        public class ResourceAllocationDataTable : BxTypedTable<ResourceAllocationRow>
        {
            public ResourceAllocationDataTable()
                : base("ResourceAllocation", "Code ProductionOrderOperationID WorkCenterCode DateFrom:date TimeFrom:int DateTo:date TimeTo:int") { }
            public DataColumn ProductionOrderOperationIDColumn { get { return Columns["ProductionOrderOperationID"]; } }
            public DataColumn WorkCenterCodeColumn { get { return Columns["WorkCenterCode"]; } }
            public DataColumn DateFromColumn { get { return Columns["DateFrom"]; } }
            public DataColumn TimeFromColumn { get { return Columns["TimeFrom"]; } }
            /// <summary>
            /// The row is detached until it is passed to Rows.Add. Until then every column holds
            /// DBNull, which Get reads as null, 0 or false.
            /// </summary>
            public ResourceAllocationRow NewResourceAllocationRow() { return (ResourceAllocationRow)NewRow(); }
        }

        public class ResourceAllocationRow : BxTypedRow
        {
            public ResourceAllocationRow(DataRowBuilder builder) : base(builder) { }
            public String Code { get { return Get<String>("Code"); } }
            public String WorkCenterCode { get { return Get<String>("WorkCenterCode"); } }
        }

        public class ProductionOrdersDataTable : BxTypedTable<ProductionOrdersRow>
        {
            public ProductionOrdersDataTable() : base("ProductionOrders", "DocEntry:int ItemCode PlannedQuantity:dec") { }
        }

        public class ProductionOrdersRow : BxTypedRow
        {
            public ProductionOrdersRow(DataRowBuilder builder) : base(builder) { }
        }

        public class ProductionOrders_LinesDataTable : BxTypedTable<ProductionOrders_LinesRow>
        {
            public ProductionOrders_LinesDataTable()
                : base("ProductionOrders_Lines", "DocEntry:int LineNum:int BxID LineType ItemCode ProductionOrderOperationID PlannedQuantity:dec") { }
        }

        public class ProductionOrders_LinesRow : BxTypedRow
        {
            public ProductionOrders_LinesRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// A DBNull DocEntry reads as 0, the same as a stored 0.
            /// </summary>
            public Int32 DocEntry { get { return Get<Int32>("DocEntry"); } }
            public String BxID { get { return Get<String>("BxID"); } }
        }

        public class ProductionOrderOperationDataTable : BxTypedTable<ProductionOrderOperationRow>
        {
            public ProductionOrderOperationDataTable()
                : base("ProductionOrderOperation", "Code DocEntry:int OperationCode SetupTime:dec TeardownTime:dec OperationNameTrans") { }
            public ProductionOrderOperationRow NewProductionOrderOperationRow() { return (ProductionOrderOperationRow)NewRow(); }
            public void AddProductionOrderOperationRow(ProductionOrderOperationRow row) { Rows.Add(row); }
        }

        public class ProductionOrderOperationRow : BxTypedRow
        {
            public ProductionOrderOperationRow(DataRowBuilder builder) : base(builder) { }
        }

        public class ProductionOrderOperationResourceRequirementsDataTable : BxTypedTable<ProductionOrderOperationResourceRequirementsRow>
        {
            public ProductionOrderOperationResourceRequirementsDataTable()
                : base("ProductionOrderOperationResourceRequirements", "ProductionOrderOperationID LineNum:int ResourceType:int Feature") { }
        }

        public class ProductionOrderOperationResourceRequirementsRow : BxTypedRow
        {
            public ProductionOrderOperationResourceRequirementsRow(DataRowBuilder builder) : base(builder) { }
        }

        public class ProductionOrderOperationParametersDataTable : BxTypedTable<ProductionOrderOperationParametersRow>
        {
            public ProductionOrderOperationParametersDataTable()
                : base("ProductionOrderOperationParameters",
                    "ProductionOrderOperationID LineNum:int ParameterTypeCode PostingCode:int QualityAssurance:bool ValueListTrans") { }
        }

        public class ProductionOrderOperationParametersRow : BxTypedRow
        {
            public ProductionOrderOperationParametersRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// This is the raw number, not VVPDCPostingCodeEnum. A DBNull reads as 0.
            /// </summary>
            public Int32 PostingCode { get { return Get<Int32>("PostingCode"); } }
            /// <summary>
            /// A DBNull reads as false, the same as a stored false.
            /// </summary>
            public Boolean QualityAssurance { get { return Get<Boolean>("QualityAssurance"); } }
        }

        public class ManufacturingOperationDataTable : BxTypedTable<ManufacturingOperationRow>
        {
            public ManufacturingOperationDataTable() : base("ManufacturingOperation", "Code Name IsActive") { }
        }

        public class ManufacturingOperationRow : BxTypedRow
        {
            /// <summary>
            /// The BxPPSDataSet constructor registers its relation under this same constant, so the
            /// two names cannot drift apart.
            /// </summary>
            internal const String PARAMETERS = "ManufacturingOperation_Parameters";
            public ManufacturingOperationRow(DataRowBuilder builder) : base(builder) { }
            public IEnumerable<ManufacturingOperationParametersRow> Parameters
            {
                // GetChildRows throws ArgumentException when the row's table has no child relation
                // by this name, as for a ManufacturingOperationDataTable outside a BxPPSDataSet.
                // The rows are fetched when the property is read, so later changes to the child
                // table do not show in the result.
                get { return GetChildRows(PARAMETERS).Cast<ManufacturingOperationParametersRow>(); }
            }
        }

        public class ManufacturingOperationParametersDataTable : BxTypedTable<ManufacturingOperationParametersRow>
        {
            public ManufacturingOperationParametersDataTable()
                : base("ManufacturingOperationParameters", "OperationCode LineNum:int ParameterTypeCode QualityAssurance:bool ValueListTrans") { }
        }

        public class ManufacturingOperationParametersRow : BxTypedRow
        {
            public ManufacturingOperationParametersRow(DataRowBuilder builder) : base(builder) { }
            public Boolean QualityAssurance { get { return Get<Boolean>("QualityAssurance"); } }
        }

        public class OperationParameterTypesDataTable : BxTypedTable<OperationParameterTypesRow>
        {
            public OperationParameterTypesDataTable() : base("OperationParameterTypes", "Code Name ValueList") { }
        }

        public class OperationParameterTypesRow : BxTypedRow
        {
            public OperationParameterTypesRow(DataRowBuilder builder) : base(builder) { }
            public String Code { get { return Get<String>("Code"); } }
            public String ValueList { get { return Get<String>("ValueList"); } }
        }

        public class EmployeesDataTable : BxTypedTable<EmployeesRow>
        {
            public EmployeesDataTable() : base("Employees", "EmployeeID:int FirstName LastName") { }
        }

        public class EmployeesRow : BxTypedRow
        {
            public EmployeesRow(DataRowBuilder builder) : base(builder) { }
        }

        public class ItemsDataTable : BxTypedTable<ItemsRow>
        {
            public ItemsDataTable() : base("Items", "ItemCode ItemName") { }
        }

        public class ItemsRow : BxTypedRow
        {
            public ItemsRow(DataRowBuilder builder) : base(builder) { }
        }

        public class BatchNumbersDataTable : BxTypedTable<BatchNumbersRow>
        {
            public BatchNumbersDataTable() : base("BatchNumbers", "ItemCode BatchNumber") { }
        }

        public class BatchNumbersRow : BxTypedRow
        {
            public BatchNumbersRow(DataRowBuilder builder) : base(builder) { }
        }

        public class SerialNumbersDataTable : BxTypedTable<SerialNumbersRow>
        {
            public SerialNumbersDataTable() : base("SerialNumbers", "ItemCode SerialNumber") { }
        }

        public class SerialNumbersRow : BxTypedRow
        {
            public SerialNumbersRow(DataRowBuilder builder) : base(builder) { }
        }

        public class PDCBookingDataTable : BxTypedTable<PDCBookingRow>
        {
            /// <summary>
            /// The trailing space inside the first literal keeps ProductionOrderOperationID and
            /// ResourceAllocationCode apart; without it they would form one column.
            /// </summary>
            public PDCBookingDataTable()
                : base("PDCBooking", "Code PostingCode:int EmployeeID:int WorkCenterCode ProductionOrderOperationID "
                    + "ResourceAllocationCode DocEntry:int PostingDate:date Processed") { }
            /// <summary>
            /// The row is detached until AddPDCBookingRow, and its columns start as DBNull.
            /// </summary>
            public PDCBookingRow NewPDCBookingRow() { return (PDCBookingRow)NewRow(); }
            public void AddPDCBookingRow(PDCBookingRow row) { Rows.Add(row); }
        }

        public class PDCBookingRow : BxTypedRow
        {
            public PDCBookingRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Setting null stores DBNull. The getters read DBNull back as null, 0 or
            /// DateTime.MinValue.
            /// </summary>
            public String Code { get { return Get<String>("Code"); } set { Set("Code", value); } }
            /// <summary>
            /// Value-type setters never store DBNull: assigning 0 stores 0.
            /// </summary>
            public Int32 PostingCode { get { return Get<Int32>("PostingCode"); } set { Set("PostingCode", value); } }
            public Int32 EmployeeID { get { return Get<Int32>("EmployeeID"); } set { Set("EmployeeID", value); } }
            public String WorkCenterCode { get { return Get<String>("WorkCenterCode"); } set { Set("WorkCenterCode", value); } }
            public String ProductionOrderOperationID { get { return Get<String>("ProductionOrderOperationID"); } set { Set("ProductionOrderOperationID", value); } }
            public String ResourceAllocationCode { get { return Get<String>("ResourceAllocationCode"); } set { Set("ResourceAllocationCode", value); } }
            public Int32 DocEntry { get { return Get<Int32>("DocEntry"); } set { Set("DocEntry", value); } }
            public DateTime PostingDate { get { return Get<DateTime>("PostingDate"); } set { Set("PostingDate", value); } }
            /// <summary>
            /// Processed is a String column, not a bool.
            /// </summary>
            public String Processed { get { return Get<String>("Processed"); } set { Set("Processed", value); } }
        }

        public class PDCSerialBatchDataTable : BxTypedTable<PDCSerialBatchRow>
        {
            public PDCSerialBatchDataTable()
                : base("PDCSerialBatch", "BookingCode ItemCode BatchNumber SerialNumber Quantity:dec IsProduct:bool") { }
        }

        public class PDCSerialBatchRow : BxTypedRow
        {
            public PDCSerialBatchRow(DataRowBuilder builder) : base(builder) { }
        }

        public class PDCMaterialQuantitiesDataTable : BxTypedTable<PDCMaterialQuantitiesRow>
        {
            public PDCMaterialQuantitiesDataTable() : base("PDCMaterialQuantities", "BookingCode LineNum:int ItemCode Quantity:dec") { }
        }

        public class PDCMaterialQuantitiesRow : BxTypedRow
        {
            public PDCMaterialQuantitiesRow(DataRowBuilder builder) : base(builder) { }
        }

        public class PDCProductQuantitiesDataTable : BxTypedTable<PDCProductQuantitiesRow>
        {
            public PDCProductQuantitiesDataTable() : base("PDCProductQuantities", "BookingCode LineNum:int ItemCode Quantity:dec") { }
        }

        public class PDCProductQuantitiesRow : BxTypedRow
        {
            public PDCProductQuantitiesRow(DataRowBuilder builder) : base(builder) { }
        }

        public class PDCOperationParametersDataTable : BxTypedTable<PDCOperationParametersRow>
        {
            public PDCOperationParametersDataTable() : base("PDCOperationParameters", "BookingCode ParameterTypeCode Value") { }
        }

        public class PDCOperationParametersRow : BxTypedRow
        {
            public PDCOperationParametersRow(DataRowBuilder builder) : base(builder) { }
        }

        public class QualityAssuranceJournalHeadDataTable : BxTypedTable<QualityAssuranceJournalHeadRow>
        {
            public QualityAssuranceJournalHeadDataTable()
                : base("QualityAssuranceJournalHead", "Code ProductionOrderOperationID EmployeeID:int Date:date") { }
        }

        public class QualityAssuranceJournalHeadRow : BxTypedRow
        {
            public QualityAssuranceJournalHeadRow(DataRowBuilder builder) : base(builder) { }
            public String Code { get { return Get<String>("Code"); } set { Set("Code", value); } }
        }

        public class QualityAssuranceJournalDataTable : BxTypedTable<QualityAssuranceJournalRow>
        {
            public QualityAssuranceJournalDataTable()
                : base("QualityAssuranceJournal", "Code HeadCode ProductionOrderOperationID ParameterTypeCode Value") { }
        }

        public class QualityAssuranceJournalRow : BxTypedRow
        {
            public QualityAssuranceJournalRow(DataRowBuilder builder) : base(builder) { }
            public String Code { get { return Get<String>("Code"); } set { Set("Code", value); } }
            public String HeadCode { get { return Get<String>("HeadCode"); } set { Set("HeadCode", value); } }
        }

        public class ReportUserDataDataTable : BxTypedTable<ReportUserDataRow>
        {
            public ReportUserDataDataTable() : base("ReportUserData", "Code Name") { }
            public ReportUserDataRow NewReportUserDataRow() { return (ReportUserDataRow)NewRow(); }
            public void AddReportUserDataRow(ReportUserDataRow row) { Rows.Add(row); }
        }

        public class ReportUserDataRow : BxTypedRow
        {
            public ReportUserDataRow(DataRowBuilder builder) : base(builder) { }
            public String Code { get { return Get<String>("Code"); } set { Set("Code", value); } }
            public String Name { get { return Get<String>("Name"); } set { Set("Name", value); } }
        }
    }
}
