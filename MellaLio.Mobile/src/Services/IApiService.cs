/*
 * Declares HTTP calls against a Uri, in plain and Token-prefixed forms, for reading single items
 * or collections, with or without retries, and for posting, putting and deleting. Most calls
 * return a RemoteResponse around the result type, while Put and Delete return only the
 * HttpStatusCode. Generic reads and writes require reference-type results, so int, bool and
 * DateTime results get their own dedicated methods.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile.Services;

public interface IApiService
{
    Task<RemoteResponse<T>> GetItemAsync<T>(System.Uri uri) where T : class;
    Task<RemoteResponse<T>> TokenGetItemAsync<T>(System.Uri uri) where T : class;
    /// <summary>
    /// The count-based overload retries up to retryCount times and passes the optional callback
    /// each exception along with an int.
    /// </summary>
    Task<RemoteResponse<T>> GetAndRetryItemAsync<T>(System.Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null) where T : class;
    /// <summary>
    /// The timed overload asks sleepDurationProvider for a TimeSpan for each attempt number and
    /// passes the callback the exception along with that TimeSpan.
    /// </summary>
    Task<RemoteResponse<T>> GetAndRetryItemAsync<T>(Uri uri, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<System.Exception, System.TimeSpan, Task> onWaitAndRetry = null) where T : class;
    Task<RemoteResponse<T>> TokenGetAndRetryItemAsync<T>(System.Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null) where T : class;
    Task<RemoteResponse<T>> TokenGetAndRetryItemAsync<T>(Uri uri, Func<int, TimeSpan> sleepDurationProvider, int totalRetries, Func<System.Exception, System.TimeSpan, Task> onRetry = null) where T : class;
    /// <summary>
    /// These methods return value types, which the class-constrained generic methods cannot carry
    /// inside RemoteResponse.
    /// </summary>
    Task<RemoteResponse<int>> TokenGetAndRetryIntAsync<T>(System.Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null);
    Task<RemoteResponse<int>> TokenGetAndRetryIntAsync(System.Uri uri, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<System.Exception, System.TimeSpan, Task> onWaitAndRetry = null);
    Task<RemoteResponse<bool>> TokenGetAndRetryBooleanAsync<T>(System.Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null);
    Task<RemoteResponse<bool>> TokenGetAndRetryBooleanAsync(System.Uri uri, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<System.Exception, System.TimeSpan, Task> onWaitAndRetry = null);
    Task<RemoteResponse<DateTime>> TokenGetAndRetryDateTimeAsync(System.Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null);
    Task<RemoteResponse<DateTime>> TokenGetAndRetryDateTimeAsync(System.Uri uri, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<System.Exception, System.TimeSpan, Task> onWaitAndRetry = null);
    /// <summary>
    /// The Items variants mirror the single-item reads, with the same Token and retry overloads.
    /// </summary>
    Task<RemoteResponse<T>> GetItemsAsync<T>(System.Uri uri) where T : class;
    Task<RemoteResponse<T>> GetAndRetryItemsAsync<T>(System.Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null) where T : class;
    Task<RemoteResponse<T>> GetAndRetryItemsAsync<T>(System.Uri uri, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<System.Exception, System.TimeSpan, Task> onWaitAndRetry = null) where T : class;
    Task<RemoteResponse<T>> TokenGetItemsAsync<T>(System.Uri uri) where T : class;
    Task<RemoteResponse<T>> TokenGetAndRetryItemsAsync<T>(System.Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null) where T : class;
    Task<RemoteResponse<T>> TokenGetAndRetryItemsAsync<T>(System.Uri uri, Func<int, TimeSpan> sleepDurationProvider, int totalRetries, Func<System.Exception, System.TimeSpan, Task> onRetry = null) where T : class;
    /// <summary>
    /// School-code posts take the school code as an extra argument; this one yields a string result
    /// rather than a typed body.
    /// </summary>
    Task<RemoteResponse<string>> PostTokenHeaderAsync<T>(string schoolCode, System.Uri uri, T value) where T : class;
    /// <summary>
    /// X is the type of the body that is sent and T is the type of the result that is read back;
    /// the single-parameter overload uses one type for both.
    /// </summary>
    Task<RemoteResponse<T>> PostDataAsync<T, X>(string schoolCode, System.Uri uri, X value) where T : class where X : class;
    Task<RemoteResponse<T>> PostDataAsync<T>(string schoolCode, System.Uri uri, T value) where T : class;
    /// <summary>
    /// Posts a raw string body instead of a serialized object.
    /// </summary>
    Task<RemoteResponse<string>> PostTokenStringAsync(System.Uri uri, string value);
    Task<RemoteResponse<string>> PostTokenStringAsync<T>(System.Uri uri, T value) where T : class;
    Task<RemoteResponse<T>> PostTokenDataAsync<T>(System.Uri uri, T value) where T : class;
    Task<RemoteResponse<T>> PostTokenDataAsync<T, X>(System.Uri uri, X value) where T : class where X : class;
    /// <summary>
    /// Put and Delete expose only the HTTP status, so callers branch on HttpStatusCode instead of
    /// on RemoteResponse.
    /// </summary>
    Task<HttpStatusCode> PutTokenDataAsync<T>(System.Uri uri, T value) where T : class;
    Task<HttpStatusCode> DeleteTokenAsync(System.Uri uri);
}
