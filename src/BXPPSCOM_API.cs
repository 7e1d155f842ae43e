/*
 * Defines the COM contract of the library. The main interface, IBXPPSPDCCOM, assigns an explicit
 * DispId to each method, so script clients bind to fixed dispatch numbers. Smaller interfaces
 * describe license sets, terminals, user licenses and user-defined fields. Most data crosses the
 * boundary as strings, which the note further down requires to be ASCII XML, along with primitive
 * arrays, and outcomes come back as return values or out parameters. Licensing queries instead
 * return array interfaces that share one Get, Add, Size and Clear shape. Each interface carries a
 * fixed Guid rather than a generated one.
 */
using System;
using System.Runtime.InteropServices;


namespace BXPPSCOM {
    //Note that these cannot be overloading functions
    //because of VBScript having no method overloading options.
    [Guid("468D48E8-E98E-4bcd-85AE-3550808CD9E2")]
    public interface IBXPPSPDCCOM
    {
        /// <summary>
        /// DispIds are set explicitly, so declaration order does not decide dispatch numbers. The
        /// set runs from 1 to 71 with each number used once, although 46, 70 and 71 are declared
        /// out of sequence. Any new member needs an unused number.
        /// </summary>
        [DispId(1)]
        string GetVersion();

        //For Testing purposes
        [DispId(2)]
        string GetInstanceIDTest();

        //--------------------------------------------------
        // Initialization methods
        //--------------------------------------------------

        [DispId(3)]
        void InitializeConnection(string server, string companyDB,
                                string username, string password, string language,
                                string saUser, string saPassword, bool useReadUncommittedIsolationLevelWhenPossible);

        //--------------------------------------------------
        // PDCBooking table methods
        // IMPORTANT! XML strings HAVE TO BE in ASCII
        // for this to work with VBScript
        //--------------------------------------------------
        [DispId(4)]
        string PDCBookingsQueryOpenJobsByEmployeeID(int employeeID);

        [DispId(5)]
        string PDCBookingsQuery(string where, string orderby);

        [DispId(6)]
        string PDCBookingGetByCode(string code);

        /// <summary>
        /// Returns its outcome in two parts: a bool result and the text in message.
        /// PDCBookingCreateProcess and its siblings follow the same pattern.
        /// </summary>
        [DispId(7)]
        bool PDCBookingProcess(string pdcBookingRowXMLDSet,
                               out string message);

        [DispId(8)]
        string PDCBookingCreate(string pdcBookingRowsAndTables);

        /// <summary>
        /// Setup and teardown times are doubles in seconds, so fractional values such as 1.5 are
        /// allowed.
        /// </summary>
        [DispId(9)]
        string PostingCodesGetAllowed(string lastBookingRowXML,
                                        double setupTimeInSeconds, double teardownTimeInSeconds);

        [DispId(10)]
        string PDCBookingGetLastForWorkCenter(string workCenterCode, string prodOrderOperationID);

        //--------------------------------------------------
        // Allocation Table methods
        //--------------------------------------------------
        [DispId(11)]
        string AllocationGetByCode(string code);

        [DispId(12)]
        string AllocationsQuery(string where, string orderby);

        //--------------------------------------------------
        // ProductionOrderOperation Table methods
        //--------------------------------------------------
        [DispId(13)]
        string ProductionOrderOperationGetByCode(string code);

        //--------------------------------------------------
        // Important Method for PDC Bookings
        //--------------------------------------------------
        [DispId(14)]
        void BookingGetRequiredMaterialsAndProducts(string pdcBookingRowXMLDSet, string prodOrderLineForOperationDSet,
            out string materialRowsDSet, out string productRowsDSet, out string mainProductDSet, out string parametersDSet);

        [DispId(15)]
        string ProdOrderLineGetByObjEntry(string productionOrderOperationID);

        [DispId(16)]
        string PDCBookingRowInitialize(string allocRowDSet, string prodOrderLineForOperDSet);

