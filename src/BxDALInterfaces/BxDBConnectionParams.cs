using System;

namespace BxDALInterfaces
{
    /// <summary>
    /// Connection parameters of the company database. The SA pair is the database login.
    /// </summary>
    public class BxDBConnectionParams
    {
        public enum DbServerTypeEnum { MSSQL2005, MSSQL2008 }

        /// <summary>
        /// Properties not set here keep their defaults: both flags false, SBOMainVersion null,
        /// DbServerType MSSQL2005 (the enum's first member).
        /// </summary>
        public BxDBConnectionParams(String server, String companyDB, String username, String password, String language,
            String saUser, String saPassword)
        {
            Server = server;
            CompanyDB = companyDB;
            UserName = username;
            Password = password;
            Language = language;
            SAUser = saUser;
            SAPassword = saPassword;
        }

        public String Server { get; set; }
        public String CompanyDB { get; set; }
        public String UserName { get; set; }
        public String Password { get; set; }
        public String Language { get; set; }
        public String SAUser { get; set; }
        public String SAPassword { get; set; }
        public bool UseReadUncommittedIsolationLevelWhenPossible { get; set; }
        public bool ForceUnTrustedConnectionWithSBODI { get; set; }
        public String SBOMainVersion { get; set; }
        public DbServerTypeEnum DbServerType { get; set; }

        public String ConnectionString
        {
            // The login written here is the SA pair, not UserName and Password. Values are joined
            // as they stand, so a value holding ';' or '=' changes how the string splits.
            get { return "Host=" + Server + ";Database=" + CompanyDB + ";Username=" + SAUser + ";Password=" + SAPassword; }
        }
    }
}
