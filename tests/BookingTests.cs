using System;
using System.Linq;
using BXPPSCOM;
using Xunit;
using static BXPPSCOM.Tests.TestDatabase;

namespace BXPPSCOM.Tests
{
    public class BookingTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test opens its own ORDER database
        /// and generated codes start again at 0000000001.
        /// </summary>
        private readonly BXPPSPDCCOM com = Open(ORDER);

        /// <summary>
        /// Every model string handed to the component needs this root element around its rows.
        /// </summary>
        private static String Model(String rows)
        {
            return "<BxPPSDataSetModel>" + rows + "</BxPPSDataSetModel>";
        }

        /// <summary>
        /// A booking row of employee 7 on WC1 and OP100-10 (allocation A1, order 100) unless told otherwise.
        /// </summary>
        private static String Booking(int postingCode, String code = "", int employee = 7, String workCenter = "WC1",
            String operation = "OP100-10", String processed = "N")
        {
            return "<PDCBooking><Code>" + code + "</Code><PostingCode>" + postingCode + "</PostingCode><EmployeeID>" + employee
                + "</EmployeeID><WorkCenterCode>" + workCenter + "</WorkCenterCode><ProductionOrderOperationID>" + operation
                + "</ProductionOrderOperationID><ResourceAllocationCode>A1</ResourceAllocationCode><DocEntry>100</DocEntry>"
                + "<Processed>" + processed + "</Processed></PDCBooking>";
        }

        private String Query(String sql)
        {
            return com.ExecuteSQLScalar(sql);
        }

        /// <summary>
        /// The last argument true makes the booking processed in the same call; a refusal fails the
        /// test with the component's own message.
        /// </summary>
        private String CreateProcess(int postingCode, int employee = 7, String operation = "OP100-10")
        {
            String message, code;
            Assert.True(com.PDCBookingCreateProcess(Model(Booking(postingCode, "", employee, "WC1", operation)), "", "", "", "",
                out message, out code, true), message);
            return code;
        }

        [Fact]
        public void PDCBookingRowInitialize()
        {
            String line = com.ProdOrderLineGetByObjEntry("OP100-10");
            // The allocation and the order line fill in allocation, work center, operation and
            // order, and the row starts unprocessed.
            String booking = com.PDCBookingRowInitialize(com.AllocationGetByCode("A1"), line);
            Assert.Equal("A1|WC1|OP100-10|100|N", String.Join("|", Column(booking, "ResourceAllocationCode"),
                Column(booking, "WorkCenterCode"), Column(booking, "ProductionOrderOperationID"), Column(booking, "DocEntry"),
                Column(booking, "Processed")));
            Assert.NotEqual("", Column(booking, "PostingDate"));

            // With no allocation the work center stays empty, while the operation still comes from
            // the line.
            String withoutAllocation = com.PDCBookingRowInitialize("", line);
            Assert.Equal("|OP100-10", Column(withoutAllocation, "WorkCenterCode") + "|" + Column(withoutAllocation, "ProductionOrderOperationID"));
        }

        /// <summary>
        /// By the messages below, 1 is Setup, 2 StartJob, 3 Break, 4 FinishJob and 5 Teardown.
        /// Setup is offered only with a nonzero setup time. After FinishJob, Teardown is offered
        /// only with a nonzero teardown time; otherwise the cycle restarts, as it does after Break,
        /// after Teardown or with no booking.
        /// </summary>
        [Theory]
        [InlineData(0, 600, 300, "1;2")]
        [InlineData(0, 0, 300, "2")]
        [InlineData(3, 600, 300, "1;2")]
        [InlineData(5, 0, 300, "2")]
        [InlineData(1, 600, 300, "2;3")]
        [InlineData(2, 600, 300, "3;4")]
        [InlineData(4, 600, 300, "5")]
        [InlineData(4, 600, 0, "1;2")]
        public void PostingCodesGetAllowed(int lastCode, double setup, double teardown, String allowed)
        {
            // lastCode 0 means no previous booking and is passed as an empty string.
            Assert.Equal(allowed, com.PostingCodesGetAllowed(lastCode == 0 ? "" : Model(Booking(lastCode)), setup, teardown));
        }