        /// <summary>
        /// Has two siblings. DispId 58 takes a whole booking table and returns a list of codes
        /// instead of one code. DispId 61 inserts an IUDFArray before the out parameters. Because
        /// the argument positions differ, a call cannot be switched between them without reordering
        /// its arguments.
        /// </summary>
        [DispId(17)]
        bool PDCBookingCreateProcess(string bookingRowXML, string serialBatchTableXML,
            string materialQuantitiesTableXML, string productQuantitiesTableXML, string parametersTableXML,
            out string message, out string pdcBookingCode, bool processNow);

        //---------------------------------------------------
        [DispId(18)]
        string ResourceAllocationsQueryNotStartedForWorkCenter(
            DateTime beginDate, string workCenter, string operationCode);

        [DispId(19)]
        string ResourceAllocationQueryAllForWorkCenterAndDay(
            DateTime day, string workCenter);

        /// <summary>
        /// Array parameters such as int[] here and string[] below are marshalled to COM as
        /// SAFEARRAYs by default.
        /// </summary>
        [DispId(20)]
        string ProductionOrdersQueryByDocEntries(int[] docEntries);

        [DispId(21)]
        string ItemsQueryByCodes(string[] itemCodes);

        [DispId(22)]
        bool BatchNumberExistsForItemCode(string batchNumber, string itemCode);

        [DispId(23)]
        bool SerialNumberExistsForItemCode(string serialNumber, string itemCode);

        [DispId(24)]
        string EmployeeGetByEmployeeID(int employeeID);

        [DispId(25)]
        string WorkCenterGetByCode(string workCenterCode);

        [DispId(26)]
        string WorkCenterQueryAllForPDC();

        [DispId(27)]
        string PrintLabelBasedOnBooking(string reportFilename, string printerName,
            string pdcBookingCode, int labelCount);

        [DispId(28)]
        string OperationParameterTypesQueryAll();

        [DispId(29)]
        string QualityAssuranceGetParametersForProductionOrderOperationLine(
            string prodOrderOperationID);

        [DispId(30)]
        string QualityAssuranceGetParametersForManufacturingOperation(
            string operationCode);

        [DispId(31)]
        void QualityAssuranceSaveParameterValues(string qaParamsTableXML);

        [DispId(32)]
        string ExecuteSQLScalar(string sql);

        [DispId(33)]
        string ExecuteSQLQuery(string sql);

        [DispId(34)]
        string ExecuteSQLCommand(string sql);

        [DispId(35)]
        int GetNextPDCSequenceNumber();

        [DispId(36)]
        int GetNextSequenceNumber(string sequenceName);

        [DispId(37)]
        string GetDBType_MSSQL2005();

        [DispId(38)]
        string GetDBType_MSSQL2008();

        /// <summary>
        /// Repeats the eight parameters of InitializeConnection in the same order and appends
        /// dbType as a string. Callers of the older method can therefore move to this one by adding
        /// one argument.
        /// </summary>
        [DispId(39)]
        void InitializeConnectionWithDBType(string server, string companyDB,
                                string username, string password, string language,
                                string saUser, string saPassword, bool useReadUncommittedIsolationLevelWhenPossible,
                                string dbType);

        [DispId(40)]
        string AllocationsQueryForOperation(string operationID);

        [DispId(41)]
        string AllocationsQueryForOperationAndWorkCenter(string operationID, string workCenterCode);

        [DispId(42)]
        string ProductionOrderOperationsQueryByCodes(string[] codes);

        [DispId(43)]
        string ProdOrderLinesQueryByDocEntry(int docEntry);

        [DispId(44)]
        string WorkCenterQueryForFeature(string featureCode);

        [DispId(45)]
        string WorkCenterQueryForOperationID(string operationID);

        /// <summary>
        /// Unlike the query methods around it, this returns an int rather than a string. The
        /// operationIDsToExclude array narrows which operations it considers.
        /// </summary>
        [DispId(47)]
        int PDCBookingBreakActiveForEmployeeID(int employeeID, string[] operationIDsToExclude);

        [DispId(48)]
        string PDCBookingsQueryLastPDCBookingsByEmployeeID(int employeeID, int number);

        [DispId(49)]
        string WorkCenterQueryAllocatedForOperationID(string operationID);

        [DispId(50)]
        string WorkCentersQueryByCodes(string[] codes);

