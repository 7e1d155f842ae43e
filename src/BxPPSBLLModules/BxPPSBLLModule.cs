using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using BxLibCore;
using BxDALInterfaces;
using BxDALforADONET;
using BxPPS_DAL;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using PostingCode = BxPPSDataSets.BxPPSDataSet.VVPDCPostingCodeEnum;

namespace BxPPSBLLModules
{
    /// <summary>
    /// The business logic of production data collection. Every method uses the connection params given as its
    /// first argument. A ...GetBy... method returns a row of a new table that holds just that row, or null.
    /// </summary>
    public class BxPPSBLLModule
    {
        /// <summary>
        /// The flag value for the IsActive and Processed columns. A new booking starts with "N".
        /// </summary>
        private const String YES = "Y";
        /// <summary>
        /// Binds the first value passed, so the code must come first in the value list.
        /// </summary>
        private const String BY_CODE = "\"Code\" = @p0";
        private const String NEWEST_FIRST = "\"Code\" DESC";

        protected BxDBConnectionParams myConnectionParams;

        public BxPPSBLLModule(BxDBConnectionParams connectionParams)
        {
            myConnectionParams = connectionParams;
        }

        private static T Query<T>(BxDBConnectionParams p, String where, String orderBy, params Object[] values)
            where T : DataTable, new()
        {
            T table = new T();
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
                tx.Fill(table, where, orderBy, values);
            return table;
        }

        /// <summary>
        /// An empty table gives null. When more rows match, all but the first are ignored.
        /// </summary>
        private static TRow First<TRow>(BxTypedTable<TRow> table) where TRow : DataRow
        {
            return table.Count > 0 ? table[0] : null;
        }

        private static TList ToObjectList<TList, TRow>(DataTable table)
            where TList : BxDataObjectList<TRow>, new() where TRow : BxDataObjectRow, new()
        {
            TList list = new TList();
            list.LoadFromDataTableWithAllProperties(table);
            return list;
        }

        //--------------------------------------------------
        // Work centers and allocations
        //--------------------------------------------------

        public BxPPSDataSet.WorkCenterDataTable WorkCentersQuery(BxDBConnectionParams p, String where, String orderBy)
        {
            return Query<BxPPSDataSet.WorkCenterDataTable>(p, where, orderBy);
        }

        public BxPPSDataSet.WorkCenterDataTable WorkCentersQueryByWorkCenterCodes(BxDBConnectionParams p, List<String> codes)
        {
            // ANY over an empty list matches nothing, so no codes gives an empty table.
            return Query<BxPPSDataSet.WorkCenterDataTable>(p, "\"Code\" = ANY(@p0)", null, codes);
        }

        public BxPPSDataSet.WorkCenterDataTable WorkCentersQueryForFeature(BxDBConnectionParams p, String featureCode, bool onlyActive)
        {
            // YES is always bound as @p1. Without onlyActive it goes unused, and inactive work
            // centers are returned too.
            return Query<BxPPSDataSet.WorkCenterDataTable>(p,
                "\"FeatureCode\" = @p0" + (onlyActive ? " AND \"IsActive\" = @p1" : ""), null, featureCode, YES);
        }

        public BxPPSDataSet.WorkCenterRow WorkCenterGetByCode(BxDBConnectionParams p, String code)
        {
            return First(Query<BxPPSDataSet.WorkCenterDataTable>(p, BY_CODE, null, code));
        }

        public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQuery(BxDBConnectionParams p, String where, String orderBy)
        {
            return Query<BxPPSDataSet.ResourceAllocationDataTable>(p, where, orderBy);
        }

        public BxPPSDataSet.ResourceAllocationRow ResourceAllocationGetByCode(BxDBConnectionParams p, String code)
        {
            return First(Query<BxPPSDataSet.ResourceAllocationDataTable>(p, BY_CODE, null, code));
        }

        public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryByOperationID(BxDBConnectionParams p, String operationID)
        {
            return Query<BxPPSDataSet.ResourceAllocationDataTable>(p, "\"ProductionOrderOperationID\" = @p0", null, operationID);
        }

        /// <summary>
        /// Allocations of the work centers that overlap the days from dateFrom to dateTo.
        /// </summary>
        public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryByDateAndResourceIdentifiers(BxDBConnectionParams p,
            List<String> workCenterCodes, DateTime dateFrom, DateTime dateTo)
        {
            // Two day ranges overlap when each starts no later than the other ends. Values bind as
            // @p1 = dateFrom and @p2 = dateTo, with times dropped. An allocation from the 3rd to
            // the 5th overlaps a range from the 5th to the 9th, because 3 <= 9 and 5 >= 5.
            return Query<BxPPSDataSet.ResourceAllocationDataTable>(p,
                "\"WorkCenterCode\" = ANY(@p0) AND \"DateFrom\" <= @p2 AND \"DateTo\" >= @p1", null,
                workCenterCodes, dateFrom.Date, dateTo.Date);
        }

