// Stand-in for the Crystal Reports runtime (CrystalDecisions.CrystalReports.Engine), a report renderer and printer
// that cannot be had here. A stand-in report file is plain text, one parameter field name a line. There is no
// printer: PrintToPrinter appends the report as text to the file named by PrintOptions.PrinterName.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class Table
    {
        public TableLogOnInfo LogOnInfo { get; } = new TableLogOnInfo();
    }

    public class Database
    {
        public List<Table> Tables { get; } = new List<Table>();
    }

    public class PrintOptions
    {
        public String PrinterName { get; set; }
        public PaperOrientation PaperOrientation { get; set; }
    }

    public class ReportDocument
    {
        private String myFileName;
        private DataSet myDataSource;

        public PrintOptions PrintOptions { get; } = new PrintOptions();
        public Database Database { get; } = new Database();
        public List<ParameterField> ParameterFields { get; } = new List<ParameterField>();

        /// <summary>
        /// Reads the report's parameter fields, one name a line.
        /// </summary>
        public void Load(String fileName)
        {
            foreach (String name in File.ReadAllLines(fileName).Where(l => l.Trim().Length > 0))
                ParameterFields.Add(new ParameterField { Name = name.Trim() });
            myFileName = fileName;
        }

        public void SetDatabaseLogon(String user, String password, String server, String database, bool ignoreCase)
        {
        }

        public void SetDataSource(DataSet dataSet)
        {
            myDataSource = dataSet;
        }

        /// <summary>
        /// Appends, once per copy, the report's name, each parameter's current values and every row of each data-source
        /// table that has rows to the printer file.
        /// </summary>
        public void PrintToPrinter(int nCopies, bool collated, int startPageN, int endPageN)
        {
            StringBuilder page = new StringBuilder();
            page.AppendLine("report " + Path.GetFileName(myFileName));
            foreach (ParameterField param in ParameterFields)
                page.AppendLine("parameter " + param.Name + " = " + String.Join(", ", param.CurrentValues.Select(v => v.Value)));
            if (myDataSource != null)
            {
                foreach (DataTable table in myDataSource.Tables)
                {
                    foreach (DataRow row in table.Rows)
                        page.AppendLine(table.TableName + ": " + String.Join("; ",
                            table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + "=" + row[c])));
                }
            }
            for (int i = 0; i < nCopies; i++)
                File.AppendAllText(PrintOptions.PrinterName, page.ToString());
        }

        public void Close()
        {
            myDataSource = null;
            ParameterFields.Clear();
        }
    }
}
