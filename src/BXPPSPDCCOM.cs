using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Data;
using System.IO;

using System.Data.SqlClient;
using System.Threading;

using BxLibCore;
using BxDALInterfaces;
using BxDALforADONET;
using BxPPSBLLModules;

using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPS_DAL;
using TxExtensionModulesBoImpl;
using TxDataSets;

namespace BXPPSCOM
{
    //
    // PPS PDC Server Component for SBO Autotest Client
    //
    [Guid("97A56993-1976-4f2b-93C9-985938C08208")]
    [ClassInterface(ClassInterfaceType.None)]
    public class BXPPSPDCCOM : IBXPPSPDCCOM
    {
        protected const String VERSION = "201206180000";
        private const String MSSQL2005 = "MSSQL 2005";
        private const String MSSQL2008 = "MSSQL 2008";
        protected const String PARAM_PDCBookingCode = "BookingCode";
        protected const String PARAM_LabelCount = "LabelCount";
        public const String SEQ_CPDC = "CPDCSEQ";

        protected BxDictionary<string, BxADONETSequenceService> mySequenceCache;

        protected BxDBConnectionParams myConnectionParams = null;
        protected BxPPSBLLModule myBLLModule = null;

        protected String myInstanceIDTest = null;
        protected BxADONETSequenceService myCPDCSequence = null;

        private static TxLicenseCheckerUtil myLicenseCheckerStatic = null;
        private TxLicenseCheckerUtil myLicenseChecker = null;


        public BXPPSPDCCOM()
        {
            mySequenceCache = new BxDictionary<string, BxADONETSequenceService>();
        }

        public virtual String GetVersion()
        {
           return VERSION;
        }


        /// <summary>
        /// Checks if connection params are initialized and returns them. Otherwise throws an exeption.
        /// </summary>
        protected BxDBConnectionParams DBConnectionParams
        {
            get 
            {
                if (myConnectionParams == null)
                    throw new Exception("ConnectionParams must be initialized with InitializeConnection first!");
                
                return myConnectionParams; 
            }
        }

        /// <summary>
        /// Creates and returns BLLModule. Connection must be initialized ydefore if BLLModule is not yet been created.
        /// </summary>
        protected BxPPSBLLModule BLLModule
        {
            get
            {
                if (myBLLModule == null)
                    myBLLModule = new BxPPSBLLModule(myConnectionParams);
                return myBLLModule;
            }
        }


        public String GetDBType_MSSQL2005()
        {
            return MSSQL2005;
        }

        public String GetDBType_MSSQL2008()
        {
            return MSSQL2008;
        }