        /// <summary>
        /// Allocations of the work center from beginDate on that no booking names; of that operation code when given.
        /// </summary>
        public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryNotStartedForWorkCenter(BxDBConnectionParams p,
            DateTime beginDate, String workCenter, String operationCode)
        {
            // Any booking excludes the allocation, whatever its posting code and whether it is
            // processed. Because beginDate loses its time, allocations starting earlier the same
            // day still count.
            String where = "\"WorkCenterCode\" = @p0 AND \"DateFrom\" >= @p1 AND NOT EXISTS (SELECT 1 FROM \"PDCBooking\" "
                + "WHERE \"PDCBooking\".\"ResourceAllocationCode\" = \"ResourceAllocation\".\"Code\")";
            // A null or empty operationCode drops this filter. @p2 is bound anyway.
            if (!BxCoreUtility.IsEmpty(operationCode))
                where += " AND \"ProductionOrderOperationID\" IN (SELECT \"Code\" FROM \"ProductionOrderOperation\" WHERE \"OperationCode\" = @p2)";
            return Query<BxPPSDataSet.ResourceAllocationDataTable>(p, where, null, workCenter, beginDate.Date, operationCode);
        }

        //--------------------------------------------------
        // Master data
        //--------------------------------------------------

        public BxPPSDataSet.EmployeesDataTable EmployeesQueryByEmployeeIDs(BxDBConnectionParams p, List<Int32> employeeIDs)
        {
            return Query<BxPPSDataSet.EmployeesDataTable>(p, "\"EmployeeID\" = ANY(@p0)", null, employeeIDs);
        }

        public BxPPSDataSet.ItemsDataTable ItemsQueryByItemCodes(BxDBConnectionParams p, List<String> itemCodes)
        {
            return Query<BxPPSDataSet.ItemsDataTable>(p, "\"ItemCode\" = ANY(@p0)", null, itemCodes);
        }

        public BxPPSDataSet.BatchNumbersRow BatchNumberGet(BxDBConnectionParams p, String batchNumber, String itemCode, bool throwIfNotFound)
        {
            BxPPSDataSet.BatchNumbersRow row = First(Query<BxPPSDataSet.BatchNumbersDataTable>(p,
                "\"BatchNumber\" = @p0 AND \"ItemCode\" = @p1", null, batchNumber, itemCode));
            // Without throwIfNotFound a missing batch gives null.
            if (row == null && throwIfNotFound)
                throw new Exception("Batch number " + batchNumber + " not found for item " + itemCode);
            return row;
        }

        public BxPPSDataSet.SerialNumbersRow SerialNumberGet(BxDBConnectionParams p, String serialNumber, String itemCode)
        {
            return First(Query<BxPPSDataSet.SerialNumbersDataTable>(p,
                "\"SerialNumber\" = @p0 AND \"ItemCode\" = @p1", null, serialNumber, itemCode));
        }

        public BxPPSDataSet.OperationParameterTypesDataTable OperationParameterTypesQueryAll(BxDBConnectionParams p)
        {
            return Query<BxPPSDataSet.OperationParameterTypesDataTable>(p, null, null);
        }

        //--------------------------------------------------
        // Production orders and operations
        //--------------------------------------------------

        public BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryByDocEntries(BxDBConnectionParams p, List<Int32> docEntries)
        {
            return ToObjectList<BxPPSDataObjectSet.ProductionOrdersObjectList, BxPPSDataObjectSet.ProductionOrdersObjectRow>(
                Query<BxPPSDataSet.ProductionOrdersDataTable>(p, "\"DocEntry\" = ANY(@p0)", null, docEntries));
        }

        public BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByDocEntry(BxDBConnectionParams p, Int32 docEntry)
        {
            return ToObjectList<BxPPSDataObjectSet.ProductionOrders_LinesObjectList, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>(
                Query<BxPPSDataSet.ProductionOrders_LinesDataTable>(p, "\"DocEntry\" = @p0", "\"LineNum\"", docEntry));
        }

        /// <summary>
        /// The production order line whose BxID is the given ID.
        /// </summary>
        public BxPPSDataSet.ProductionOrders_LinesRow ProdOrderLineGetByObjEntry(BxDBConnectionParams p, String id)
        {
            return First(Query<BxPPSDataSet.ProductionOrders_LinesDataTable>(p, "\"BxID\" = @p0", null, id));
        }

