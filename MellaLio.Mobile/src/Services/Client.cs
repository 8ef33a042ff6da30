/*
 * Sends HTTP requests to the app's API through one HttpClient whose base address comes from
 * AppConstants.ApiBaseUri. Every method rewrites its target with CombineUri and passes callbacks
 * that add headers to the request. The plain calls send X-Api-Key, and the Token calls send
 * X-School-Key and Token. Settings is read inside each callback, so a changed key, school code or
 * token applies to the next request.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using MellaLio.Mobile.Helpers;

namespace MellaLio.Mobile.Services
{
    public class Client : IClient
    {
        /// <summary>
        /// Created once per Client and reused for every call; its BaseAddress also supplies the
        /// scheme, host and port that CombineUri keeps.
        /// </summary>
        private readonly HttpClient _client;

        public Client()
        {
            _client = new HttpClient { BaseAddress = new Uri(AppConstants.ApiBaseUri) };
        }

        public async Task<HttpResponseMessage> GetAsync(Uri uri)
        {
            return await _client.GetAsync(CombineUri(uri), x =>
            {
                x.Headers.Add("X-Api-Key", Settings.ApiKey);
            }).ConfigureAwait(false);
        }
        
        public async Task<HttpResponseMessage> TokenGetAsync(Uri uri)
        {
            return await _client.GetAsync(CombineUri(uri), x =>
            {
                x.Headers.Add("X-School-Key", Settings.SchoolCode);
            }, x =>
            {
                x.Headers.Add("Token", Settings.AccessToken);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Unlike the Token methods, the school key comes from the schoolCode argument rather than
        /// Settings.SchoolCode, so the caller picks the school for this request.
        /// </summary>
        public async Task<HttpResponseMessage> PostAsync<T>(string schoolCode, Uri uri, T value)
        {
            return await _client.PostJsonAsync(CombineUri(uri), value, x =>
            {
                x.Headers.Add("X-Api-Key", Settings.ApiKey);
            }, x =>
            {
                x.Headers.Add("X-School-Key", schoolCode);
            }).ConfigureAwait(false);
        }

        public async Task<HttpResponseMessage> TokenPostAsync<T>(Uri uri, T value)
        {
            return await _client.PostJsonAsync(CombineUri(uri), value, x =>
            {
                x.Headers.Add("X-School-Key", Settings.SchoolCode);
            }, x=>
            {
                x.Headers.Add("Token", Settings.AccessToken);
            }).ConfigureAwait(false);
        }

        public async Task<HttpResponseMessage> TokenPutAsync<T>(Uri uri, T value)
        {
            return await _client.PutJsonAsync(CombineUri(uri), value, x =>
            {
                x.Headers.Add("X-School-Key", Settings.SchoolCode);
            }, x=>
            {
                x.Headers.Add("Token", Settings.AccessToken);
            }).ConfigureAwait(false);
        }
        
        public async Task<HttpResponseMessage> TokenDeleteAsync(Uri uri)
        {
            return await _client.DeleteAsync(CombineUri(uri), x =>
            {
                x.Headers.Add("X-School-Key", Settings.SchoolCode);
            }, x => 
            {
                x.Headers.Add("Token", Settings.AccessToken);
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Keeps only the path of uri, dropping its host and query, and because that path starts
        /// with a slash it replaces the base path instead of extending it: with a base path /api/
        /// and a uri with path /v1/items and query ?x=1, the result has the base scheme and host
        /// and the path /v1/items. The uri must be absolute, since AbsolutePath throws on a
        /// relative Uri.
        /// </summary>
        private Uri CombineUri(Uri uri)
        {
            return new Uri(_client.BaseAddress, uri.AbsolutePath);
        }
    }
}
