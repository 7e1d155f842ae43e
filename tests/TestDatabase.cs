using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using BXPPSCOM;
using Npgsql;

namespace BXPPSCOM.Tests
{
    /// <summary>
    /// A new company database made from db/schema.sql (on the server that db/postgres.sh starts), with the given rows.
    /// </summary>
    public static class TestDatabase
    {
        private const String SERVER = "Host=localhost;Username=pdc;Password=pdc;Database=";

        /// <summary>
        /// Order 100 with operation lines OP100-10 (TURNING, setup 600 s, teardown 300 s, material STEEL, product SHAFT)
        /// and OP100-20 (inactive OLDOP, no times); work centers, allocations, master data and parameters around them.
        /// </summary>
        public static readonly String[] ORDER = {
            "INSERT INTO \"WorkCenter\" VALUES ('WC1','Lathe 1','Y','TURN'),('WC2','Lathe 2','Y','TURN'),('WC3','Old','N','TURN'),('WC4','Mill','Y','MILL')",
            "INSERT INTO \"ProductionOrders\" VALUES (100,'SHAFT',10),(101,'GEAR',5)",
            "INSERT INTO \"ProductionOrders_Lines\" VALUES (100,0,'OP100-10','O',NULL,NULL,10),(100,1,'L1','M','STEEL','OP100-10',12),"
                + "(100,2,'L2','P','SHAFT','OP100-10',10),(100,3,'OP100-20','O',NULL,NULL,10),(100,4,'L4','M','OIL','OP100-20',1)",
            "INSERT INTO \"ManufacturingOperation\" VALUES ('TURNING','Turning','Y'),('OLDOP','Old operation','N')",
            "INSERT INTO \"ProductionOrderOperation\" VALUES ('OP100-10',100,'TURNING',600,300),('OP100-20',100,'OLDOP',0,0)",
            "INSERT INTO \"ProductionOrderOperationResourceRequirements\" VALUES ('OP100-10',0,2,'X'),('OP100-10',1,1,'TURN')",
            "INSERT INTO \"OperationParameterTypes\" VALUES ('DIAM','Diameter',NULL),('COLOR','Colour','red;green')",
            "INSERT INTO \"ProductionOrderOperationParameters\" VALUES ('OP100-10',0,'DIAM',4,true),('OP100-10',1,'COLOR',4,true),"
                + "('OP100-10',2,'DIAM',1,false)",
            "INSERT INTO \"ManufacturingOperationParameters\" VALUES ('TURNING',0,'COLOR',true),('TURNING',1,'DIAM',false),('OLDOP',0,'DIAM',true)",
            "INSERT INTO \"Employees\" VALUES (7,'Ada','Lovelace'),(8,'Alan','Turing')",
            "INSERT INTO \"Items\" VALUES ('SHAFT','Shaft'),('STEEL','Steel'),('OIL','Oil')",
            "INSERT INTO \"BatchNumbers\" VALUES ('STEEL','B-1'),('OIL','B-2')",
            "INSERT INTO \"SerialNumbers\" VALUES ('SHAFT','S-1')",
            "INSERT INTO \"ResourceAllocation\" VALUES ('A1','OP100-10','WC1','2026-12-14',800,'2026-12-14',1200),"
                + "('A2','OP100-10','WC2','2026-12-14',700,'2026-12-15',1000),('A3','OP100-10','WC1','2026-12-13',1300,'2026-12-13',1500),"
                + "('A4','OP100-20','WC1','2026-12-16',800,'2026-12-16',900),('A5','OP100-10','WC1','2026-12-10',800,'2026-12-10',900)" };

        /// <summary>
        /// The values of a column in the rows of a model DataSet's XML, joined by ",".
        /// </summary>
        public static String Column(String xml, String column)
        {
            return String.Join(",", XDocument.Parse(xml).Root.Elements().Select(row => (String)row.Element(column)));
        }

        public static String Create(params String[] inserts)
        {
            String name = "pdctest_" + Guid.NewGuid().ToString("N");
            Execute("postgres", "CREATE DATABASE \"" + name + "\"");
            String dir = AppContext.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "db", "schema.sql")))
                dir = Path.GetDirectoryName(dir);
            Execute(name, File.ReadAllText(Path.Combine(dir, "db", "schema.sql")) + String.Join(";\n", inserts));
            return name;
        }

        /// <summary>
        /// A BXPPSPDCCOM connected, as a script connects it, to a new database with the given rows.
        /// </summary>
        public static BXPPSPDCCOM Open(params String[] inserts)
        {
            BXPPSPDCCOM com = new BXPPSPDCCOM();
            com.InitializeConnection("localhost", Create(inserts), "manager", "secret", "en", "pdc", "pdc", false);
            return com;
        }

        public static void Execute(String database, String sql)
        {
            using (NpgsqlConnection connection = new NpgsqlConnection(SERVER + database))
            {
                connection.Open();
                new NpgsqlCommand(sql, connection).ExecuteNonQuery();
            }
        }
    }
}