        public BxPPSDataObjectSet.ProductionOrderOperationObjectRow ProdOrderOperationGetByCode(BxDBConnectionParams p, String code,
            bool loadTransientFields)
        {
            // A single code goes through the list query as a one-element list.
            BxPPSDataObjectSet.ProductionOrderOperationObjectList operations = ProdOrderOperationsQueryByCodes(p, new List<String> { code });
            if (operations.Count == 0)
                return null;

            BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation = operations[0];
            if (loadTransientFields)
            {
                BxPPSDataSet.ManufacturingOperationRow manufOperation = First(
                    Query<BxPPSDataSet.ManufacturingOperationDataTable>(p, BY_CODE, null, operation.OperationCode));
                // Null when no manufacturing operation has that code.
                operation["OperationNameTrans"] = manufOperation?["Name"];
            }
            return operation;
        }

        public BxPPSDataObjectSet.ProductionOrderOperationObjectList ProdOrderOperationsQueryByCodes(BxDBConnectionParams p, List<String> codes)
        {
            return ToObjectList<BxPPSDataObjectSet.ProductionOrderOperationObjectList, BxPPSDataObjectSet.ProductionOrderOperationObjectRow>(
                Query<BxPPSDataSet.ProductionOrderOperationDataTable>(p, "\"Code\" = ANY(@p0)", null, codes));
        }

        public BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList ProdOrderOperationResourceRequirementsQueryByObjEntry(
            BxDBConnectionParams p, String operationID)
        {
            return ToObjectList<BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList,
                BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow>(
                Query<BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable>(p,
                    "\"ProductionOrderOperationID\" = @p0", null, operationID));
        }

        public BxPPSDataSet.ProductionOrderOperationParametersDataTable ProdOrderOperationParametersQueryByObjEntry(BxDBConnectionParams p,
            String operationID)
        {
            return Query<BxPPSDataSet.ProductionOrderOperationParametersDataTable>(p, "\"ProductionOrderOperationID\" = @p0", null, operationID);
        }

        /// <summary>
        /// The parameters of the given posting code, in a new table.
        /// </summary>
        public BxPPSDataSet.ProductionOrderOperationParametersDataTable ProdOrderOperationParametersFilterByBookingCode(
            BxPPSDataSet.ProductionOrderOperationParametersDataTable parameters, Int32 postingCode)
        {
            BxPPSDataSet.ProductionOrderOperationParametersDataTable res = new BxPPSDataSet.ProductionOrderOperationParametersDataTable();
            // ImportRow copies each matching row with its values and row state. The source table
            // is left unchanged.
            foreach (BxPPSDataSet.ProductionOrderOperationParametersRow row in parameters)
            {
                if (row.PostingCode == postingCode)
                    res.ImportRow(row);
            }
            return res;
        }

        public void ProdOrderOperationParametersLoadTransientFields(BxDBConnectionParams p,
            BxPPSDataSet.ProductionOrderOperationParametersDataTable parameters)
        {
            LoadValueLists(p, parameters);
        }

        public void ManufacturingOperationParametersLoadTransientFields(BxDBConnectionParams p,
            BxPPSDataSet.ManufacturingOperationParametersDataTable parameters)
        {
            LoadValueLists(p, parameters);
        }

        /// <summary>
        /// Sets each parameter's ValueListTrans to the value list of its parameter type.
        /// </summary>
        private void LoadValueLists(BxDBConnectionParams p, DataTable parameters)
        {
            // All parameter types are read in one query and matched in memory, not with a query
            // per row. Both tables need ParameterTypeCode and ValueListTrans columns; otherwise
            // the row indexer throws.
            BxPPSDataSet.OperationParameterTypesDataTable types = OperationParameterTypesQueryAll(p);
            foreach (DataRow row in parameters.Rows)
            {
                // A missing type code reads as null, and the row then gets a null value list
                // unless a type has a null Code.
                BxPPSDataSet.OperationParameterTypesRow type = types.FirstOrDefault(t => t.Code == row["ParameterTypeCode"] as String);
                row["ValueListTrans"] = type?.ValueList;
            }
        }

