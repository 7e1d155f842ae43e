using System;
using System.Data;
using BxLibCore;

namespace BxPPSDataSets
{
    /// <summary>
    /// The model that travels as XML: for every table of BxPPSDataSet a table of the same name whose columns are
    /// the attribute IDs of its columns, all strings, with no keys or relations.
    /// </summary>
    public class BxPPSDataSetModel : DataSet
    {
        public BxPPSDataSetModel()
        {
            DataSetName = "BxPPSDataSetModel";
            foreach (DataTable table in new BxPPSDataSet().Tables)
            {
                DataTable modelTable = Tables.Add(table.TableName);
                foreach (DataColumn col in table.Columns)
                    modelTable.Columns.Add(BxCoreUtility.GetDataColumnAttributeID(col), typeof(String));
            }
        }

        public DataTable PDCProductQuantities { get { return Tables["PDCProductQuantities"]; } }
        public DataTable PDCSerialBatch { get { return Tables["PDCSerialBatch"]; } }
        public DataTable ReportUserData { get { return Tables["ReportUserData"]; } }
    }
}
