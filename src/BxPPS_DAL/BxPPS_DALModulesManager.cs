using System;
using BxLibCore;
using BxDALInterfaces;
using BxDALforADONET;

namespace BxPPS_DAL
{
    /// <summary>
    /// Keeps one manager per connection params, with the sequences that give new rows their codes.
    /// </summary>
    public class BxPPS_DALModulesManager
    {
        private static BxDictionary<BxDBConnectionParams, BxPPS_DALModulesManager> theManagers =
            new BxDictionary<BxDBConnectionParams, BxPPS_DALModulesManager>();

        private BxDBConnectionParams myConnectionParams;
        private BxDictionary<String, BxADONETSequenceService> mySequences = new BxDictionary<String, BxADONETSequenceService>();

        private BxPPS_DALModulesManager(BxDBConnectionParams connectionParams)
        {
            myConnectionParams = connectionParams;
        }

        public static BxPPS_DALModulesManager Get(BxDBConnectionParams connectionParams)
        {
            lock (theManagers)
            {
                if (!theManagers.ContainsKey(connectionParams))
                    theManagers.Add(connectionParams, new BxPPS_DALModulesManager(connectionParams));
                return theManagers[connectionParams];
            }
        }

        /// <summary>
        /// Maps each table that gets its codes from a sequence to that sequence, and sets the sequences up.
        /// </summary>
        public void InitializeSequenceService()
        {
            foreach (String table in new String[] { "PDCBooking", "QualityAssuranceJournalHead", "QualityAssuranceJournal" })
            {
                BxADONETSequenceService sequence = new BxADONETSequenceService(myConnectionParams, table);
                sequence.SetUpSequence();
                mySequences[table] = sequence;
            }
        }

        public String GetNextCode(String tableName)
        {
            return mySequences[tableName].GetNextNumber();
        }
    }
}