        /// <summary>
        /// The manufacturing operation of that code, with its parameters when loadParameters; without includeInactive,
        /// an operation that is not active is not found.
        /// </summary>
        public BxPPSDataSet.ManufacturingOperationRow ManufacturingOperationGetByItemCode(BxDBConnectionParams p, String code,
            bool throwIfNotFound, bool includeInactive, bool loadParameters)
        {
            BxPPSDataSet dset = new BxPPSDataSet();
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
            {
                // YES is always bound as @p1. Both fills run in one transaction.
                tx.Fill(dset.ManufacturingOperation, BY_CODE + (includeInactive ? "" : " AND \"IsActive\" = @p1"), null, code, YES);
                if (loadParameters)
                    tx.Fill(dset.ManufacturingOperationParameters, "\"OperationCode\" = @p0", null, code);
            }

            // Parameters are loaded even when no operation is found. Without throwIfNotFound the
            // result is then null.
            if (dset.ManufacturingOperation.Count == 0 && throwIfNotFound)
                throw new Exception("Manufacturing operation not found: " + code);
            return First(dset.ManufacturingOperation);
        }

        //--------------------------------------------------
        // SQL and stored queries
        //--------------------------------------------------

        public String ExecuteSQLScalar(BxDBConnectionParams p, String sql)
        {
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
            {
                // A NULL result becomes an empty string. The commit keeps any change the statement
                // made.
                String res = Convert.ToString(tx.ExecuteScalar(sql));
                tx.Commit();
                return res;
            }
        }

        public String ExecuteSQLQueryXML(BxDBConnectionParams p, String sql)
        {
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
            {
                DataSet dset = new DataSet();
                // WriteXml without a mode writes the data but no schema, so column types are not
                // in the XML.
                dset.Tables.Add(tx.Query(sql));
                tx.Commit();

                StringWriter writer = new StringWriter();
                dset.WriteXml(writer);
                return writer.ToString();
            }
        }

        public String ExecuteSQLCommand(BxDBConnectionParams p, String sql)
        {
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
            {
                int rows = tx.ExecuteNonQuery(sql);
                tx.Commit();
                return rows.ToString();
            }
        }

        /// <summary>
        /// Returns the ID of the query category of that name, added if it is missing.
        /// </summary>
        public int QueryCategoriesAdd(BxDBConnectionParams p, String name)
        {
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
            {
                // The insert runs only when the select gives null, that is, when no category has
                // the name. The cast needs the ID as a boxed Int32; any other boxed type throws.
                Object id = tx.ExecuteScalar("SELECT \"ID\" FROM \"QueryCategories\" WHERE \"Name\" = @p0", name)
                    ?? tx.ExecuteScalar("INSERT INTO \"QueryCategories\" (\"Name\") VALUES (@p0) RETURNING \"ID\"", name);
                tx.Commit();
                return (int)id;
            }
        }

        public bool UserQueriesExists(BxDBConnectionParams p, String name, int categoryID)
        {
            // PostgreSQL's COUNT(*) is a bigint, so the cast is to long.
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
                return (long)tx.ExecuteScalar("SELECT COUNT(*) FROM \"UserQueries\" WHERE \"Name\" = @p0 AND \"CategoryID\" = @p1",
                    name, categoryID) > 0;
        }

        public void UserQueriesCreateOrUpdate(BxDBConnectionParams p, String name, String sql, int categoryID)
        {
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
            {
                // The name and category pair identifies a query. The insert runs only when the
                // update matched no row.
                if (tx.ExecuteNonQuery("UPDATE \"UserQueries\" SET \"SQL\" = @p2 WHERE \"Name\" = @p0 AND \"CategoryID\" = @p1",
                        name, categoryID, sql) == 0)
                    tx.ExecuteNonQuery("INSERT INTO \"UserQueries\" (\"Name\", \"CategoryID\", \"SQL\") VALUES (@p0, @p1, @p2)",
                        name, categoryID, sql);
                tx.Commit();
            }
        }

        //--------------------------------------------------
        // Quality assurance
        //--------------------------------------------------

        public void QualityAssuranceJournalAdd(BxDBConnectionParams p, BxPPSDataSet.QualityAssuranceJournalDataTable journal)
        {
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
            {
                // With no head, the journal rows keep whatever HeadCode they already hold.
                SaveJournal(p, tx, journal, null);
                tx.Commit();
            }
        }

        /// <summary>
        /// Saves the head's row, then the journal's rows with the head's new code as HeadCode.
        /// </summary>
        public void QualityAssuranceJournalAdd(BxDBConnectionParams p, BxPPSDataSet.QualityAssuranceJournalHeadDataTable head,
            BxPPSDataSet.QualityAssuranceJournalDataTable journal)
        {
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
            {
                // head must hold at least one row, and only its first row is saved.
                BxPPSDataSet.QualityAssuranceJournalHeadRow headRow = head[0];
                // The head gets its code before the journal rows are saved so that they can refer
                // to it.
                headRow.Code = BxPPS_DALModulesManager.Get(p).GetNextCode(head.TableName);
                tx.Save(headRow);
                SaveJournal(p, tx, journal, headRow.Code);
                tx.Commit();
            }
        }

