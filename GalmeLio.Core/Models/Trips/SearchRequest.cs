/*
 * Builds a paged search query as JSON from an offset and limit, three lists of typed filters, and
 * a sort field with a direction. Every list starts empty rather than null, so callers can add
 * filters straight away, and a request with no filters serializes empty arrays instead of nulls.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GalmeLio.Core.Models.Trips
{
    public class SearchRequest
    {
        [Newtonsoft.Json.JsonProperty("offset")]
        public long Offset { get; set; }

        /// <summary>
        /// Limit defaults to 30, and SortField defaults to "tripDateTime" with Descending false, so
        /// a bare request sorts ascending by that field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("limit")]
        public long Limit { get; set; } = 30;

        [Newtonsoft.Json.JsonProperty("stringFilters")]
        public List<StringFilter> StringFilters { get; set; } = new List<StringFilter>();

        [Newtonsoft.Json.JsonProperty("booleanFilters")]
        public List<BooleanFilter> BooleanFilters { get; set; } = new List<BooleanFilter>();

        [Newtonsoft.Json.JsonProperty("numericFilters")]
        public List<NumericFilter> NumericFilters { get; set; } = new List<NumericFilter>();

        [Newtonsoft.Json.JsonProperty("sortField")]
        public string SortField { get; set; } = "tripDateTime";

        [Newtonsoft.Json.JsonProperty("descending")]
        public bool Descending { get; set; }
    }

    /// <summary>
    /// Each filter names its target field as a free string, and nothing here checks those names
    /// against any model.
    /// </summary>
    public class BooleanFilter
    {
        [Newtonsoft.Json.JsonProperty("fieldName")]
        public string FieldName { get; set; }

        [Newtonsoft.Json.JsonProperty("value")]
        public bool Value { get; set; }
    }

    public class NumericFilter
    {
        [Newtonsoft.Json.JsonProperty("fieldName")]
        public string FieldName { get; set; }

        /// <summary>
        /// Passed through as an unchecked string, so any restriction on its values comes from
        /// whatever reads the JSON.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("operationType")]
        public string OperationType { get; set; }

        [Newtonsoft.Json.JsonProperty("value")]
        public long Value { get; set; }
    }

    public class StringFilter
    {
        [Newtonsoft.Json.JsonProperty("fieldName")]
        public string FieldName { get; set; }

        [Newtonsoft.Json.JsonProperty("exactMatch")]
        public bool ExactMatch { get; set; }

        [Newtonsoft.Json.JsonProperty("values")]
        public List<string> Values { get; set; } = new List<string>();
    }
}
