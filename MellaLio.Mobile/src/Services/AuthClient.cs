/*
 * Sends GET and JSON POST requests to the auth API base address, adding the API key from Settings
 * and the caller's school code as headers on each request.
 */
using MellaLio.Mobile.Helpers;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace MellaLio.Mobile.Services
{
    public class AuthClient : IAuthClient
    {
        readonly HttpClient _client;

        public AuthClient()
        {
            // One HttpClient per AuthClient instance, with its base address fixed at construction.
            _client = new HttpClient
            {
                BaseAddress = new Uri(AppConstants.AuthApiBaseUri)
            };
        }

        public async Task<HttpResponseMessage> GetAsync(string schoolCode, Uri uri)
        {
            // Only the path of uri is kept: its host and query string are dropped, and a leading
            // slash replaces any path in the base address.
            return await _client.GetAsync(new Uri(_client.BaseAddress, uri.AbsolutePath),
                                          x => x.Headers.Add("X-Api-Key", Settings.ApiAuthorizationCode),
                                          x => x.Headers.Add("X-School-Key", schoolCode)
                                          )
                                .ConfigureAwait(false);
        }

        public async Task<HttpResponseMessage> PostAsync<T>(string schoolCode, Uri uri, T value)
        {
            return await _client.PostJsonAsync(new Uri(_client.BaseAddress, uri.AbsolutePath),
                                                value,
                                               x => x.Headers.Add("X-Api-Key", Settings.ApiAuthorizationCode),
                                               x => x.Headers.Add("X-School-Key", schoolCode)
                                               ).ConfigureAwait(false);
        }
    }
}
