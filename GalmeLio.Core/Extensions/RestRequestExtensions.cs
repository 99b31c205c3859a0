using System;
using System.Linq;
using GalmeLio.Core.Models.Trips;
using RestSharp;

namespace GalmeLio.Core.Extensions
{
    public static class RestRequestExtensions
    {
        /// <summary>The backend applies a unit once: the unit's Id goes as the Idempotency-Key header.</summary>
        public static RestRequest AttachIdempotencyKey(this RestRequest request, IUnitData unit) =>
            request.AddHeader("Idempotency-Key", unit.Id);

        /// <summary>The request's resource with its query parameters.</summary>
        public static string ToUrlString(this RestRequest request)
        {
            // GetOrPost parameters only count for GET, because other methods send them in the
            // body. Names and values are escaped, and a null value becomes empty: a=1 and b=null
            // give "a=1&b=".
            var query = request.Parameters.Where(p => p.Type == ParameterType.QueryString || p.Type == ParameterType.GetOrPost && request.Method == Method.Get)
                .Select(p => $"{Uri.EscapeDataString(p.Name)}={Uri.EscapeDataString(p.Value?.ToString() ?? string.Empty)}");
            var queryString = string.Join("&", query);
            // With no query parameters the bare resource is returned, with no trailing "?".
            return queryString.Length == 0 ? request.Resource : $"{request.Resource}?{queryString}";
        }
    }
}