        [DispId(51)]
        string ProductionOrderOperationResourceRequirementsQueryForOperationID(
            string operationID);

        //----------------------------------------------
        // UserQuery Table methods
        //----------------------------------------------
        //Create new stored query or overwrite an existing query.
        //Stored queries are available through the API
        //or in the Web UI in the Ad Hoc Query page.
        //There are no stored query creating options in the
        //desktop application for end users. The queries are created
        //through the API or manually in the database.
        [DispId(46)]
        void UserQueryCreateOrUpdate(string name, string sql, string queryCategoryName,
            bool overwriteIfExists);

        /// <summary>
        /// Takes DispId 70 although it is declared before the licensing methods numbered 52 to 57.
        /// Dispatch uses the number, not the position.
        /// </summary>
        [DispId(70)]
        void LicensingInitialize();

        [DispId(71)]
        string LicensingGetHardwareKeyForMachine();

        /// <summary>
        /// The module-tag checks take a list of tokens and answer with a single bool. They come in
        /// three scopes: employee (52), terminal (56) and server (57).
        /// </summary>
        [DispId(52)]
        bool LicensingCheckModuleTagForEmployee(
            string[] moduleTokenList, int employeeID);

        /// <summary>
        /// Licensing queries return the array interfaces defined below rather than XML strings.
        /// Callers walk the result with Get and Size instead of parsing it.
        /// </summary>
        [DispId(53)]
        ILicenseSetArray LicensingGetActiveLicensesForServer();

        [DispId(54)]
        IUserLicenseArray LicensingGetAllocationsForServer();

        [DispId(55)]
        ILicenseTerminalsArray LicensingGetTerminalList();
        
        [DispId(56)]
        bool LicensingCheckModuleTagForTerminal(
            string[] moduleTokenList, string terminalCode);

        [DispId(57)]
        bool LicensingCheckModuleTagForServer(string[] moduleTokenList);

        /// <summary>
        /// The plural form of DispId 17. The single booking row becomes bookingTableXML, and the
        /// single code out parameter becomes pdcBookingCodeList.
        /// </summary>
        [DispId(58)]
        bool PDCBookingCreateProcessMany(string bookingTableXML,
            string serialBatchTableXML, string materialQuantitiesTableXML,
            string productQuantitiesTableXML, string parametersTableXML,
            out string message, out string pdcBookingCodeList, bool processNow);

        [DispId(59)]
        void QualityAssuranceSaveParameterValuesWithHead(string qaParamsTableXML,
            string qaParamsTableHeadXML);

        [DispId(60)]
        string PrintReportWithParameters(string reportFilename, 
            string printerName, int copyNumber, string[] reportParameters);

        /// <summary>
        /// The only member that takes an interface-typed argument. Its name/value pairs come from
        /// IUDF objects gathered in an IUDFArray.
        /// </summary>
        [DispId(61)]
        bool PDCBookingCreateProcessWithUDF(string bookingRowXML, string serialBatchTableXML,
            string materialQuantitiesTableXML, string productQuantitiesTableXML, string parametersTableXML,
            IUDFArray udfKeysAndValues,
            out string message, out string pdcBookingCode, bool processNow);

        [DispId(62)]
        string PDCBookingGetLastForWorkCenterAndEmployee(string workCenterCode, string prodOrderOperationID, int employeeID);

        /// <summary>
        /// DispIds 63 to 69 mirror 71 and 52 to 57 one for one, each with a trailing bool
        /// staticChecker. LicensingInitialize has no such counterpart.
        /// </summary>
        [DispId(63)]
        string LicensingGetHardwareKeyForMachineStatic(bool staticChecker);

        [DispId(64)]
        bool LicensingCheckModuleTagForEmployeeStatic(
            string[] moduleTokenList, int employeeID, bool staticChecker);

        [DispId(65)]
        ILicenseSetArray LicensingGetActiveLicensesForServerStatic(bool staticChecker);

        [DispId(66)]
        IUserLicenseArray LicensingGetAllocationsForServerStatic(bool staticChecker);

        [DispId(67)]
        ILicenseTerminalsArray LicensingGetTerminalListStatic(bool staticChecker);
        
