// Stand-in for the Crystal Reports runtime (CrystalDecisions.Shared), which cannot be had here:
// only the members that this project calls.
using System;
using System.Collections.Generic;

namespace CrystalDecisions.Shared
{
    public enum PaperOrientation { Portrait }

    public class ParameterDiscreteValue
    {
        public Object Value { get; set; }
    }

    public class ParameterValues : List<ParameterDiscreteValue>
    {
    }

    /// <summary>
    /// A parameter field of a report, by name, with its current values.
    /// </summary>
    public class ParameterField
    {
        public String Name { get; set; }
        public ParameterValues CurrentValues { get; set; } = new ParameterValues();
    }

    public class ConnectionInfo
    {
        public String UserID { get; set; }
        public String ServerName { get; set; }
        public String DatabaseName { get; set; }
    }

    public class TableLogOnInfo
    {
        public ConnectionInfo ConnectionInfo { get; } = new ConnectionInfo();
    }
}