        [Fact]
        public void BookingGetRequiredMaterialsAndProducts()
        {
            String line = com.ProdOrderLineGetByObjEntry("OP100-10"), materials, products, mainProduct, parameters;
            // A FinishJob asks for materials, products and QA parameters.
            com.BookingGetRequiredMaterialsAndProducts(Model(Booking(4)), line, out materials, out products, out mainProduct, out parameters);
            Assert.Equal("STEEL", Column(materials, "ItemCode"));
            Assert.Equal("SHAFT", Column(products, "ItemCode"));
            Assert.Equal("100", Column(mainProduct, "DocEntry"));
            Assert.Equal("DIAM,COLOR", Column(parameters, "ParameterTypeCode"));

            // A StartJob asks only for the main product.
            com.BookingGetRequiredMaterialsAndProducts(Model(Booking(2)), line, out materials, out products, out mainProduct, out parameters);
            Assert.Equal("||100|", Column(materials, "ItemCode") + "|" + Column(products, "ItemCode") + "|"
                + Column(mainProduct, "DocEntry") + "|" + Column(parameters, "ParameterTypeCode"));
        }

        [Fact]
        public void PDCBookingCreateStoresTheChildRowsUnderTheNewCode()
        {
            // An empty code lets create assign the next sequence value, padded to ten digits. The
            // child rows carry no BookingCode and are stored under the new one.
            String code = com.PDCBookingCreate(Model(Booking(1)
                + "<PDCSerialBatch><ItemCode>SHAFT</ItemCode><SerialNumber>S-1</SerialNumber><IsProduct>true</IsProduct></PDCSerialBatch>"
                + "<PDCMaterialQuantities><LineNum>1</LineNum><ItemCode>STEEL</ItemCode><Quantity>2</Quantity></PDCMaterialQuantities>"
                + "<PDCProductQuantities><LineNum>2</LineNum><ItemCode>SHAFT</ItemCode><Quantity>1</Quantity></PDCProductQuantities>"));
            Assert.Equal("0000000001", code);
            Assert.Equal("1 N", Query("SELECT \"PostingCode\" || ' ' || \"Processed\" FROM \"PDCBooking\" WHERE \"Code\" = '" + code + "'"));
            Assert.Equal("S-1 STEEL 2 SHAFT 1", Query("SELECT s.\"SerialNumber\" || ' ' || m.\"ItemCode\" || ' ' || m.\"Quantity\" || ' ' "
                + "|| p.\"ItemCode\" || ' ' || p.\"Quantity\" FROM \"PDCSerialBatch\" s JOIN \"PDCMaterialQuantities\" m USING (\"BookingCode\") "
                + "JOIN \"PDCProductQuantities\" p USING (\"BookingCode\") WHERE \"BookingCode\" = '" + code + "'"));
        }

        [Fact]
        public void PDCBookingProcessRefusesWhatIsNotAllowedOrAlreadyProcessed()
        {
            String setup = com.PDCBookingGetByCode(com.PDCBookingCreate(Model(Booking(1))));
            String message;
            Assert.True(com.PDCBookingProcess(setup, out message));
            Assert.Equal("", message);
            Assert.Equal("Y", Query("SELECT \"Processed\" FROM \"PDCBooking\""));

            // The same row is refused once its Processed flag is Y.
            Assert.False(com.PDCBookingProcess(setup, out message));
            Assert.Contains("already processed", message);

            // FinishJob right after employee 7's Setup breaks the order, and the message names the
            // allowed codes.
            String finish = com.PDCBookingGetByCode(com.PDCBookingCreate(Model(Booking(4))));
            Assert.False(com.PDCBookingProcess(finish, out message));
            Assert.Equal("Posting code FinishJob is not allowed after Setup; allowed: StartJob, Break", message);

            // The order is checked per employee, so employee 8 may set up although employee 7
            // already has.
            String otherEmployee = com.PDCBookingGetByCode(com.PDCBookingCreate(Model(Booking(1, "", 8))));
            Assert.True(com.PDCBookingProcess(otherEmployee, out message));
        }