        [DispId(68)]
        bool LicensingCheckModuleTagForTerminalStatic(
            string[] moduleTokenList, string terminalCode, bool staticChecker);

        [DispId(69)]
        bool LicensingCheckModuleTagForServerStatic(string[] moduleTokenList, bool staticChecker);
    }

    /// <summary>
    /// No InterfaceType attribute is given, so this interface and the others are exposed as dual
    /// interfaces by default. Here every property is get-only.
    /// </summary>
    [Guid("5D4344CC-F99D-4d87-9D3A-BA20DA2A9EF5")]
    public interface ILicenseSet
    {

        string Code { get; }

        string Name { get; }

        string Description { get; }
        
        /// <summary>
        /// The counts form three pairs, for users, employees and terminals, each a Number value and
        /// an Allocated value. The interface itself enforces no relation between the two.
        /// </summary>
        int NumberOfUsers { get; }
        
        int AllocatedUsersCount { get; }
        
        int NumberOfEmployees { get; }
        
        int AllocatedEmployeesCount { get; }

        int NumberOfTerminals { get; }
        
        int AllocatedTerminalsCount { get; }
        
    }

    /// <summary>
    /// The Get, Add, Size and Clear shape is repeated by all four array interfaces in this file.
    /// Valid indexes for Get are not stated here.
    /// </summary>
    [Guid("E85F7A33-19FC-4a6a-9DA3-ADCAD2334839")]
    public interface ILicenseSetArray
    {
        ILicenseSet Get(int index);

        void Add(ILicenseSet value);

        int Size();

        void Clear();
    }

    [Guid("A7722D9C-327B-4f12-AFF5-BA21B9B0A8ED")]
    public interface ILicenseTerminals
    {
        /// <summary>
        /// Describes one terminal as four strings. The list arrives through ILicenseTerminalsArray
        /// from DispId 55 or 67.
        /// </summary>
        string Code { get; }

        string Name { get; }

        string IPAddress { get; }

        string Comment { get; }
    }

    [Guid("5EFB67B0-F40B-4399-963B-10B68BBA00AE")]
    public interface ILicenseTerminalsArray
    {
        ILicenseTerminals Get(int index);

        void Add(ILicenseTerminals value);

        int Size();

        void Clear();
    }

    /// <summary>
    /// The only value interface here with setters. Callers fill it in before adding it to an
    /// IUDFArray, while the other value interfaces are read-only.
    /// </summary>
    [Guid("A8280ADD-0BE1-4ebf-8341-DC56E5DD8B33")]
    public interface IUDF
    {
        string Name { set; get; }
        /// <summary>
        /// Typed as object, so it crosses COM as a VARIANT and can hold a number, a string or a
        /// date.
        /// </summary>
        object Value { set; get; }
    }

    /// <summary>
    /// The argument type of PDCBookingCreateProcessWithUDF. A caller builds it with Add before the
    /// call, and Clear empties it for reuse.
    /// </summary>
    [Guid("49CDB788-6B50-451c-8E4D-0DFE9646EEC5")]
    public interface IUDFArray
    {
        IUDF Get(int index);
        void Add(IUDF value);
        int Size();
        void Clear();
    }

    [Guid("793A4864-51F6-43aa-9465-F8625CF3363C")]
    public interface IUserLicense
    {
        /// <summary>
        /// Carries an employee ID, a terminal code and a user name side by side in one entry. The
        /// interface sets no rule on which of them are filled.
        /// </summary>
        string Code { get; }
        
        string Name { get; }
        
        int EmployeeID { get; }
        
        string TerminalCode { get; }
        
        string UserName { get; }
        
        string LicenseSetName { get; }
    }

    [Guid("70D06388-EA69-49ba-A8AB-D2BDFA75E80F")]
    public interface IUserLicenseArray
    {
        /// <summary>
        /// Returns the object of given index.
        /// </summary>
        IUserLicense Get(int index);

        /// <summary>
        /// Adds the object to this array.
        /// </summary>
        void Add(IUserLicense value);

        /// <summary>
        /// Returns the number of object in this array.
        /// </summary>
        int Size();

        /// <summary>
        /// Removes all elements and resets the array.
        /// </summary>
        void Clear();
    }
}