        private void SaveJournal(BxDBConnectionParams p, BxADONETTransaction tx, BxPPSDataSet.QualityAssuranceJournalDataTable journal,
            String headCode)
        {
            foreach (BxPPSDataSet.QualityAssuranceJournalRow row in journal)
            {
                // Every row gets a new code, replacing any code it already had.
                row.Code = BxPPS_DALModulesManager.Get(p).GetNextCode(journal.TableName);
                if (headCode != null)
                    row.HeadCode = headCode;
                tx.Save(row);
            }
        }

        //--------------------------------------------------
        // PDC bookings
        //--------------------------------------------------

        public BxPPSDataSet.PDCBookingRow PDCBookingGetByCode(BxDBConnectionParams p, String code)
        {
            return First(Query<BxPPSDataSet.PDCBookingDataTable>(p, BY_CODE, null, code));
        }

        public BxPPSDataSet.PDCBookingDataTable PDCBookingsQuery(BxDBConnectionParams p, String where, String orderBy)
        {
            return Query<BxPPSDataSet.PDCBookingDataTable>(p, where, orderBy);
        }

        /// <summary>
        /// The booking of the work center and operation (and employee, when given) with the highest code;
        /// with onlyProcessed, among the processed ones.
        /// </summary>
        public BxPPSDataSet.PDCBookingRow PDCBookingGetLast(BxDBConnectionParams p, String workCenterCode, String operationID,
            bool onlyProcessed, Int32? employeeID = null)
        {
            // IS NOT DISTINCT FROM lets a null work center match bookings that have none, which
            // '=' never does. @p2 and @p3 are always bound; without a value for employeeID there
            // is no employee filter.
            String where = "\"WorkCenterCode\" IS NOT DISTINCT FROM @p0 AND \"ProductionOrderOperationID\" = @p1"
                + (onlyProcessed ? " AND \"Processed\" = @p2" : "") + (employeeID.HasValue ? " AND \"EmployeeID\" = @p3" : "");
            // The order text is appended to the SQL, so LIMIT 1 travels with it.
            return First(Query<BxPPSDataSet.PDCBookingDataTable>(p, where, NEWEST_FIRST + " LIMIT 1",
                workCenterCode, operationID, YES, employeeID));
        }

        public BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryLastPDCBookingsByEmployeeID(BxDBConnectionParams p, Int32 employeeID,
            Int32 number)
        {
            // The number most recent bookings of the employee, highest code first.
            return Query<BxPPSDataSet.PDCBookingDataTable>(p, "\"EmployeeID\" = @p0", NEWEST_FIRST + " LIMIT @p1", employeeID, number);
        }

        /// <summary>
        /// Per operation, the employee's last processed booking, where it is a Setup or a StartJob.
        /// </summary>
        public BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryOpenJobsByEmployeeID(BxDBConnectionParams p, Int32 employeeID)
        {
            // The subquery keeps, per operation, the employee's processed booking with the highest
            // code. The outer filter keeps it only when it is a Setup or a StartJob, so an
            // operation last broken or finished is not open.
            return Query<BxPPSDataSet.PDCBookingDataTable>(p, "\"Code\" IN (SELECT MAX(\"Code\") FROM \"PDCBooking\" "
                + "WHERE \"EmployeeID\" = @p0 AND \"Processed\" = @p1 GROUP BY \"ProductionOrderOperationID\") AND \"PostingCode\" = ANY(@p2)",
                null, employeeID, YES, new int[] { (int)PostingCode.Setup, (int)PostingCode.StartJob });
        }

        public BxPPSDataSet.PDCProductQuantitiesDataTable PDCProductQuantitiesQueryByBookingCode(BxDBConnectionParams p, String bookingCode)
        {
            return Query<BxPPSDataSet.PDCProductQuantitiesDataTable>(p, "\"BookingCode\" = @p0", "\"LineNum\"", bookingCode);
        }

        public BxPPSDataSet.PDCSerialBatchDataTable PDCSerialBatchQueryForPDCBookingCode(BxDBConnectionParams p, String bookingCode,
            bool includeMaterials, bool includeProducts)
        {
            // With both flags false the list is empty, and ANY over it returns no rows.
            List<bool> isProduct = new List<bool>();
            if (includeMaterials)
                isProduct.Add(false);
            if (includeProducts)
                isProduct.Add(true);
            return Query<BxPPSDataSet.PDCSerialBatchDataTable>(p, "\"BookingCode\" = @p0 AND \"IsProduct\" = ANY(@p1)", null,
                bookingCode, isProduct);
        }

