using System;
using System.IO;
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
