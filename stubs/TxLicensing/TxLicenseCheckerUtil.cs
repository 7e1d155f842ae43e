// Stand-in for the licence module (TxExtensionModulesBoImpl), whose licence service cannot be had here.
// It always refuses: nothing is licensed, so every licence list is empty.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using BxDALInterfaces;
using TxDataSets;

namespace TxExtensionModulesBoImpl
{
    public class TxHardwareInfo
    {
        /// <summary>
        /// This machine's key: a hash of its name and processor count.
        /// </summary>
        public String HardwareKey
        {
            get
            {
                byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.ProcessorCount));
                return Convert.ToHexString(hash, 0, 10);
            }
        }
    }

    public class TxLicenseCheckerUtil
    {
        public TxLicenseCheckerUtil(BxDBConnectionParams connectionParams)
        {
        }

        public TxHardwareInfo HardwareInfo { get; } = new TxHardwareInfo();

        public List<TxDataSet.LicenseSetsRow> GetActiveLicensesForServer()
        {
            return new List<TxDataSet.LicenseSetsRow>();
        }

        public List<TxDataSet.UserLicenseRow> GetAllocationsForServer()
        {
            return new List<TxDataSet.UserLicenseRow>();
        }

        public TxDataSet.LicenseTerminalsDataTable GetTerminalList()
        {
            return new TxDataSet.LicenseTerminalsDataTable();
        }
    }
}