        /// <summary>
        /// The posting codes allowed after the last booking, in the order of the posting code rules.
        /// </summary>
        public List<PostingCode> PostingCodesGetAllowed(BxDBConnectionParams p, decimal setupTimeInSeconds,
            decimal teardownTimeInSeconds, BxPPSDataSet.PDCBookingRow lastBooking)
        {
            // An integer with no enum name falls through to the default case. Example: last Break
            // with setup time 0 gives [StartJob]. Last FinishJob with teardown time 0 gives the
            // same default list.
            PostingCode? last = lastBooking == null ? (PostingCode?)null : (PostingCode)lastBooking.PostingCode;
            if (last == PostingCode.Setup)
                return new List<PostingCode> { PostingCode.StartJob, PostingCode.Break };
            if (last == PostingCode.StartJob)
                return new List<PostingCode> { PostingCode.Break, PostingCode.FinishJob };
            // With no teardown time, a finished job is followed by the default list below.
            if (last == PostingCode.FinishJob && teardownTimeInSeconds > 0)
                return new List<PostingCode> { PostingCode.Teardown };

            List<PostingCode> allowed = new List<PostingCode>();
            if (setupTimeInSeconds > 0)
                allowed.Add(PostingCode.Setup);
            allowed.Add(PostingCode.StartJob);
            return allowed;
        }

        /// <summary>
        /// A new, unprocessed booking for the allocation (may be an empty row) and the operation's production order line.
        /// </summary>
        public BxPPSDataSet.PDCBookingRow PDCBookingInitializeDataRow(BxDBConnectionParams p, BxPPSDataSet.ResourceAllocationRow alloc,
            BxPPSDataSet.ProductionOrders_LinesRow prodOrderLine)
        {
            return PDCBookingInitialize(alloc.Code, alloc.WorkCenterCode, prodOrderLine.BxID, prodOrderLine.DocEntry);
        }

        /// <summary>
        /// A new, unprocessed booking of that posting code for the same employee, work center, operation, allocation and order.
        /// </summary>
        private BxPPSDataSet.PDCBookingRow PDCBookingInitializeFrom(BxPPSDataSet.PDCBookingRow booking, PostingCode postingCode)
        {
            BxPPSDataSet.PDCBookingRow row = PDCBookingInitialize(booking.ResourceAllocationCode, booking.WorkCenterCode,
                booking.ProductionOrderOperationID, booking.DocEntry);
            // Only the posting code and the employee are copied. Every other field starts as in a
            // new row.
            row.PostingCode = (int)postingCode;
            row.EmployeeID = booking.EmployeeID;
            return row;
        }

        private BxPPSDataSet.PDCBookingRow PDCBookingInitialize(String allocationCode, String workCenterCode, String operationID,
            Int32 docEntry)
        {
            // The row is added to a table so that it has a Table and an Added state.
            // PDCBookingCreate reads booking.Table.TableName.
            BxPPSDataSet.PDCBookingDataTable table = BxPPSDataSet.Me.NewPDCBookingDataTable();
            BxPPSDataSet.PDCBookingRow row = table.NewPDCBookingRow();
            row.ResourceAllocationCode = allocationCode;
            row.WorkCenterCode = workCenterCode;
            row.ProductionOrderOperationID = operationID;
            row.DocEntry = docEntry;
            // Local time, including the time of day.
            row.PostingDate = DateTime.Now;
            row.Processed = "N";
            table.AddPDCBookingRow(row);
            return row;
        }

        /// <summary>
        /// Saves the booking with a new code and its UDF columns, and each child row with that code, in one transaction.
        /// Returns the new code.
        /// </summary>
        public String PDCBookingCreate(BxDBConnectionParams p, BxPPSDataSet.PDCBookingRow booking,
            BxPPSDataSet.PDCSerialBatchDataTable serialBatch, BxPPSDataSet.PDCMaterialQuantitiesDataTable materials,
            BxPPSDataSet.PDCProductQuantitiesDataTable products, BxPPSDataSet.PDCOperationParametersDataTable parameters,
            BxDictionary<String, Object> udfs)
        {
            return PDCBookingCreate(p, booking, udfs, false, serialBatch, materials, products, parameters);
        }

