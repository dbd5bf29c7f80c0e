using System;
using System.Data;

namespace RallaTor.Model
{
    /// <summary>
    /// Data access that the caller hands to the editors through BllInstance.
    /// </summary>
    public interface IBLL
    {
        /// <summary>
        /// Adds to table the rows for the connection, the query name and the conditions of
        /// queryParams (null when there are none).
        /// </summary>
        void Fill(DataTable table, String connectionName, String queryName, QueryParams queryParams);
    }
}
