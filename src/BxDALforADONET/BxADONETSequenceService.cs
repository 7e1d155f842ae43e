using System;
using BxDALInterfaces;

namespace BxDALforADONET
{
    /// <summary>
    /// A named number sequence kept in the "Sequences" table.
    /// </summary>
    public class BxADONETSequenceService
    {
        private BxDBConnectionParams myConnectionParams;
        private String myName;

        public BxADONETSequenceService(BxDBConnectionParams connectionParams, String name)
        {
            myConnectionParams = connectionParams;
            myName = name;
        }

        /// <summary>
        /// Adds the sequence's row if it is missing.
        /// </summary>
        public void SetUpSequence()
        {
            using (BxADONETTransaction tx = new BxADONETTransaction(myConnectionParams))
            {
                tx.ExecuteNonQuery("INSERT INTO \"Sequences\" (\"Name\", \"Value\") VALUES (@p0, 0) ON CONFLICT DO NOTHING", myName);
                tx.Commit();
            }
        }

        /// <summary>
        /// Raises the sequence by one and returns it zero-padded to 10 digits, so codes sort in creation order.
        /// </summary>
        public String GetNextNumber()
        {
            using (BxADONETTransaction tx = new BxADONETTransaction(myConnectionParams))
            {
                long next = (long)tx.ExecuteScalar(
                    "UPDATE \"Sequences\" SET \"Value\" = \"Value\" + 1 WHERE \"Name\" = @p0 RETURNING \"Value\"", myName);
                tx.Commit();
                return next.ToString("D10");
            }
        }

        public long SequenceToLong(String number)
        {
            return long.Parse(number);
        }
    }
}
