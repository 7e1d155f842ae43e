using System;
using BXPPSCOM;
using Xunit;
using static BXPPSCOM.Tests.TestDatabase;

namespace BXPPSCOM.Tests
{
    public class QueryTests
    {
        private readonly BXPPSPDCCOM com = Open(ORDER);

        [Fact]
        public void Allocations()
        {
            Assert.Equal("WC2", Column(com.AllocationGetByCode("A2"), "WorkCenterCode"));
            Assert.Equal("", com.AllocationGetByCode("none"));
            // The WHERE and ORDER BY fragments are used as given.
            Assert.Equal("A5,A4,A3,A1", Column(com.AllocationsQuery("\"TimeFrom\" >= 800", "\"Code\" DESC"), "Code"));
            Assert.Equal("A5,A3,A2,A1", Column(com.AllocationsQueryForOperation("OP100-10"), "Code"));
            Assert.Equal("A5,A3,A1", Column(com.AllocationsQueryForOperationAndWorkCenter("OP100-10", "WC1"), "Code"));
            Assert.Equal("", Column(com.AllocationsQueryForOperationAndWorkCenter("OP100-10", "WC9"), "Code"));

            // A booking that names A1 marks it as started.
            com.ExecuteSQLCommand("INSERT INTO \"PDCBooking\" (\"Code\", \"ResourceAllocationCode\") VALUES ('1', 'A1')");
            DateTime day = new DateTime(2026, 12, 13);
            // A1 is left out as started. The third argument filters by operation code, where
            // TURNING is OP100-10's, and empty applies no filter.
            Assert.Equal("A3,A4", Column(com.ResourceAllocationsQueryNotStartedForWorkCenter(day, "WC1", ""), "Code"));
            Assert.Equal("A3", Column(com.ResourceAllocationsQueryNotStartedForWorkCenter(day, "WC1", "TURNING"), "Code"));
            Assert.Equal("A2", Column(com.ResourceAllocationQueryAllForWorkCenterAndDay(day.AddDays(2), "WC2"), "Code"));
            Assert.Equal("", Column(com.ResourceAllocationQueryAllForWorkCenterAndDay(day.AddDays(2), "WC1"), "Code"));
        }

        [Fact]
        public void ProductionOrders()
        {
            String operation = com.ProductionOrderOperationGetByCode("OP100-10");
            Assert.Equal("Turning", Column(operation, "OperationNameTrans"));
            Assert.Equal("600", Column(operation, "SetupTime"));
            // An unknown operation yields null, while the other Get members yield an empty string.
            Assert.Null(com.ProductionOrderOperationGetByCode("none"));
            // Unknown codes are skipped.
            Assert.Equal("TURNING,OLDOP", Column(com.ProductionOrderOperationsQueryByCodes(new[] { "OP100-10", "OP100-20", "x" }), "OperationCode"));
            Assert.Equal("3", Column(com.ProdOrderLineGetByObjEntry("OP100-20"), "LineNum"));
            Assert.Equal("", com.ProdOrderLineGetByObjEntry("none"));
            Assert.Equal("O,M,P,O,M", Column(com.ProdOrderLinesQueryByDocEntry(100), "LineType"));
            Assert.Equal("SHAFT,GEAR", Column(com.ProductionOrdersQueryByDocEntries(new[] { 100, 101, 999 }), "ItemCode"));
            Assert.Equal("X,TURN", Column(com.ProductionOrderOperationResourceRequirementsQueryForOperationID("OP100-10"), "Feature"));
            Assert.Equal("", Column(com.ProductionOrderOperationResourceRequirementsQueryForOperationID("none"), "Feature"));
        }

        [Fact]
        public void WorkCenters()
        {
            Assert.Equal("Lathe 2", Column(com.WorkCenterGetByCode("WC2"), "Name"));
            Assert.Equal("", com.WorkCenterGetByCode("none"));
            Assert.Equal("WC1,WC2,WC4", Column(com.WorkCenterQueryAllForPDC(), "Code"));
            Assert.Equal("WC1,WC2", Column(com.WorkCenterQueryForFeature("TURN"), "Code"));
            Assert.Equal("WC1,WC2", Column(com.WorkCenterQueryForOperationID("OP100-10"), "Code"));
            // OP100-20 is allocated to WC1 below yet gets nothing here, so this query does not go
            // by allocations.
            Assert.Equal("", Column(com.WorkCenterQueryForOperationID("OP100-20"), "Code"));
            Assert.Equal("WC1", Column(com.WorkCenterQueryAllocatedForOperationID("OP100-20"), "Code"));
            Assert.Equal("WC1,WC2", Column(com.WorkCenterQueryAllocatedForOperationID("OP100-10"), "Code"));
            // The result comes in code order, not input order, and unknown codes are skipped.
            Assert.Equal("WC1,WC3", Column(com.WorkCentersQueryByCodes(new[] { "WC3", "WC1", "none" }), "Code"));
        }

        [Fact]
        public void MasterData()
        {
            Assert.Equal("OIL,STEEL", Column(com.ItemsQueryByCodes(new[] { "STEEL", "OIL", "none" }), "ItemCode"));
            Assert.Equal("Alan", Column(com.EmployeeGetByEmployeeID(8), "FirstName"));
            Assert.Equal("", com.EmployeeGetByEmployeeID(99));
            Assert.True(com.BatchNumberExistsForItemCode("B-1", "STEEL"));
            Assert.False(com.BatchNumberExistsForItemCode("B-1", "OIL"));
            Assert.True(com.SerialNumberExistsForItemCode("S-1", "SHAFT"));
            Assert.False(com.SerialNumberExistsForItemCode("S-2", "SHAFT"));
        }

        [Fact]
        public void QualityAssuranceParameters()
        {
            Assert.Equal("COLOR,DIAM", Column(com.OperationParameterTypesQueryAll(), "Code"));
            String line = com.QualityAssuranceGetParametersForProductionOrderOperationLine("OP100-10");
            Assert.Equal("DIAM,COLOR", Column(line, "ParameterTypeCode"));
            // DIAM has no value list, so its entry is empty.
            Assert.Equal(",red;green", Column(line, "ValueListTrans"));
            String manuf = com.QualityAssuranceGetParametersForManufacturingOperation("TURNING");
            Assert.Equal("COLOR", Column(manuf, "ParameterTypeCode"));
            Assert.Equal("red;green", Column(manuf, "ValueListTrans"));
            // Null comes back both for an operation without parameters and for an unknown code.
            Assert.Null(com.QualityAssuranceGetParametersForManufacturingOperation("OLDOP"));
            Assert.Null(com.QualityAssuranceGetParametersForManufacturingOperation("none"));
        }
    }
}