        [Fact]
        public void PDCBookingCreateProcessAddsTheStartJobBeforeAFinishJob()
        {
            String message, code;
            // A FinishJob with no open job gets a StartJob inserted ahead of it; false leaves both
            // unprocessed.
            Assert.True(com.PDCBookingCreateProcess(Model(Booking(4)), "", "", "", "", out message, out code, false));
            Assert.Equal("2 N,4 N", Query("SELECT string_agg(\"PostingCode\" || ' ' || \"Processed\", ',' ORDER BY \"Code\") FROM \"PDCBooking\""));

            // Employee 8's rows take codes 3 and 4, and the out code names the FinishJob, not the
            // inserted StartJob.
            Assert.True(com.PDCBookingCreateProcess(Model(Booking(4, "", 8)), "", "", "", "", out message, out code, true));
            Assert.Equal("", message);
            Assert.Equal("0000000004", code);
            Assert.Equal("2 Y,4 Y", Query("SELECT string_agg(\"PostingCode\" || ' ' || \"Processed\", ',' ORDER BY \"Code\") "
                + "FROM \"PDCBooking\" WHERE \"EmployeeID\" = 8"));
        }

        [Fact]
        public void PDCBookingCreateProcessWithUDF()
        {
            // UDF values can only be written to columns that already exist.
            Query("ALTER TABLE \"PDCBooking\" ADD \"U_Shift\" text, ADD \"U_Note\" text");
            BXPPSPDCCOM.UDFArray udfs = new BXPPSPDCCOM.UDFArray();
            udfs.Add(new BXPPSPDCCOM.UDF("U_Shift", "late"));
            udfs.Add(new BXPPSPDCCOM.UDF("U_Note", "first"));
            // A second value for the same field is dropped and the first one is stored.
            udfs.Add(new BXPPSPDCCOM.UDF("U_Note", "second"));
            String message, code;
            Assert.True(com.PDCBookingCreateProcessWithUDF(Model(Booking(1)), "", "", "", "", udfs, out message, out code, true));
            Assert.Equal("late first Y", Query("SELECT \"U_Shift\" || ' ' || \"U_Note\" || ' ' || \"Processed\" FROM \"PDCBooking\" "
                + "WHERE \"Code\" = '" + code + "'"));
        }

        [Fact]
        public void PDCBookingCreateProcessManyMapsTheTemporaryCodes()
        {
            String message, codes;
            // The temporary codes T1 to T3 tie the child rows in the second model to their
            // bookings. Real codes replace them in input order.
            Assert.True(com.PDCBookingCreateProcessMany(
                Model(Booking(1, "T1", 8, "WC2") + Booking(2, "T2", 8, "WC4", "OP100-20") + Booking(5, "T3", 8, "WC4", "OP100-20")), "",
                Model("<PDCMaterialQuantities><BookingCode>T2</BookingCode><ItemCode>OIL</ItemCode></PDCMaterialQuantities>"
                    + "<PDCMaterialQuantities><BookingCode>T1</BookingCode><ItemCode>STEEL</ItemCode></PDCMaterialQuantities>"),
                "", "", out message, out codes, true));
            Assert.Equal("0000000001;0000000002;0000000003", codes);
            // T3's Teardown follows T2's StartJob for the same employee and operation and is
            // refused. It is still stored with a code but stays unprocessed, and the call still
            // returns true.
            Assert.Equal("Posting code Teardown is not allowed after StartJob; allowed: Break, FinishJob", message);
            Assert.Equal("0000000001 STEEL,0000000002 OIL", Query("SELECT string_agg(\"BookingCode\" || ' ' || \"ItemCode\", ',' "
                + "ORDER BY \"BookingCode\") FROM \"PDCMaterialQuantities\""));
            Assert.Equal("Y,Y,N", Query("SELECT string_agg(\"Processed\", ',' ORDER BY \"Code\") FROM \"PDCBooking\""));
        }