        /// <summary>
        /// With onlyChildrenOfTempKey, only child rows whose BookingCode is the booking's code as sent belong to it.
        /// </summary>
        private String PDCBookingCreate(BxDBConnectionParams p, BxPPSDataSet.PDCBookingRow booking, BxDictionary<String, Object> udfs,
            bool onlyChildrenOfTempKey, params DataTable[] children)
        {
            // The code the caller sent, kept before it is replaced. Child rows use it to mark
            // which booking they belong to.
            String tempKey = booking.Code;
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
            {
                // If a later save throws, booking.Code and any BookingCode already rewritten keep
                // their new values in memory.
                booking.Code = BxPPS_DALModulesManager.Get(p).GetNextCode(booking.Table.TableName);
                tx.Save(booking, udfs);
                // A null child table is skipped.
                foreach (DataTable table in children.Where(t => t != null))
                {
                    foreach (DataRow row in table.Rows)
                    {
                        // A BookingCode of DBNull reads as null here, so such a row matches only a
                        // null temp key. When onlyChildrenOfTempKey is false, every row of every
                        // child table is taken.
                        if (onlyChildrenOfTempKey && row["BookingCode"] as String != tempKey)
                            continue;
                        row["BookingCode"] = booking.Code;
                        tx.Save(row);
                    }
                }
                tx.Commit();
            }
            return booking.Code;
        }

        /// <summary>
        /// Refuses a booking already processed, or one whose posting code is not allowed after the last processed booking
        /// of its work center, operation and employee; otherwise marks it processed and saves it.
        /// </summary>
        public bool PDCBookingProcess(BxDBConnectionParams p, BxPPSDataSet.PDCBookingRow booking, out String message)
        {
            BxPPSDataSet.PDCBookingRow stored = PDCBookingGetByCode(p, booking.Code);
            // Both the row sent in and its stored copy are checked. A booking not yet stored
            // passes on to the posting code check.
            if (booking.Processed == YES || (stored != null && stored.Processed == YES))
            {
                message = "PDC booking " + booking.Code + " is already processed";
                return false;
            }

            BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation = ProdOrderOperationGetByCode(p, booking.ProductionOrderOperationID, false);
            BxPPSDataSet.PDCBookingRow last = PDCBookingGetLast(p, booking.WorkCenterCode, booking.ProductionOrderOperationID, true,
                booking.EmployeeID);
            // A missing operation counts as having no setup or teardown time, so neither Setup nor
            // Teardown is offered.
            List<PostingCode> allowed = PostingCodesGetAllowed(p, operation == null ? 0 : operation.SetupTime,
                operation == null ? 0 : operation.TeardownTime, last);
            if (!allowed.Contains((PostingCode)booking.PostingCode))
            {
                message = "Posting code " + (PostingCode)booking.PostingCode + " is not allowed after "
                    + (last == null ? "no booking" : ((PostingCode)last.PostingCode).ToString()) + "; allowed: " + String.Join(", ", allowed);
                return false;
            }

            // The row stays marked "Y" in memory even if the save below throws.
            booking.Processed = YES;
            using (BxADONETTransaction tx = new BxADONETTransaction(p))
            {
                tx.Save(booking);
                tx.Commit();
            }
            message = "";
            return true;
        }

        /// <summary>
        /// Before a FinishJob whose last processed booking is not a StartJob, creates that StartJob (and processes it when processNow).
        /// </summary>
        public void PDCBookingAddStartJobIfNeeded(BxDBConnectionParams p, BxPPSDataSet.PDCBookingRow booking, bool processNow)
        {
            // Only a FinishJob may need a StartJob before it.
            if (booking.PostingCode != (int)PostingCode.FinishJob)
                return;
            BxPPSDataSet.PDCBookingRow last = PDCBookingGetLast(p, booking.WorkCenterCode, booking.ProductionOrderOperationID, true,
                booking.EmployeeID);
            if (last != null && last.PostingCode == (int)PostingCode.StartJob)
                return;

            // This also runs when there is no processed booking at all, or when the last one is a
            // Setup.
            BxPPSDataSet.PDCBookingRow startJob = PDCBookingInitializeFrom(booking, PostingCode.StartJob);
            PDCBookingCreate(p, startJob, null, null, null, null, null);
            String message;
            if (processNow)
                PDCBookingProcess(p, startJob, out message);
        }

