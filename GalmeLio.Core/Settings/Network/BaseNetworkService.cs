/*
 * Wraps one static HttpClient, so headers and base address set here affect every instance and
 * every request. The constructor adds a JSON Accept header and keeps the Bearer authorization
 * header in step with the access token in user settings by listening for its property changes.
 * ExecuteHttpAsync turns a RestSharp request into an HttpRequestMessage and sends it. It maps the
 * response to a success, bad-request, failed or no-connection result, deserializing the body as
 * the data type or the error type.
 */
using GalmeLio.Core.Extensions;
using GalmeLio.Core.Models.Network;
using Microsoft.AppCenter.Crashes;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace GalmeLio.Core.Settings.Network
{
    public sealed class BaseNetworkService
	{
		private static readonly HttpClient httpClient = new HttpClient
		{
			BaseAddress = new Uri("https://driver-backend.example")
		};

        /// <summary>
        /// global http client for all network services in app. If access token changed, then SetAuthorizationHeader.
        /// </summary>
		public BaseNetworkService(IUserSettings settings)
		{
            httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            if (settings.AccessToken != null)
				SetAuthorizationHeader(settings.AccessToken);

			// This keeps the header in step with token changes made after construction.
			settings.PropertyChanged += (s, e) =>
			{
				if (e.PropertyName == nameof(settings.AccessToken))
					SetAuthorizationHeader(settings.AccessToken);
			};
		}

		private void SetAuthorizationHeader(string value)
		{
			// Removing first makes repeated calls replace the header rather than add a second
			// Authorization value.
			httpClient.DefaultRequestHeaders.Remove("Authorization");
			httpClient.DefaultRequestHeaders.Add("Authorization", "Bearer " + value);
		}

        public static void SetGlobalRoot(string url)
        {
            try
            {
                // Only a differing string replaces the address. A malformed url makes the Uri
                // constructor throw, and so does changing BaseAddress after the client has sent a
                // request. Both exceptions are swallowed, so the previous address stays.
                if (httpClient.BaseAddress.OriginalString != url)
                    httpClient.BaseAddress = new System.Uri(url);
            }
            catch (Exception) { }
        }

        public static string GetGlobalRoot()
        {
            return httpClient.BaseAddress.AbsoluteUri;
        }
        /// <summary>
        /// Executes the Http request in json format and serializes it to DT type. If no connection or smth, returns error message from server, which deserializes to EDT type. 
        /// </summary>
        public async Task<IResult<DT, EDT>> ExecuteHttpAsync<DT, EDT>(RestRequest request)
            where DT : class
            where EDT : class
        {
            HttpContent content = null;
            HttpResponseMessage response = null;

            try
            {
                // The RestSharp Method name, upper-cased, becomes the HTTP verb, e.g. Method.Post
                // gives "POST".
                var httpMethod = new HttpMethod(request.Method.ToString().ToUpper());
                
                var httpUrl = request.ToUrlString();
                var httpRequest = new HttpRequestMessage(httpMethod, httpUrl);

                // Only an Idempotency-Key parameter of header type is copied; no other RestRequest
                // header is forwarded.
                var idempotencyKeyHeader = request.Parameters.FirstOrDefault(p => p.Name == "Idempotency-Key");
                if (idempotencyKeyHeader != null && idempotencyKeyHeader.Type == ParameterType.HttpHeader)
                    httpRequest.Headers.Add("Idempotency-Key", idempotencyKeyHeader.Value.ToString());

                // The first request-body parameter, as added by AddJsonBody, is serialized with
                // Json.NET and sent as UTF-8 JSON.
                var body = request.Parameters.FirstOrDefault(p => p.Type == ParameterType.RequestBody)?.Value;
                if (body != null)
                    httpRequest.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

                response = await httpClient.SendAsync(httpRequest);
                var jsonData = await response.Content.ReadAsStringAsync();

                // A non-success status below 500, e.g. 401 or 404, becomes BadRequest; 500 and
                // above become Failed. Both carry the body read as the error type.
                if (response.IsSuccessStatusCode)
                    return Result<DT, EDT>.Success(JsonConvert.DeserializeObject<DT>(jsonData));
                else
                    return (int)response.StatusCode < 500 ? Result<DT, EDT>.BadRequest(JsonConvert.DeserializeObject<EDT>(jsonData)) : Result<DT, EDT>.Failed(JsonConvert.DeserializeObject<EDT>(jsonData));
            }
            catch (Exception e)
            {
                // Any exception, including a body that fails to deserialize, is reported to App
                // Center with its type and the request resource. It is then mapped to
                // NoConnection.
                Crashes.TrackError(e, new Dictionary<string, string>() { { "info", $"NETWORK ExecuteHttpAsync " + e.GetType().ToString() + ": " + request.Resource } });
                return Result<DT, EDT>.NoConnection();
            }
            finally
            {
                content?.Dispose();
                // The response is disposed only after its body has been read into jsonData.
                response?.Dispose();
            }
        }
    }
}
