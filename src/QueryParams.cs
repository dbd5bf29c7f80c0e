using System;
using System.Collections.Generic;
using System.Text;

namespace RallaTor.Model
{
    /// <summary>
    /// The conditions of a query, which the toolbar hands to the BLL. Values come in as the quoted
    /// literals that the editors build and stay as given.
    /// </summary>
    public class QueryParams
    {
        public static class PredefinedTags
        {
            public const String AllToolbarsTag = "AllToolbars";
        }

        class Condition
        {
            public String Tag, LogicalOperator, Field, Comparison, Value;
        }

        List<Condition> conditions = new List<Condition>();

        public void AddRecursiveConditionParam(String tag, String logicalOperator, String field, String comparison, String value)
        {
            conditions.Add(new Condition { Tag = tag, LogicalOperator = logicalOperator, Field = field, Comparison = comparison, Value = value });
        }

        /// <summary>
        /// An independent copy: conditions added to either later do not show in the other.
        /// </summary>
        public QueryParams Clone()
        {
            QueryParams copy = new QueryParams();
            copy.conditions.AddRange(conditions);
            return copy;
        }

        /// <summary>
        /// The conditions as filter text, for example "Code = 'O''Neil' AND Kind = 'A'". The first
        /// condition's logical operator is left out.
        /// </summary>
        public String GetFilterText()
        {
            StringBuilder filter = new StringBuilder();
            foreach (Condition c in conditions)
            {
                if (filter.Length > 0)
                    filter.Append(" " + c.LogicalOperator + " ");
                filter.Append(c.Field + " " + c.Comparison + " " + c.Value);
            }
            return filter.ToString();
        }
    }
}
