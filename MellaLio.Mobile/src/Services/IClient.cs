/*
 * Declares an HTTP client with plain and Token-prefixed variants; only PostAsync takes a school
 * code, and every call hands back the HttpResponseMessage itself for the caller to read.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace MellaLio.Mobile.Services;

public interface IClient
{
    Task<HttpResponseMessage> GetAsync(Uri uri);

    Task<HttpResponseMessage> TokenGetAsync(Uri uri);

    Task<HttpResponseMessage> PostAsync<T>(string schoolCode, Uri uri, T value);

    Task<HttpResponseMessage> TokenPostAsync<T>(Uri uri, T value);

    Task<HttpResponseMessage> TokenPutAsync<T>(Uri uri, T value);

    Task<HttpResponseMessage> TokenDeleteAsync(Uri uri);
}