        [Fact]
        public void BookingQueries()
        {
            // Codes: 1 Setup, 2 StartJob, 3 employee 8's StartJob, 4 an unprocessed Break of
            // employee 7.
            String setup = CreateProcess(1), startJob = CreateProcess(2), other = CreateProcess(2, 8, "OP100-20");
            com.PDCBookingCreate(Model(Booking(3)));

            Assert.Equal(startJob, Column(com.PDCBookingGetByCode(startJob), "Code"));
            Assert.Equal("", com.PDCBookingGetByCode("none"));
            // The arguments are a WHERE condition and an ORDER BY clause; empty strings return
            // every row in code order.
            Assert.Equal(other + "," + startJob + "," + setup, Column(com.PDCBookingsQuery("\"Processed\" = 'Y'", "\"Code\" DESC"), "Code"));
            Assert.Equal("0000000001,0000000002,0000000003,0000000004", Column(com.PDCBookingsQuery("", ""), "Code"));
            // Unprocessed bookings count as the last one too.
            Assert.Equal("0000000004", Column(com.PDCBookingGetLastForWorkCenter("WC1", "OP100-10"), "Code"));
            Assert.Equal("0000000004", Column(com.PDCBookingGetLastForWorkCenterAndEmployee("WC1", "OP100-10", 7), "Code"));
            Assert.Equal("", com.PDCBookingGetLastForWorkCenterAndEmployee("WC1", "OP100-10", 8));
            // A script reaches a member by its name alone, so no two members of the interface share one.
            Assert.Equal(typeof(IBXPPSPDCCOM).GetMethods().Length, typeof(IBXPPSPDCCOM).GetMethods().Select(m => m.Name).Distinct().Count());
            // Newest first and cut at the given count, so Setup 1 drops out.
            Assert.Equal("0000000004," + startJob, Column(com.PDCBookingsQueryLastPDCBookingsByEmployeeID(7, 2), "Code"));
            // The unprocessed Break 4 does not close StartJob 2.
            Assert.Equal(startJob, Column(com.PDCBookingsQueryOpenJobsByEmployeeID(7), "Code"));
        }

        [Fact]
        public void PDCBookingBreakActiveForEmployeeIDKeepsTheExcludedOperations()
        {
            CreateProcess(1);
            String other = CreateProcess(2, 7, "OP100-20");
            CreateProcess(2, 8);

            // Only the Setup on OP100-10 is active and not excluded, so one processed Break (code
            // 4) is written; the result counts the Breaks written.
            Assert.Equal(1, com.PDCBookingBreakActiveForEmployeeID(7, new[] { "OP100-20" }));
            Assert.Equal(other, Column(com.PDCBookingsQueryOpenJobsByEmployeeID(7), "Code"));
            Assert.Equal("3 Y", Query("SELECT \"PostingCode\" || ' ' || \"Processed\" FROM \"PDCBooking\" WHERE \"Code\" = '0000000004'"));
            // An empty exclusion list also breaks the StartJob on OP100-20, while employee 8's job
            // is left alone.
            Assert.Equal(1, com.PDCBookingBreakActiveForEmployeeID(7, new String[0]));
            Assert.Equal("", Column(com.PDCBookingsQueryOpenJobsByEmployeeID(7), "Code"));
            Assert.Equal("0000000003", Column(com.PDCBookingsQueryOpenJobsByEmployeeID(8), "Code"));
        }

        [Fact]
        public void QualityAssuranceSaveParameterValues()
        {
            String values = Model("<QualityAssuranceJournal><ParameterTypeCode>COLOR</ParameterTypeCode><Value>red</Value></QualityAssuranceJournal>"
                + "<QualityAssuranceJournal><ParameterTypeCode>DIAM</ParameterTypeCode><Value>12.5</Value></QualityAssuranceJournal>");
            // Rows saved without a head keep a null HeadCode; with a head they are stored again
            // under new codes 3 and 4 that point to it.
            com.QualityAssuranceSaveParameterValues(values);
            com.QualityAssuranceSaveParameterValuesWithHead(values,
                Model("<QualityAssuranceJournalHead><EmployeeID>8</EmployeeID></QualityAssuranceJournalHead>"));
            Assert.Equal("0000000001 8", Query("SELECT \"Code\" || ' ' || \"EmployeeID\" FROM \"QualityAssuranceJournalHead\""));
            Assert.Equal("0000000001  COLOR red,0000000002  DIAM 12.5,0000000003 0000000001 COLOR red,0000000004 0000000001 DIAM 12.5",
                Query("SELECT string_agg(\"Code\" || ' ' || COALESCE(\"HeadCode\", '') || ' ' || \"ParameterTypeCode\" || ' ' || \"Value\", ',' "
                    + "ORDER BY \"Code\") FROM \"QualityAssuranceJournal\""));
        }
    }
}
