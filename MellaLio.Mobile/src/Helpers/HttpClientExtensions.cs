/*
 * Builds one HttpRequestMessage per call from a method, a URI and an optional JSON body, lets each
 * caller action edit it in the order given, then sends it through the client. The public GET,
 * POST, PUT and DELETE wrappers differ only in the method and in whether a body is made.
 */
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace MellaLio.Mobile.Helpers;

/// <summary>
/// HttpClient calls that let the caller add headers to each request. Bodies are sent as JSON of
/// the given object (Newtonsoft, the serializer the app reads responses with).
/// </summary>
public static class HttpClientExtensions
{
    public static Task<HttpResponseMessage> GetAsync(this HttpClient client, Uri uri, params Action<HttpRequestMessage>[] requestActions) =>
        client.SendAsync(HttpMethod.Get, uri, null, requestActions);

    public static Task<HttpResponseMessage> PostJsonAsync<T>(this HttpClient client, Uri uri, T value, params Action<HttpRequestMessage>[] requestActions) =>
        client.SendAsync(HttpMethod.Post, uri, ToJson(value), requestActions);

    public static Task<HttpResponseMessage> PutJsonAsync<T>(this HttpClient client, Uri uri, T value, params Action<HttpRequestMessage>[] requestActions) =>
        client.SendAsync(HttpMethod.Put, uri, ToJson(value), requestActions);

    public static Task<HttpResponseMessage> DeleteAsync(this HttpClient client, Uri uri, params Action<HttpRequestMessage>[] requestActions) =>
        client.SendAsync(HttpMethod.Delete, uri, null, requestActions);

    static async Task<HttpResponseMessage> SendAsync(this HttpClient client, HttpMethod method, Uri uri, HttpContent content, Action<HttpRequestMessage>[] requestActions)
    {
        // The request, and with it its content, is disposed once the response has arrived; the
        // returned response belongs to the caller.
        using var request = new HttpRequestMessage(method, uri) { Content = content };
        // Actions run after Content is attached, so they can set content headers as well as
        // request headers.
        foreach (var action in requestActions)
        {
            action(request);
        }
        return await client.SendAsync(request).ConfigureAwait(false);
    }

    static HttpContent ToJson<T>(T value) => new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json");
}
