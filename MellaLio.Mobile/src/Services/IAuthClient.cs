/*
 * Declares an HTTP client whose GET and POST calls each carry a school code alongside the URI.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace MellaLio.Mobile.Services;

public interface IAuthClient
{
    Task<HttpResponseMessage> GetAsync(string schoolCode, Uri uri);

    Task<HttpResponseMessage> PostAsync<T>(string schoolCode, Uri uri, T value);
}
