using System;
using BXPPSCOM;
using BxPPSDataSets;
using Xunit;

namespace BXPPSCOM.Tests
{
    public class ConnectionAndSqlTests
    {
        [Fact]
        public void VersionAndInstanceID()
        {
            BXPPSPDCCOM first = new BXPPSPDCCOM(), second = new BXPPSPDCCOM();
            Assert.Equal("201206180000", first.GetVersion());
            // The instance ID stays the same within one instance. Two instances differ but share
            // the first comma-separated part.
            String id = first.GetInstanceIDTest();
            Assert.Equal(id, first.GetInstanceIDTest());
            String other = second.GetInstanceIDTest();
            Assert.NotEqual(id, other);
            Assert.Equal(id.Split(',')[0], other.Split(',')[0]);
        }

        [Fact]
        public void DataMembersNeedInitializeConnectionWhichSetsUpTheSequences()
        {
            BXPPSPDCCOM com = new BXPPSPDCCOM();
            // Data members throw this plain Exception until a connection is initialized.
            Exception ex = Assert.Throws<Exception>(() => com.ExecuteSQLScalar("SELECT 1"));
            Assert.Equal("ConnectionParams must be initialized with InitializeConnection first!", ex.Message);

            // Initializing creates a sequence row for each table whose codes are generated.
            com.InitializeConnectionWithDBType("localhost", TestDatabase.Create(), "manager", "secret", "en", "pdc", "pdc", true,
                com.GetDBType_MSSQL2008());
            Assert.Equal("PDCBooking;QualityAssuranceJournal;QualityAssuranceJournalHead",
                com.ExecuteSQLScalar("SELECT string_agg(\"Name\", ';' ORDER BY \"Name\") FROM \"Sequences\""));
        }

        [Fact]
        public void ExecuteSQLRunsTheGivenSQL()
        {
            BXPPSPDCCOM com = TestDatabase.Open();
            // The affected row count comes back as a string.
            Assert.Equal("2", com.ExecuteSQLCommand("INSERT INTO \"Items\" VALUES ('I1', 'Bolt'), ('I2', 'Nut')"));
            Assert.Equal("Nut", com.ExecuteSQLScalar("SELECT \"ItemName\" FROM \"Items\" WHERE \"ItemCode\" = 'I2'"));
            // No row yields an empty string, not null.
            Assert.Equal("", com.ExecuteSQLScalar("SELECT \"ItemName\" FROM \"Items\" WHERE \"ItemCode\" = 'none'"));
            String xml = com.ExecuteSQLQuery("SELECT * FROM \"Items\" ORDER BY 1");
            Assert.Contains("<ItemCode>I1</ItemCode>", xml);
            Assert.Contains("<ItemName>Nut</ItemName>", xml);
        }

        [Fact]
        public void SequencesCountOnInTheDatabase()
        {
            BXPPSPDCCOM com = TestDatabase.Open();
            // Sequence values live in the database, so a second instance on it continues at 3 and
            // 2. A named sequence starts at 1 on first use.
            Assert.Equal(1, com.GetNextPDCSequenceNumber());
            Assert.Equal(2, com.GetNextPDCSequenceNumber());
            Assert.Equal(1, com.GetNextSequenceNumber("LABELS"));

            String database = com.ExecuteSQLScalar("SELECT current_database()");
            BXPPSPDCCOM next = new BXPPSPDCCOM();
            next.InitializeConnection("localhost", database, "manager", "secret", "en", "pdc", "pdc", false);
            Assert.Equal(3, next.GetNextPDCSequenceNumber());
            Assert.Equal(2, next.GetNextSequenceNumber("LABELS"));
        }

        [Fact]
        public void UserQueryCreateOrUpdateOverwritesOnlyWhenAsked()
        {
            BXPPSPDCCOM com = TestDatabase.Open();
            // Without the overwrite flag an existing query of that name keeps its SQL. With it the
            // SQL is replaced in place, still leaving one query and one category.
            com.UserQueryCreateOrUpdate("Open jobs", "SELECT 1", "PDC", false);
            com.UserQueryCreateOrUpdate("Open jobs", "SELECT 2", "PDC", false);
            Assert.Equal("SELECT 1", com.ExecuteSQLScalar("SELECT \"SQL\" FROM \"UserQueries\""));
            com.UserQueryCreateOrUpdate("Open jobs", "SELECT 3", "PDC", true);
            Assert.Equal("1 PDC SELECT 3", com.ExecuteSQLScalar("SELECT COUNT(*) || ' ' || MIN(c.\"Name\") || ' ' || MIN(q.\"SQL\") "
                + "FROM \"UserQueries\" q JOIN \"QueryCategories\" c ON c.\"ID\" = q.\"CategoryID\""));
        }

        [Fact]
        public void ModelXMLImport()
        {
            // Empty input gives null, but a model lacking the row throws and names the table.
            Assert.Null(BXPPSPDCCOM.ImportXMLStringToTableRow<BxPPSDataSet.ResourceAllocationRow>(""));
            Exception ex = Assert.Throws<Exception>(
                () => BXPPSPDCCOM.ImportXMLStringToTableRow<BxPPSDataSet.ResourceAllocationRow>("<BxPPSDataSetModel />"));
            Assert.Equal("No row 0 in table (empty table): ResourceAllocation", ex.Message);

            BXPPSPDCCOM com = TestDatabase.Open(
                "INSERT INTO \"ResourceAllocation\" VALUES ('A1', 'OP1', 'WC1', '2026-12-14', 800, '2026-12-15', 1200)");
            BxPPSDataSet.ResourceAllocationRow row =
                BXPPSPDCCOM.ImportXMLStringToTableRow<BxPPSDataSet.ResourceAllocationRow>(com.AllocationGetByCode("A1"));
            Assert.Equal("WC1", row.WorkCenterCode);
            // Date and time columns come back typed: DateTo as DateTime and TimeFrom as a number.
            Assert.Equal(new DateTime(2026, 12, 15), row["DateTo"]);
            Assert.Equal(800, row["TimeFrom"]);
        }
    }
}