        /// <summary>
        /// Initialize connection with parameters given. 
        /// This method has to be called before other methods can be called of this instance.
        /// </summary>
        /// <param name="server">Server where the SQL Server runs.</param>
        /// <param name="companyDB">Database (company) where the tables are on.</param>
        /// <param name="username">User name to connect with (trusted connection).</param>
        /// <param name="password">Password</param>
        /// <param name="language">Language used (BxLanguage, BxLanguageYugo, BxLanguageEngl,...)</param>
        /// <param name="saUser">SQLServer AdministratorUser</param>
        /// <param name="saPassword">SQLServer AdministratorUser's password</param>
        public void InitializeConnection(String server, String companyDB, String username, String password, String language, String saUser, String saPassword,
            bool useReadUncommittedIsolationLevelWhenPossible)
        {
            try
            {
                InitializeConnectionWithDBType(server, companyDB, username, password, language, saUser, saPassword,
                    useReadUncommittedIsolationLevelWhenPossible, GetDBType_MSSQL2005());
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public void InitializeConnectionWithDBType(String server, String companyDB, String username, String password, String language, String saUser, String saPassword,
            bool useReadUncommittedIsolationLevelWhenPossible, String dbType)
        {
            try
            {
                myConnectionParams = new BxDBConnectionParams(server, companyDB, username, password, language, saUser, saPassword);
                myConnectionParams.UseReadUncommittedIsolationLevelWhenPossible = useReadUncommittedIsolationLevelWhenPossible;
                
                myConnectionParams.ForceUnTrustedConnectionWithSBODI = true;
                myConnectionParams.SBOMainVersion = "2007";

                if (dbType == MSSQL2008)
                {
                    myConnectionParams.DbServerType = BxDBConnectionParams.DbServerTypeEnum.MSSQL2008;
                }

                // Sequence table must be intialized. (Should be done in codegeneration based on Select-BO in the future.)
                BxADONETTransaction.AuditSequenceServiceInitialize(myConnectionParams);
                
                // Sets sequencemappings. (Should be done in codegeneration based on Select-BO in the future.)
                BxPPS_DALModulesManager.Get(myConnectionParams);
                BxPPS_DALModulesManager.Get(myConnectionParams).InitializeSequenceService();

            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        /// <summary>
        /// Returns xml for a dataset which is a datamodel without any foreign keys and everything is a string.
        /// Model must be updated for each new new or changed table.
        /// </summary>
        /// <param name="dtable">Table to convert.</param>
        /// <returns>xml to use by client in $.parseXML.</returns>
        protected String TableToModelDataSetXMLString(DataTable dtable)
        {
            BxPPSDataSetModel modelDset = new BxPPSDataSetModel();
            DataTable modelTable = modelDset.Tables[dtable.TableName];
            if (modelTable == null)
                throw new Exception("Cannot find table in modelDset: " + dtable.TableName);

            Util.CopyTableToModelTable(dtable, modelTable);

            StringWriter writer = new StringWriter();
            modelDset.WriteXml(writer);
            return writer.ToString();
        }

        protected String UnfoldExceptionTextAndLog(Exception e)
        {
            String msg = e.Message;
            String full = e.ToString();

            while (e.InnerException != null)
            {
                e = e.InnerException;
                msg = msg + ", " + e.Message;
                full = full + " --------- " + e.ToString();
            }

            BxCoreUtility.LogError(full);
            return msg;
        }



        protected String TableRowToModelDataSetXMLString(DataRow drow)
        {
            if (drow == null)
                return "";

            return TableToModelDataSetXMLString(drow.Table);
        }


        /// <summary>
        /// Returns a dataset out of a model dataset in xml-string-format
        /// </summary>
        /// <param name="xmlDatasetModel">Xml string model.</param>
        /// <returns>DataSet.</returns>
        private static BxPPSDataSet ImportDataSetModel(String xmlDatasetModel)
        {
            if (BxCoreUtility.IsEmpty(xmlDatasetModel))
                return null;

            BxPPSDataSetModel modelDset = new BxPPSDataSetModel();
            modelDset.ReadXml(new StringReader(xmlDatasetModel));

            BxPPSDataSet dset = new BxPPSDataSet();
            Util.CopyModelDataSetToDataSet(modelDset, dset);

            return dset;
        }



        protected DataTable ImportXMLStringToTable(String xmlDataSetModel, String tableName)
        {
            BxPPSDataSet dset = ImportDataSetModel(xmlDataSetModel);
            if (dset == null)
                return null;

            DataTable dtable = dset.Tables[tableName];
            if (dtable == null)
                throw new Exception("Cannot find table: " + tableName);

            return dtable;
        }

        protected T ImportXMLStringToTable<T>(String xmlDataSetModel) where T : DataTable {

            // For example: if T is typeof(PDCBookingDataTable), tableName is "PDCBooking"
            const String TABLE = "DataTable";
            String typeName = typeof(T).Name;
            if (!typeName.EndsWith(TABLE))
                throw new Exception("Bad row type: " + typeof(T).Name);
            
            String tableName = typeName.Substring(0, typeName.Length - TABLE.Length);
            return (T)ImportXMLStringToTable(xmlDataSetModel, tableName);            
        }

        public static TR ImportXMLStringToTableRow<TR>(String xmlDataSetModel) where TR : DataRow
        {
            // For example: if TR is typeof(PDCBookingRow), tableName is "PDCBooking"
            const String ROW = "Row";
            String typeName = typeof(TR).Name;
            if (!typeName.EndsWith(ROW))
                throw new Exception("Bad row type: " + typeof(TR).Name);
            
            String tableName = typeName.Substring(0, typeName.Length - ROW.Length);

            BxPPSDataSet dset = ImportDataSetModel(xmlDataSetModel);
            if (dset == null)
                return null;

            DataTable dtable = dset.Tables[tableName];
            if (dtable == null)
                throw new Exception("Cannot find table: " + tableName);

            if (dtable.Rows.Count == 0)
                throw new Exception("No row 0 in table (empty table): " + tableName);

            return (TR)dtable.Rows[0];
        }


        public String PDCBookingCreate(String pdcBookingRowsAndTables)
        {
            try
            {
                // Convert string to dataset with table and row.
                BxPPSDataSet modelDSet = ImportDataSetModel(pdcBookingRowsAndTables);
                BxPPSDataSet.PDCBookingRow pdcRow = modelDSet.PDCBooking[0];

                BxPPSDataSet.PDCSerialBatchDataTable serialTable = modelDSet.PDCSerialBatch;
                BxPPSDataSet.PDCMaterialQuantitiesDataTable materialsTable = modelDSet.PDCMaterialQuantities;
                BxPPSDataSet.PDCProductQuantitiesDataTable productsTable = modelDSet.PDCProductQuantities;

                return BLLModule.PDCBookingCreate(DBConnectionParams, pdcRow, serialTable, materialsTable, productsTable, null, null);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String ResourceAllocationQueryAllForWorkCenterAndDay(DateTime day, String workCenter)
        {
            try
            {
                List<String> workCenterCodes = new List<string>();
                workCenterCodes.Add(workCenter);

                BxPPSDataSet.ResourceAllocationDataTable dtable = BLLModule.ResourceAllocationQueryByDateAndResourceIdentifiers(DBConnectionParams, workCenterCodes, day, day);
                return TableToModelDataSetXMLString(dtable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String ResourceAllocationsQueryNotStartedForWorkCenter(DateTime beginDate, String workCenter, String operationCode)
        {
            try
            {
                BxPPSDataSet.ResourceAllocationDataTable dtable = BLLModule.ResourceAllocationsQueryNotStartedForWorkCenter(DBConnectionParams, beginDate, workCenter, operationCode);
                return TableToModelDataSetXMLString(dtable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        /// <summary>
        /// Returns the PDCBookings for the employee in open state (not finished).
        /// </summary>
        /// <param name="employeeID">Employee to look for.</param>
        /// <returns>xml string-format of booking dataset.</returns>
        public String PDCBookingsQueryOpenJobsByEmployeeID(Int32 employeeID)
        {
            try
            {
                BxPPSDataSet.PDCBookingDataTable result = BLLModule.PDCBookingsQueryOpenJobsByEmployeeID(DBConnectionParams, employeeID);
                return TableToModelDataSetXMLString(result);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        /// <summary>
        /// Returns the last Bookings for the employee. 
        /// </summary>
        /// <param name="employeeID">Employee to look for.</param>
        /// <param name="number">Number of bookings to look for.</param>
        /// <returns>xml string-format of booking dataset.</returns>
        public String PDCBookingsQueryLastPDCBookingsByEmployeeID(Int32 employeeID, Int32 number)
        {
            try
            {
                BxPPSDataSet.PDCBookingDataTable result = BLLModule.PDCBookingsQueryLastPDCBookingsByEmployeeID(DBConnectionParams, employeeID, number);
                return TableToModelDataSetXMLString(result);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String ProductionOrderOperationResourceRequirementsQueryForOperationID(String operationID)
        {
            try
            {
                BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList data =
                    BLLModule.ProdOrderOperationResourceRequirementsQueryByObjEntry(DBConnectionParams, operationID);

                BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable dtable =
                    BxPPSDataSet.Me.NewProductionOrderOperationResourceRequirementsDataTable();
                
                data.SaveToDataTableWithAllProperties(dtable);

                return TableToModelDataSetXMLString(dtable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String WorkCenterQueryAllForPDC()
        {
            try
            {
                String orderByCode = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.WorkCenter.CodeColumn);
                String whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WorkCenter.IsActiveColumn, "Y");
                BxPPSDataSet.WorkCenterDataTable dtable = BLLModule.WorkCentersQuery(DBConnectionParams, whereClause, orderByCode);

                return TableToModelDataSetXMLString(dtable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String WorkCenterQueryForOperationID(String operationID)
        {
            try
            {
                // Open Job
                BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList resRequirements =
                    BLLModule.ProdOrderOperationResourceRequirementsQueryByObjEntry(DBConnectionParams, operationID);

                // Find relevant feature...
                String neededPDCFeatureCode = null;
                foreach (BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow resReq in resRequirements)
                {
                    if (resReq.ResourceType == BxPPSDataSet.VVOperationResourceTypeEnum.ManufacturingFeature)
                    {
                        neededPDCFeatureCode = resReq.Feature;
                        break;
                    }
                }


                // Query workcenters with this feature
                BxPPSDataSet.WorkCenterDataTable dtable = BLLModule.WorkCentersQueryForFeature(DBConnectionParams, neededPDCFeatureCode, true);
                
                return TableToModelDataSetXMLString(dtable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String WorkCentersQueryByCodes(String[] codes)
        {
            try
            {
                BxPPSDataSet.WorkCenterDataTable dtable = BLLModule.WorkCentersQueryByWorkCenterCodes(DBConnectionParams, new List<String>(codes));
                return TableToModelDataSetXMLString(dtable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String WorkCenterQueryAllocatedForOperationID(String operationID)
        {
            try
            {
                BxPPSDataSet.ResourceAllocationDataTable dtable = BLLModule.ResourceAllocationsQueryByOperationID(DBConnectionParams, operationID);
                
                // This method should indicate for the client which working places are allocated for the operation. 
                // But multiple allocations can be made to one working place. Which workingplaces are already possible to find. 
                List<String> wcCodes = new List<string>();
                foreach (BxPPSDataSet.ResourceAllocationRow alloc in dtable)
                {
                    if (!BxCoreUtility.IsEmpty(alloc.WorkCenterCode) && !wcCodes.Contains(alloc.WorkCenterCode))
                        wcCodes.Add(alloc.WorkCenterCode);
                }

                BxPPSDataSet.WorkCenterDataTable wcdtable = BLLModule.WorkCentersQueryByWorkCenterCodes(DBConnectionParams, wcCodes);
                
                return TableToModelDataSetXMLString(wcdtable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String WorkCenterQueryForFeature(String featureCode)
        {
            try
            {
                // Query workcenters with this feature
                BxPPSDataSet.WorkCenterDataTable dtable = BLLModule.WorkCentersQueryForFeature(DBConnectionParams, featureCode, true);

                return TableToModelDataSetXMLString(dtable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String WorkCenterGetByCode(String workCenterCode)
        {
            try
            {
                BxPPSDataSet.WorkCenterRow wcrow = BLLModule.WorkCenterGetByCode(DBConnectionParams, workCenterCode);
                return TableRowToModelDataSetXMLString(wcrow);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }



        public int PDCBookingBreakActiveForEmployeeID(int employeeID, String[] operationIDsToExclude)
        {
            try
            {
                List<String> operationIDsToExcludeV = new List<string>(operationIDsToExclude);

                return BLLModule.PDCBookingsBreakActiveForEmployeeID(DBConnectionParams, employeeID, operationIDsToExcludeV);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String EmployeeGetByEmployeeID(int employeeID)
        {
            try
            {
                List<Int32> ids = new List<Int32>();
                ids.Add(employeeID);

                BxPPSDataSet.EmployeesDataTable dtable = BLLModule.EmployeesQueryByEmployeeIDs(DBConnectionParams, ids);
                if (dtable == null || dtable.Count == 0)
                    return "";

                return TableRowToModelDataSetXMLString(dtable[0]);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String AllocationGetByCode(String code)
        {
            try
            {
                BxPPSDataSet.ResourceAllocationRow alloc = BLLModule.ResourceAllocationGetByCode(DBConnectionParams, code);
                return TableRowToModelDataSetXMLString(alloc);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String ProdOrderLineGetByObjEntry(String productionOrderOperationID)
        {
            try
            {
                BxPPSDataSet.ProductionOrders_LinesRow prow = BLLModule.ProdOrderLineGetByObjEntry(DBConnectionParams, productionOrderOperationID);
                return TableRowToModelDataSetXMLString(prow);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String ProdOrderLinesQueryByDocEntry(int docEntry)
        {
            try
            {
                BxPPSDataObjectSet.ProductionOrders_LinesObjectList prodOrderLinesV = BLLModule.ProdOrderLinesQueryByDocEntry(
                        DBConnectionParams, docEntry);

                BxPPSDataSet.ProductionOrders_LinesDataTable prodOrderLines = BxPPSDataSet.Me.NewProductionOrders_LinesDataTable();
                prodOrderLinesV.SaveToDataTable(prodOrderLines);

                return TableToModelDataSetXMLString(prodOrderLines);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String PDCBookingRowInitialize(String allocRowDSet, String prodOrderLineForOperDSet)
        {
            try
            {
                BxPPSDataSet.ResourceAllocationRow alloc; 

                // allocRowDSet can be empty
                if (BxCoreUtility.IsEmpty(allocRowDSet))
                {
                    BxPPSDataSet.ResourceAllocationDataTable alloctable = BxPPSDataSet.Me.NewResourceAllocationDataTable();
                    alloc = alloctable.NewResourceAllocationRow();
                }
                else
                {
                    alloc = ImportXMLStringToTableRow<BxPPSDataSet.ResourceAllocationRow>(allocRowDSet);
                }
                
                // ProdOrderLine must not be empty
                BxPPSDataSet.ProductionOrders_LinesRow prl = ImportXMLStringToTableRow<BxPPSDataSet.ProductionOrders_LinesRow>(prodOrderLineForOperDSet);

                BxPPSDataSet.PDCBookingRow row = BLLModule.PDCBookingInitializeDataRow(DBConnectionParams, alloc, prl);
                
                return TableRowToModelDataSetXMLString(row);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }             
        }


        public String ProductionOrdersQueryByDocEntries(int[] docEntries)
        {
            try
            {
                List<Int32> docEntriesV = new List<Int32>();
                docEntriesV.AddRange(docEntries);
                BxPPSDataObjectSet.ProductionOrdersObjectList data = BLLModule.ProdOrdersQueryByDocEntries(DBConnectionParams, docEntriesV);

                BxPPSDataSet.ProductionOrdersDataTable dtable = BxPPSDataSet.Me.NewProductionOrdersDataTable();
                data.SaveToDataTableWithAllProperties(dtable);

                return TableToModelDataSetXMLString(dtable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String ItemsQueryByCodes(String[] itemCodes)
        {
            try
            {
                List<String> itemCodesV = new List<string>();
                itemCodesV.AddRange(itemCodes);
                BxPPSDataSet.ItemsDataTable dtable = BLLModule.ItemsQueryByItemCodes(DBConnectionParams, itemCodesV);

                return TableToModelDataSetXMLString(dtable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public void BookingGetRequiredMaterialsAndProducts(String pdcBookingRowXMLDSet, String prodOrderLineForOperationDSet, 
            out String materialRowsDSet, out String productRowsDSet, out String mainProductDSet, out String parametersDSet)
        {
            try
            {
                BxPPSDataSet.PDCBookingRow pdcBooking = ImportXMLStringToTableRow<BxPPSDataSet.PDCBookingRow>(pdcBookingRowXMLDSet);
                BxPPSDataSet.ProductionOrders_LinesRow operation = ImportXMLStringToTableRow<BxPPSDataSet.ProductionOrders_LinesRow>(prodOrderLineForOperationDSet);
                BxPPSDataObjectSet.ProductionOrders_LinesObjectList productsList, materialsList;
                BxPPSDataObjectSet.ProductionOrdersObjectList mainProduct;
                
                // Get this again as object
                BxPPSDataObjectSet.ProductionOrders_LinesObjectRow operationO = new BxPPSDataObjectSet.ProductionOrders_LinesObjectRow();
                operationO.LoadFromDataRowWithAllProperties(operation);

                // pdcRow can be initialized with whatever, for example a row created with PDCBookingRowInitialize()
                // operation has to come from one of the MXQueryProdOrdersByDocEntry...() methods
                BLLModule.PDCBookingGetRequiredMaterialsAndProducts(DBConnectionParams, pdcBooking, operationO, out productsList, out mainProduct, out materialsList);


                // Params
                BxPPSDataSet.ProductionOrderOperationParametersDataTable prodOrderParams = BLLModule.ProdOrderOperationParametersQueryByObjEntry(
                    DBConnectionParams, operation.BxID);

                BxPPSDataSet.ProductionOrderOperationParametersDataTable bookingParamsImport = BLLModule.ProdOrderOperationParametersFilterByBookingCode(prodOrderParams, pdcBooking.PostingCode);
                BLLModule.ProdOrderOperationParametersLoadTransientFields(DBConnectionParams, bookingParamsImport);
                
                
                // Materials list
                BxPPSDataSet.ProductionOrders_LinesDataTable matListDTable = BxPPSDataSet.Me.NewProductionOrders_LinesDataTable();
                materialsList.SaveToDataTableWithAllProperties(matListDTable);
                materialRowsDSet = TableToModelDataSetXMLString(matListDTable);

                // Products list
                BxPPSDataSet.ProductionOrders_LinesDataTable productsListDTable = BxPPSDataSet.Me.NewProductionOrders_LinesDataTable();
                productsList.SaveToDataTableWithAllProperties(productsListDTable);
                productRowsDSet = TableToModelDataSetXMLString(productsListDTable);

                // Main product
                BxPPSDataSet.ProductionOrdersDataTable mainproductListDTable = BxPPSDataSet.Me.NewProductionOrdersDataTable();
                mainProduct.SaveToDataTableWithAllProperties(mainproductListDTable);
                mainProductDSet = TableToModelDataSetXMLString(mainproductListDTable);

                // Parameters list
                parametersDSet = TableToModelDataSetXMLString(bookingParamsImport);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public Boolean PDCBookingCreateProcess(String bookingRowXML, String serialBatchTableXML, String materialQuantitiesTableXML, String productQuantitiesTableXML, String parametersTableXML, 
            out String message, out String pdcBookingCode, Boolean processNow)
        {
            return PDCBookingCreateProcessWithUDF(bookingRowXML, serialBatchTableXML, materialQuantitiesTableXML, productQuantitiesTableXML, parametersTableXML, null, 
                out message, out pdcBookingCode, processNow);
        }

        public Boolean PDCBookingCreateProcessWithUDF(String bookingRowXML, String serialBatchTableXML, String materialQuantitiesTableXML, String productQuantitiesTableXML, String parametersTableXML,
            IUDFArray udfKeysAndValues, out String message, out String pdcBookingCode, Boolean processNow)
        {
            try
            {
                BxPPSDataSet.PDCBookingRow pdcBooking = ImportXMLStringToTableRow<BxPPSDataSet.PDCBookingRow>(bookingRowXML);
                BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatch = ImportXMLStringToTable<BxPPSDataSet.PDCSerialBatchDataTable>(serialBatchTableXML);
                BxPPSDataSet.PDCMaterialQuantitiesDataTable pdcMaterialQuantities = ImportXMLStringToTable<BxPPSDataSet.PDCMaterialQuantitiesDataTable>(materialQuantitiesTableXML);
                BxPPSDataSet.PDCProductQuantitiesDataTable pdcProductQuantities = ImportXMLStringToTable<BxPPSDataSet.PDCProductQuantitiesDataTable>(productQuantitiesTableXML);
                BxPPSDataSet.PDCOperationParametersDataTable pdcOperationParameters = ImportXMLStringToTable<BxPPSDataSet.PDCOperationParametersDataTable>(parametersTableXML);

                BxDictionary<String, Object> udfKeysAndValuesV = new BxDictionary<String, Object>();
                if (udfKeysAndValues != null)
                {
                    for (int i = 0; i < udfKeysAndValues.Size(); i++)
                    {
                        IUDF udf = udfKeysAndValues.Get(i);
                        if (!udfKeysAndValuesV.ContainsKey(udf.Name))
                            udfKeysAndValuesV.Add(udf.Name, udf.Value);
                    }
                }

                if (processNow)
                {
                    return BLLModule.PDCBookingCreateAndProcess(DBConnectionParams, pdcBooking, pdcSerialBatch, pdcMaterialQuantities, 
                        pdcProductQuantities, pdcOperationParameters, udfKeysAndValuesV, out message, out pdcBookingCode);
                }
                else
                {
                    message = null;
                    BLLModule.PDCBookingAddStartJobIfNeeded(DBConnectionParams, pdcBooking, false);
                    pdcBookingCode = BLLModule.PDCBookingCreate(DBConnectionParams, pdcBooking, pdcSerialBatch, pdcMaterialQuantities, 
                        pdcProductQuantities, pdcOperationParameters, udfKeysAndValuesV);
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public Boolean PDCBookingCreateProcessMany(String bookingTableXML, String serialBatchTableXML, String materialQuantitiesTableXML, String productQuantitiesTableXML, String parametersTableXML,
            out String message, out String pdcBookingCodeList, Boolean processNow)
        {
            try
            {
                pdcBookingCodeList = "";
                BxPPSDataSet.PDCBookingDataTable pdcBooking = ImportXMLStringToTable<BxPPSDataSet.PDCBookingDataTable>(bookingTableXML);
                BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatch = ImportXMLStringToTable<BxPPSDataSet.PDCSerialBatchDataTable>(serialBatchTableXML);
                BxPPSDataSet.PDCMaterialQuantitiesDataTable pdcMaterialQuantities = ImportXMLStringToTable<BxPPSDataSet.PDCMaterialQuantitiesDataTable>(materialQuantitiesTableXML);
                BxPPSDataSet.PDCProductQuantitiesDataTable pdcProductQuantities = ImportXMLStringToTable<BxPPSDataSet.PDCProductQuantitiesDataTable>(productQuantitiesTableXML);
                BxPPSDataSet.PDCOperationParametersDataTable pdcOperationParameters = ImportXMLStringToTable<BxPPSDataSet.PDCOperationParametersDataTable>(parametersTableXML);


                pdcBookingCodeList = BLLModule.PDCBookingCreateMany(DBConnectionParams, pdcBooking, pdcSerialBatch, pdcMaterialQuantities,
                    pdcProductQuantities, pdcOperationParameters, true, processNow, out message);

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String ProductionOrderOperationGetByCode(String code)
        {
            try
            {
                BxPPSDataObjectSet.ProductionOrderOperationObjectRow prodOrderOperationV = BLLModule.ProdOrderOperationGetByCode(
                    DBConnectionParams, code, true);
                if (prodOrderOperationV == null)
                    return null;

                BxPPSDataSet.ProductionOrderOperationDataTable opDtable = BxPPSDataSet.Me.NewProductionOrderOperationDataTable();
                BxPPSDataSet.ProductionOrderOperationRow opDRow = opDtable.NewProductionOrderOperationRow();
                prodOrderOperationV.SaveToDataRowWithAllProperties(opDRow);
                opDtable.AddProductionOrderOperationRow(opDRow);

                return TableRowToModelDataSetXMLString(opDRow);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String ProductionOrderOperationsQueryByCodes(String[] codes)
        {
            try
            {
                BxPPSDataObjectSet.ProductionOrderOperationObjectList operations =
                    BLLModule.ProdOrderOperationsQueryByCodes(DBConnectionParams, new List<string>(codes));

                BxPPSDataSet.ProductionOrderOperationDataTable opDTable = BxPPSDataSet.Me.NewProductionOrderOperationDataTable();
                operations.SaveToDataTable(opDTable);

                return TableToModelDataSetXMLString(opDTable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        // PDCBookingGetByCode
        public String PDCBookingGetByCode(String code)
        {
            try
            {
                BxPPSDataSet.PDCBookingRow pdcrow = BLLModule.PDCBookingGetByCode(DBConnectionParams, code);
                return TableRowToModelDataSetXMLString(pdcrow);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public Boolean PDCBookingProcess(String pdcBookingRowXMLDSet, out String message)
        {
            try
            {
                BxPPSDataSet.PDCBookingRow pdcBooking = ImportXMLStringToTableRow<BxPPSDataSet.PDCBookingRow>(pdcBookingRowXMLDSet);
                BxCoreUtility.SetRowStateAddedOrModified(pdcBooking, true);

                return BLLModule.PDCBookingProcess(DBConnectionParams, pdcBooking, out message);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String PDCBookingGetLastForWorkCenter(String workCenterCode, String prodOrderOperationID)
        {

            try
            {
                BxPPSDataSet.PDCBookingRow pdcrow = BLLModule.PDCBookingGetLast(DBConnectionParams, workCenterCode, prodOrderOperationID, false);
                return TableRowToModelDataSetXMLString(pdcrow);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String PDCBookingGetLastForWorkCenterAndEmployee(String workCenterCode, String prodOrderOperationID, int employeeID)
        {

            try
            {
                BxPPSDataSet.PDCBookingRow pdcrow = BLLModule.PDCBookingGetLast(DBConnectionParams, workCenterCode, prodOrderOperationID, false, employeeID);
                return TableRowToModelDataSetXMLString(pdcrow);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }



        public String PDCBookingsQuery(String where, String orderBy)
        {

            try
            {
                BxPPSDataSet.PDCBookingDataTable pdcBookings = BLLModule.PDCBookingsQuery(DBConnectionParams, where, orderBy);
                return TableToModelDataSetXMLString(pdcBookings);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String AllocationsQueryForOperation(String operationID)
        {
            try
            {
                String whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn, operationID);
                String orderByClause = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn) + ", "
                    + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn);

                return AllocationsQuery(whereClause, orderByClause);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String AllocationsQueryForOperationAndWorkCenter(String operationID, String workCenterCode)
        {
            try
            {
                String whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn, operationID)
                    + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn, workCenterCode);
                String orderByClause = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn) + ", "
                    + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn);

                return AllocationsQuery(whereClause, orderByClause);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String AllocationsQuery(String where, String orderBy)
        {
            try
            {
                BxPPSDataSet.ResourceAllocationDataTable allocs = BLLModule.ResourceAllocationQuery(DBConnectionParams, where, orderBy);
                return TableToModelDataSetXMLString(allocs);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String PostingCodesGetAllowed(String lastBookingRowXML, double setupTimeInSeconds, double teardownTimeInSeconds)
        {
            try
            {
                BxPPSDataSet.PDCBookingRow lastBooking = ImportXMLStringToTableRow<BxPPSDataSet.PDCBookingRow>(lastBookingRowXML);

                List<BxPPSDataSet.VVPDCPostingCodeEnum> allowedV = BLLModule.PostingCodesGetAllowed(DBConnectionParams,
                    BxCoreUtility.DoubleToDecimal(setupTimeInSeconds), BxCoreUtility.DoubleToDecimal(teardownTimeInSeconds), lastBooking);

                // Format return value
                String res = "";
                foreach (BxPPSDataSet.VVPDCPostingCodeEnum element in allowedV)
                {
                    if (res.Length > 0)
                        res = res + ";";

                    res = res + (int)element;
                }

                return res;
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public Boolean BatchNumberExistsForItemCode(String batchNumber, String itemCode)
        {
            try
            {
                BxPPSDataSet.BatchNumbersRow bnrow = BLLModule.BatchNumberGet(DBConnectionParams, batchNumber, itemCode, false);
                return (bnrow != null);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public Boolean SerialNumberExistsForItemCode(String serialNumber, String itemCode)
        {
            try
            {
                BxPPSDataSet.SerialNumbersRow snrow = BLLModule.SerialNumberGet(DBConnectionParams, serialNumber, itemCode);
                return (snrow != null);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public void UserQueryCreateOrUpdate(String name, String sql, String queryCategoryName, Boolean overwriteIfExists)
        {
            try
            {
                int queryCategoryID = BLLModule.QueryCategoriesAdd(DBConnectionParams, queryCategoryName);

                if (!BLLModule.UserQueriesExists(DBConnectionParams, name, queryCategoryID) || overwriteIfExists)
                    BLLModule.UserQueriesCreateOrUpdate(DBConnectionParams, name, sql, queryCategoryID);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String PrintLabelBasedOnBooking(String reportFilename, String printerName, String pdcBookingCode, Int32 labelCount)
        {
            CrystalDecisions.CrystalReports.Engine.ReportDocument rpt = null;
            try
            {
                rpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                rpt.Load(reportFilename);

                rpt.PrintOptions.PrinterName = printerName;
                rpt.PrintOptions.PaperOrientation = CrystalDecisions.Shared.PaperOrientation.Portrait;

                // Set paramters to connection
                String dbServer = this.DBConnectionParams.Server;
                String database = this.DBConnectionParams.CompanyDB;

                foreach (CrystalDecisions.CrystalReports.Engine.Table table in rpt.Database.Tables)
                {
                    if (table.LogOnInfo.ConnectionInfo.UserID != null)
                    {
                        table.LogOnInfo.ConnectionInfo.ServerName = dbServer;
                        table.LogOnInfo.ConnectionInfo.DatabaseName = database;
                    }
                }

                rpt.SetDatabaseLogon(DBConnectionParams.SAUser, DBConnectionParams.SAPassword, DBConnectionParams.Server, 
                    DBConnectionParams.CompanyDB, true);

                // Get the needed data
                BxPPSDataSet.PDCProductQuantitiesDataTable pdcproducts = BLLModule.PDCProductQuantitiesQueryByBookingCode(DBConnectionParams, pdcBookingCode);
                BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatch = BLLModule.PDCSerialBatchQueryForPDCBookingCode(DBConnectionParams, pdcBookingCode, false, true);

                // User data, for things not available anywhere else, in this case Quantity to print
                BxPPSDataSet.ReportUserDataDataTable userDTable = BxPPSDataSet.Me.NewReportUserDataDataTable();
                for (int i = 1; i <= labelCount; i++)
                {
                    BxPPSDataSet.ReportUserDataRow rurow = userDTable.NewReportUserDataRow();
                    rurow.Code = i.ToString();
                    rurow.Name = pdcBookingCode;
                    userDTable.AddReportUserDataRow(rurow);
                }

                // Build model dataset
                BxPPSDataSetModel dsmodel = new BxPPSDataSetModel();

                Util.CopyTableToModelTable(pdcproducts, dsmodel.PDCProductQuantities);
                Util.CopyTableToModelTable(pdcSerialBatch, dsmodel.PDCSerialBatch);
                Util.CopyTableToModelTable(userDTable, dsmodel.ReportUserData);

                rpt.SetDataSource(dsmodel);

                try
                {
                    // Fill parameters
                    foreach (CrystalDecisions.Shared.ParameterField param in rpt.ParameterFields)
                    {
                        if (param.Name == PARAM_PDCBookingCode)
                        {
                            CrystalDecisions.Shared.ParameterDiscreteValue pdcBCParamValue = new CrystalDecisions.Shared.ParameterDiscreteValue();
                            pdcBCParamValue.Value = pdcBookingCode;
                            param.CurrentValues = new CrystalDecisions.Shared.ParameterValues();
                            param.CurrentValues.Add(pdcBCParamValue);
                        }

                        if (param.Name == PARAM_LabelCount)
                        {
                            CrystalDecisions.Shared.ParameterDiscreteValue pdlabelCountParamValue = new CrystalDecisions.Shared.ParameterDiscreteValue();
                            pdlabelCountParamValue.Value = labelCount;
                            param.CurrentValues = new CrystalDecisions.Shared.ParameterValues();
                            param.CurrentValues.Add(pdlabelCountParamValue);
                        }
                    }

                    PrintThreadRunner runner = new PrintThreadRunner(rpt, 1, this);
                    Thread t = new Thread(() => { try { runner.Work(); } catch (Exception) { } });  // Work has logged it
                    t.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
                    t.Start();
                    
                    return "";  // empty means all went ok.
                }
                catch (Exception ex)
                {
                    rpt.Close();
                    UnfoldExceptionTextAndLog(ex);
                    return "Print Error: " + ex.Message;
                }
            }
            catch (Exception ex)
            {
                if (rpt != null)
                    rpt.Close();
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String PrintReportWithParameters(String reportFilename, String printerName, Int32 copyNumber, String[] reportParameters)
        {
            CrystalDecisions.CrystalReports.Engine.ReportDocument rpt = null;
            try
            {
                // Change array to dictionary
                BxDictionary<String, String> reportParametersV = new BxDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < reportParameters.Length / 2; i++)
                {
                    reportParametersV.Add(reportParameters[i*2], reportParameters[i*2+1]);
                }
              
                // Load Report
                rpt = new CrystalDecisions.CrystalReports.Engine.ReportDocument();
                rpt.Load(reportFilename);

                rpt.PrintOptions.PrinterName = printerName;
                rpt.PrintOptions.PaperOrientation = CrystalDecisions.Shared.PaperOrientation.Portrait;

                // Set paramters to connection
                String dbServer = this.DBConnectionParams.Server;
                String database = this.DBConnectionParams.CompanyDB;

                foreach (CrystalDecisions.CrystalReports.Engine.Table table in rpt.Database.Tables)
                {
                    if (table.LogOnInfo.ConnectionInfo.UserID != null)
                    {
                        table.LogOnInfo.ConnectionInfo.ServerName = dbServer;
                        table.LogOnInfo.ConnectionInfo.DatabaseName = database;
                    }
                }

                rpt.SetDatabaseLogon(DBConnectionParams.SAUser, DBConnectionParams.SAPassword, DBConnectionParams.Server,
                    DBConnectionParams.CompanyDB, true);

                try
                {

                    // Fill parameters in report
                    foreach (CrystalDecisions.Shared.ParameterField param in rpt.ParameterFields)
                    {
                        String val;
                        if (reportParametersV.TryGetValue(param.Name, out val))
                        {
                            CrystalDecisions.Shared.ParameterDiscreteValue paramValue = new CrystalDecisions.Shared.ParameterDiscreteValue();
                            paramValue.Value = val;
                            param.CurrentValues = new CrystalDecisions.Shared.ParameterValues();
                            param.CurrentValues.Add(paramValue);
                        }
                    }

                    // Print the report
                    PrintThreadRunner runner = new PrintThreadRunner(rpt, copyNumber, this);
                    runner.Work();

                    return "";  // empty means all went ok.
                }
                catch (Exception ex)
                {
                    rpt.Close();
                    UnfoldExceptionTextAndLog(ex);
                    return "Print Error: " + ex.Message;
                }
            }
            catch (Exception ex)
            {
                if (rpt != null)
                    rpt.Close();
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        protected static String theStaticIDTest = null;

        public String GetInstanceIDTest()
        {
            if (myInstanceIDTest == null)
                myInstanceIDTest = Guid.NewGuid().ToString();
            if (theStaticIDTest == null)
                theStaticIDTest = Guid.NewGuid().ToString();

            return theStaticIDTest + ", " + myInstanceIDTest;
        }

        /// <summary>
        /// Helper class to work with PrintToPrinter() function (can only be called in a different thread).
        /// </summary>
        protected class PrintThreadRunner
        {
            public PrintThreadRunner(CrystalDecisions.CrystalReports.Engine.ReportDocument report, int copyNumber, BXPPSPDCCOM pdcCOM)
            {
                myReport = report;
                myCopyNumber = copyNumber;

                myPDCCOM = pdcCOM;
            }

            public void Work()
            {
                try
                {
                    myReport.PrintToPrinter(myCopyNumber, true, 0, 0);

                    // We don't know exactly when everything is printed. If not all collected... printing does not work.
                    System.GC.Collect();
                    System.GC.WaitForPendingFinalizers();
                    System.GC.Collect();
                }
                catch (Exception ex)
                {
                    myPDCCOM.UnfoldExceptionTextAndLog(ex);
                    throw new Exception(ex.Message, ex);
                }
                finally
                {
                    // Dispose report object after work is done.
                    myReport.Close();
                }
            }

            private CrystalDecisions.CrystalReports.Engine.ReportDocument myReport;
            private int myCopyNumber;
            private BXPPSPDCCOM myPDCCOM;
        }



        public String QualityAssuranceGetParametersForManufacturingOperation(String operationCode)
        {
            try
            {
                BxPPSDataSet.ManufacturingOperationRow manufOperation = BLLModule.ManufacturingOperationGetByItemCode(DBConnectionParams, operationCode, false, false, true);
                if (manufOperation == null)
                    return null;

                // Just select quality-assurance parameters
                BxPPSDataSet.ManufacturingOperationParametersDataTable param = BxPPSDataSet.Me.NewManufacturingOperationParametersDataTable();
                foreach (BxPPSDataSet.ManufacturingOperationParametersRow mop in manufOperation.Parameters)
                {
                    if (mop.QualityAssurance)
                    {
                        param.ImportRow(mop);
                    }
                }

                // For lists
                BLLModule.ManufacturingOperationParametersLoadTransientFields(DBConnectionParams, param);

                // To model and string
                return TableToModelDataSetXMLString(param);

            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String QualityAssuranceGetParametersForProductionOrderOperationLine(String prodOrderOperationID)
        {
            try
            {
                BxPPSDataSet.ProductionOrderOperationParametersDataTable param = BLLModule.ProdOrderOperationParametersQueryByObjEntry(DBConnectionParams, prodOrderOperationID);
                BxPPSDataSet.ProductionOrderOperationParametersDataTable res = BxPPSDataSet.Me.NewProductionOrderOperationParametersDataTable();
                foreach (BxPPSDataSet.ProductionOrderOperationParametersRow pop in param)
                {
                    if (pop.QualityAssurance)
                    {
                        res.ImportRow(pop);
                    }
                }

                // Set the transient fields
                BLLModule.ProdOrderOperationParametersLoadTransientFields(DBConnectionParams, res);

                // To model and string
                return TableToModelDataSetXMLString(res);

            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public void QualityAssuranceSaveParameterValuesWithHead(String qaParamsTableXML, String qaParamsTableHeadXML)
        {
            try
            {
                BxPPSDataSet.QualityAssuranceJournalDataTable param = ImportXMLStringToTable<BxPPSDataSet.QualityAssuranceJournalDataTable>(qaParamsTableXML);
                BxPPSDataSet.QualityAssuranceJournalHeadDataTable head = ImportXMLStringToTable<BxPPSDataSet.QualityAssuranceJournalHeadDataTable>(qaParamsTableHeadXML);

                BLLModule.QualityAssuranceJournalAdd(DBConnectionParams, head, param);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public void QualityAssuranceSaveParameterValues(String qaParamsTableXML)
        {
            try
            {
                BxPPSDataSet.QualityAssuranceJournalDataTable qaParams = ImportXMLStringToTable<BxPPSDataSet.QualityAssuranceJournalDataTable>(qaParamsTableXML);

                BLLModule.QualityAssuranceJournalAdd(DBConnectionParams, qaParams);

            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }


        public String ExecuteSQLScalar(String sql)
        {
            try
            {
                return BLLModule.ExecuteSQLScalar(DBConnectionParams, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String ExecuteSQLQuery(String sql)
        {
            try
            {
                return BLLModule.ExecuteSQLQueryXML(DBConnectionParams, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String ExecuteSQLCommand(String sql)
        {
            try
            {
                return BLLModule.ExecuteSQLCommand(DBConnectionParams, sql);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        public String OperationParameterTypesQueryAll()
        {
            try
            {
                BxPPSDataSet.OperationParameterTypesDataTable dtable = BLLModule.OperationParameterTypesQueryAll(DBConnectionParams);
                return TableToModelDataSetXMLString(dtable);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        /// <summary>
        /// Gets the next sequenceNumber from the CPDCSEQ-sequence table.
        /// </summary>
        /// <returns>next number</returns>
        public int GetNextPDCSequenceNumber()
        {
            if (myCPDCSequence == null)
            {
                myCPDCSequence = new BxADONETSequenceService(DBConnectionParams, SEQ_CPDC);
                myCPDCSequence.SetUpSequence();
            }

            return (int)myCPDCSequence.SequenceToLong(myCPDCSequence.GetNextNumber());
        }

        public int GetNextSequenceNumber(String sequenceName)
        {
            if (!mySequenceCache.ContainsKey(sequenceName))
            {
                mySequenceCache.Add(sequenceName, new BxADONETSequenceService(DBConnectionParams, sequenceName));
                mySequenceCache[sequenceName].SetUpSequence();
            }

            return (int)mySequenceCache[sequenceName].SequenceToLong(mySequenceCache[sequenceName].GetNextNumber());
        }



        private TxLicenseCheckerUtil TheLicenseCheckerStatic
        {
            get
            {
                if (myLicenseCheckerStatic == null)
                {
                    try
                    {
                        if (DBConnectionParams == null)
                            throw new Exception("DBConnectionParams not initialized yet");

                        myLicenseCheckerStatic = new TxLicenseCheckerUtil(DBConnectionParams);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(UnfoldExceptionTextAndLog(ex));
                    }
                }
                return myLicenseCheckerStatic;
            }
        }

        public void LicensingInitialize()
        {
            try
            {
                if (DBConnectionParams == null)
                    throw new Exception("DBConnectionParams not initialized yet");

                myLicenseChecker = new TxLicenseCheckerUtil(DBConnectionParams);
            }
            catch (Exception ex)
            {
                throw new Exception(UnfoldExceptionTextAndLog(ex));
            }
        }

        private void CheckIfLicensingInitialized()
        {
            if (myLicenseChecker == null)
                throw new Exception("Licensing not initialized, call LicensingInitialize() first");
        }

        private TxLicenseCheckerUtil GetLicenseChecker(bool staticChecker)
        {
            if (staticChecker)
            {
                return TheLicenseCheckerStatic;
            }
            else
            {
                CheckIfLicensingInitialized();
                return myLicenseChecker;
            }
        }

        public String LicensingGetHardwareKeyForMachine()
        {
            return LicensingGetHardwareKeyForMachineStatic(false);
        }

        public String LicensingGetHardwareKeyForMachineStatic(bool staticChecker)
        {
            return GetLicenseChecker(staticChecker).HardwareInfo.HardwareKey;
        }

        public Boolean LicensingCheckModuleTagForTerminal(String[] moduleTokenList, String terminalCode)
        {
            return LicensingCheckModuleTagForTerminalStatic(moduleTokenList, terminalCode, false);
        }

        public Boolean LicensingCheckModuleTagForTerminalStatic(String[] moduleTokenList, String terminalCode, bool staticChecker)
        {
            return true;
        }

        public Boolean LicensingCheckModuleTagForServer(String[] moduleTokenList)
        {
            return LicensingCheckModuleTagForServerStatic(moduleTokenList, false);
        }

        public Boolean LicensingCheckModuleTagForServerStatic(String[] moduleTokenList, bool staticChecker)
        {
            return true;
        }

        public Boolean LicensingCheckModuleTagForEmployee(String[] moduleTokenList, Int32 employeeID)
        {
            return LicensingCheckModuleTagForEmployeeStatic(moduleTokenList, employeeID, false);
        }

        public Boolean LicensingCheckModuleTagForEmployeeStatic(String[] moduleTokenList, Int32 employeeID, bool staticChecker)
        {
            return true;
        }
        

        public ILicenseSetArray LicensingGetActiveLicensesForServer()
        {
            return LicensingGetActiveLicensesForServerStatic(false);
        }

        public ILicenseSetArray LicensingGetActiveLicensesForServerStatic(bool staticChecker)
        {
            List<TxDataSet.LicenseSetsRow> licensesetList = GetLicenseChecker(staticChecker).GetActiveLicensesForServer();

            LicenseSetArray licenses = new LicenseSetArray();
            foreach (TxDataSet.LicenseSetsRow ls in licensesetList)
            {
                licenses.Add(new LicenseSet(ls));
            }

            return licenses;
        }


        public IUserLicenseArray LicensingGetAllocationsForServer()
        {
            return LicensingGetAllocationsForServerStatic(false);
        }

        public IUserLicenseArray LicensingGetAllocationsForServerStatic(bool staticChecker)
        {
            List<TxDataSet.UserLicenseRow> allocations = GetLicenseChecker(staticChecker).GetAllocationsForServer();
            IUserLicense[] res = new IUserLicense[allocations.Count];
            int i = 0;
            foreach (TxDataSet.UserLicenseRow userLic in allocations)
            {
                res[i] = new UserLicense(userLic);
                i++;
            }

            return new UserLicenseArray(res);
        }


        ////
        //// ILicenseSet (Dataset)
        ////
        [Guid("2A672BA8-21AD-4de3-8427-0A24EF90CB9E")]
        [ClassInterface(ClassInterfaceType.None)]
        public class LicenseSet : ILicenseSet
        {
            protected TxDataSet.LicenseSetsRow myLicenseSet;

            public string Code
            {
                get { return myLicenseSet.Code; }
            }

            public string Name
            {
                get { return myLicenseSet.Name; }
            }

            public string Description
            {
                get { return myLicenseSet.Description; }
            }

            public Int32 NumberOfUsers
            {
                get { return myLicenseSet.NumberOfUsers; }
            }

            public Int32 AllocatedUsersCount
            {
                get { return myLicenseSet.AllocatedUsersCountTrans; }
            }

            public Int32 NumberOfEmployees
            {
                get { return myLicenseSet.NumberOfEmployees; }
            }

            public Int32 AllocatedEmployeesCount
            {
                get { return myLicenseSet.AllocatedEmployeesCountTrans; }
            }

            public Int32 NumberOfTerminals
            {
                get { return myLicenseSet.NumberOfTerminals; }
            }

            public Int32 AllocatedTerminalsCount
            {
                get { return myLicenseSet.AllocatedTerminalsCountTrans; }
            }



            public LicenseSet()
            {
            }

            public LicenseSet(TxDataSet.LicenseSetsRow licenseSet) : this()
            {
                myLicenseSet = licenseSet;
            }
        }


        ////
        //// UDF Array
        ////

        [Guid("CA740706-8A11-4bc0-987A-F0A90EE738BF")]
        [ClassInterface(ClassInterfaceType.None)]
        public class UDFArray : SimpleArray, IUDFArray
        {
            public IUDF Get(Int32 index)
            {
                return (IUDF)base.Get(index);
            }

            public void Add(IUDF value)
            {
                base.Add(value);
            }

            public UDFArray()
                : base()
            {
            }

            public UDFArray(IUDF[] elements)
                : base(elements)
            {
            }
        }

        [Guid("EE13EE52-2693-493c-8012-447583D12068")]
        [ClassInterface(ClassInterfaceType.None)]
        public class LicenseSetArray : SimpleArray, ILicenseSetArray
        {
            public ILicenseSet Get(Int32 index)
            {
                return (ILicenseSet)base.Get(index);
            }

            public void Add(ILicenseSet value)
            {
                base.Add(value);
            }

            public LicenseSetArray()
                : base()
            {
            }

            public LicenseSetArray(ILicenseSet[] elements)
                : base(elements)
            {
            }
        }


        ///////

        [Guid("CA11CCE5-6776-40ad-9082-D5819EE2EB89")]
        public class UserLicense : IUserLicense
        {
            private TxDataSet.UserLicenseRow myRow;

            public string Code
            {
                get { return myRow.Code; }
            }

            public string Name
            {
                get { return myRow.Name; }
            }

            public Int32 EmployeeID
            {
                get { return myRow.EmployeeID; }
            }

            public string TerminalCode
            {
                get { return myRow.TerminalCode; }
            }

            public string UserName
            {
                get { return myRow.UserName; }
            }

            public string LicenseSetName
            {
                get { return myRow.LicenseSetName; }
            }

            public UserLicense(TxDataSet.UserLicenseRow row)
            {
                myRow = row;
            }
        }

        [ClassInterface(ClassInterfaceType.None)]
        [Guid("CBDF12EA-9789-406c-BBCE-A7DF046F3C56")]
        public class UserLicenseArray : SimpleArray, IUserLicenseArray
        {
            public IUserLicense Get(Int32 index)
            {
                return (IUserLicense)base.Get(index);
            }

            public void Add(IUserLicense value)
            {
                base.Add(value);
            }

            public UserLicenseArray()
                : base()
            {
            }

            public UserLicenseArray(IUserLicense[] elements)
                : base(elements)
            {
            }
        }


        /* TERMINALS */
        [Guid("CF1D7030-9D5D-4c4e-A2D2-05E0073A0FE8")]
        public class LicenseTerminals : ILicenseTerminals
        {
            private TxDataSet.LicenseTerminalsRow myRow;

            public string Code
            {
                get { return myRow.Code; }
            }

            public string Name
            {
                get { return myRow.Name; }
            }

            public string IPAddress
            {
                get { return myRow.IPAddress; }
            }

            public string Comment
            {
                get { return myRow.Comment; }
            }

            public LicenseTerminals(TxDataSet.LicenseTerminalsRow row)
            {
                myRow = row;
            }
        }

        [ClassInterface(ClassInterfaceType.None)]
        [Guid("5F4337DC-534A-41b5-A118-17EE12D76C1D")]
        public class LicenseTerminalsArray : SimpleArray, ILicenseTerminalsArray
        {
            public ILicenseTerminals Get(Int32 index)
            {
                return (ILicenseTerminals)base.Get(index);
            }

            public void Add(ILicenseTerminals value)
            {
                base.Add(value);
            }

            public LicenseTerminalsArray()
                : base()
            {
            }

            public LicenseTerminalsArray(ILicenseTerminals[] elements)
                : base(elements)
            {
            }
        }

        /* Terminals - END */


        public ILicenseTerminalsArray LicensingGetTerminalList()
        {
            return LicensingGetTerminalListStatic(false);
        }

        public ILicenseTerminalsArray LicensingGetTerminalListStatic(bool staticChecker)
        {
            TxDataSet.LicenseTerminalsDataTable lt = GetLicenseChecker(staticChecker).GetTerminalList();
            ILicenseTerminals[] res = new ILicenseTerminals[lt.Count];
            int i = 0;
            foreach (TxDataSet.LicenseTerminalsRow ltr in lt.Rows)
            {
                res[i] = new LicenseTerminals(ltr);
                i++;
            }

            return new LicenseTerminalsArray(res);
        }


        public interface ISimpleArray
        {
            Int32 Size();
            void Clear();
        }

        ///
        /// Basic array wrapper.
        /// All method parameters and returns value have to be of a supported type of interface. 
        ///
        public class SimpleArray : ISimpleArray
        {
            public SimpleArray()
                : this(null)
            {
            }

            public SimpleArray(object[] elements)
            {
                myElements = new List<object>();

                if (elements != null)
                    myElements.AddRange(elements);
            }

            public Int32 Size()
            {
                return myElements.Count;
            }

            public void Clear()
            {
                myElements.Clear();
            }

            public object Get(Int32 index)
            {
                return myElements[index];
            }

            public void Add(object value)
            {
                myElements.Add(value);
            }

            private List<object> myElements;
        }

        /* For UDF support. */
        [Guid("32D341D8-27C6-4cf9-B2BC-DA044771050A")]
        [ClassInterface(ClassInterfaceType.None)]
        public class UDF : IUDF
        {
            public string Name { get { return myName; } set { myName = value; } }
            public object Value { get { return myValue; } set { myValue = value; } }
            public UDF() { }
            public UDF(string name, object value)
            {
                myName = name;
                myValue = value;
            }

            protected string myName;
            protected object myValue;
        }
    }
}
