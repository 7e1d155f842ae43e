using System;
using System.IO;
using System.Linq;
using System.Threading;
using BXPPSCOM;
using Xunit;
using static BXPPSCOM.Tests.TestDatabase;

namespace BXPPSCOM.Tests
{
    public class PrintingTests
    {
        /// <summary>
        /// Each test gets its own temporary directory for report and printer files.
        /// </summary>
        private readonly String dir = Directory.CreateTempSubdirectory("pdcprint").FullName;

        private String Report(params String[] parameterFields)
        {
            // The report file lists its parameter fields one per line.
            String file = Path.Combine(dir, "report.rpt");
            File.WriteAllLines(file, parameterFields);
            return file;
        }

        [Fact]
        public void PrintLabelBasedOnBooking()
        {
            BXPPSPDCCOM com = Open(ORDER);
            String code = com.PDCBookingCreate("<BxPPSDataSetModel><PDCBooking><PostingCode>4</PostingCode></PDCBooking>"
                + "<PDCSerialBatch><ItemCode>SHAFT</ItemCode><SerialNumber>S-1</SerialNumber><IsProduct>true</IsProduct></PDCSerialBatch>"
                + "<PDCSerialBatch><ItemCode>STEEL</ItemCode><BatchNumber>B-1</BatchNumber><IsProduct>false</IsProduct></PDCSerialBatch>"
                + "<PDCProductQuantities><LineNum>2</LineNum><ItemCode>SHAFT</ItemCode><Quantity>1</Quantity></PDCProductQuantities>"
                + "</BxPPSDataSetModel>");
            // The printer is a file path, and printed output is written to it.
            String printer = Path.Combine(dir, "printer.txt");

            // No such printer: the print thread's failure must not end the process; the print after it still comes out.
            Assert.Equal("", com.PrintLabelBasedOnBooking(Report("BookingCode", "LabelCount"), Path.Combine(dir, "none", "printer.txt"), code, 1));
            // The call returns before printing ends. The loop polls up to 100 times at 100 ms, 10
            // s in all, until the third label row appears.
            Assert.Equal("", com.PrintLabelBasedOnBooking(Report("BookingCode", "LabelCount"), printer, code, 3));
            for (int i = 0; i < 100 && !(File.Exists(printer) && File.ReadAllText(printer).Contains("Code=3;")); i++)
                Thread.Sleep(100);
            String[] printed = File.ReadAllLines(printer);
            Assert.Contains("parameter BookingCode = " + code, printed);
            Assert.Contains("parameter LabelCount = 3", printed);
            Assert.Contains("PDCProductQuantities: BookingCode=" + code + "; LineNum=2; ItemCode=SHAFT; Quantity=1", printed);
            // Only product serial rows (IsProduct true) are printed, so the STEEL batch row is
            // left out.
            Assert.Single(printed, l => l.StartsWith("PDCSerialBatch:"));
            Assert.Contains(printed, l => l.StartsWith("PDCSerialBatch:") && l.Contains("SerialNumber=S-1"));
            // LabelCount 3 yields ReportUserData rows 1 to 3, each carrying the booking code as
            // Name.
            Assert.Equal(new[] { "1", "2", "3" }.Select(n => "ReportUserData: Code=" + n + "; Name=" + code),
                printed.Where(l => l.StartsWith("ReportUserData")));

            // A missing report throws at call time, naming the file.
            Exception ex = Assert.Throws<Exception>(() => com.PrintLabelBasedOnBooking(Path.Combine(dir, "missing.rpt"), printer, code, 1));
            Assert.Contains("missing.rpt", ex.Message);
        }

        [Fact]
        public void PrintReportWithParameters()
        {
            BXPPSPDCCOM com = Open();
            String printer = Path.Combine(dir, "printer.txt");
            // Names and values alternate in the array. Names match report fields ignoring case,
            // fields without a value print empty, and names without a field are ignored.
            Assert.Equal("", com.PrintReportWithParameters(Report("Title", "copies", "Unused"), printer, 2,
                new[] { "TITLE", "Daily output", "Copies", "2", "Other", "x" }));
            String[] copy = { "report report.rpt", "parameter Title = Daily output", "parameter copies = 2", "parameter Unused = " };
            // Two copies repeat the whole output.
            Assert.Equal(copy.Concat(copy), File.ReadAllLines(printer));
        }
    }
}