        public bool PDCBookingCreateAndProcess(BxDBConnectionParams p, BxPPSDataSet.PDCBookingRow booking,
            BxPPSDataSet.PDCSerialBatchDataTable serialBatch, BxPPSDataSet.PDCMaterialQuantitiesDataTable materials,
            BxPPSDataSet.PDCProductQuantitiesDataTable products, BxPPSDataSet.PDCOperationParametersDataTable parameters,
            BxDictionary<String, Object> udfs, out String message, out String code)
        {
            // The StartJob must be processed before the FinishJob, so that the FinishJob finds it
            // as the last processed booking.
            PDCBookingAddStartJobIfNeeded(p, booking, true);
            // The public overload saves every row of each child table under the new code.
            code = PDCBookingCreate(p, booking, serialBatch, materials, products, parameters, udfs);
            // The booking is already saved with its code when processing refuses it. It then stays
            // unprocessed and the method returns false.
            return PDCBookingProcess(p, booking, out message);
        }

        /// <summary>
        /// Creates (and processes) each booking; the child rows whose BookingCode is a booking's code as sent belong to it.
        /// Returns the new codes joined by ";".
        /// </summary>
        public String PDCBookingCreateMany(BxDBConnectionParams p, BxPPSDataSet.PDCBookingDataTable bookings,
            BxPPSDataSet.PDCSerialBatchDataTable serialBatch, BxPPSDataSet.PDCMaterialQuantitiesDataTable materials,
            BxPPSDataSet.PDCProductQuantitiesDataTable products, BxPPSDataSet.PDCOperationParametersDataTable parameters,
            bool addStartJobIfNeeded, bool processNow, out String message)
        {
            List<String> codes = new List<String>();
            List<String> messages = new List<String>();
            foreach (BxPPSDataSet.PDCBookingRow booking in bookings)
            {
                if (addStartJobIfNeeded)
                    PDCBookingAddStartJobIfNeeded(p, booking, processNow);
                // Taken rows are rewritten to the new code, so a second booking with the same temp
                // code finds none of them.
                codes.Add(PDCBookingCreate(p, booking, null, true, serialBatch, materials, products, parameters));

                String processMessage;
                // A refusal adds only a message and the loop goes on. The refused booking's code
                // is still returned. Without processNow nothing is processed.
                if (processNow && !PDCBookingProcess(p, booking, out processMessage))
                    messages.Add(processMessage);
            }
            // Messages are joined by "; " and codes by ";".
            message = String.Join("; ", messages);
            return String.Join(";", codes);
        }

        /// <summary>
        /// Breaks each open job of the employee whose operation is not excluded; returns how many.
        /// </summary>
        public int PDCBookingsBreakActiveForEmployeeID(BxDBConnectionParams p, Int32 employeeID, List<String> operationIDsToExclude)
        {
            int count = 0;
            foreach (BxPPSDataSet.PDCBookingRow job in PDCBookingsQueryOpenJobsByEmployeeID(p, employeeID))
            {
                // operationIDsToExclude must not be null.
                if (operationIDsToExclude.Contains(job.ProductionOrderOperationID))
                    continue;
                String message, code;
                // The Break is created and processed at once. The count includes it whether or not
                // processing accepted it.
                PDCBookingCreateAndProcess(p, PDCBookingInitializeFrom(job, PostingCode.Break), null, null, null, null, null,
                    out message, out code);
                count++;
            }
            return count;
        }

        /// <summary>
        /// For a FinishJob, the order's material and product lines of the operation; for other codes, none.
        /// mainProduct is the operation line's production order.
        /// </summary>
        public void PDCBookingGetRequiredMaterialsAndProducts(BxDBConnectionParams p, BxPPSDataSet.PDCBookingRow booking,
            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow operation, out BxPPSDataObjectSet.ProductionOrders_LinesObjectList products,
            out BxPPSDataObjectSet.ProductionOrdersObjectList mainProduct, out BxPPSDataObjectSet.ProductionOrders_LinesObjectList materials)
        {
            products = new BxPPSDataObjectSet.ProductionOrders_LinesObjectList();
            materials = new BxPPSDataObjectSet.ProductionOrders_LinesObjectList();
            // Loaded before the posting code check, so every posting code gets it.
            mainProduct = ProdOrdersQueryByDocEntries(p, new List<Int32> { operation.DocEntry });
            if (booking.PostingCode != (int)PostingCode.FinishJob)
                return;

            foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line in ProdOrderLinesQueryByDocEntry(p, operation.DocEntry))
            {
                // Lines belong to the operation through the operation line's BxID.
                if (line.ProductionOrderOperationID != operation.BxID)
                    continue;
                // Only "M" lines are materials and only "P" lines are products. Lines of any other
                // type are left out.
                if (line.LineType == "M")
                    materials.Add(line);
                else if (line.LineType == "P")
                    products.Add(line);
            }
        }
    }
}
