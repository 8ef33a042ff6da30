/*
 * Declares calls scoped by school code against a Uri: one GET and three POSTs, each wrapped in
 * RemoteResponse.
 */
using System.Threading.Tasks;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile.Services;

public interface IAuthApiService
{
    Task<RemoteResponse<T>> GetItemAsync<T>(string schoolCode, System.Uri uri) where T : class;
    /// <summary>
    /// Returns a string result rather than the posted type.
    /// </summary>
    Task<RemoteResponse<string>> PostHeaderAsync<T>(string schoolCode, System.Uri uri, T value) where T : class;
    Task<RemoteResponse<T>> PostAsync<T>(string schoolCode, System.Uri uri, T value) where T : class;
    /// <summary>
    /// Sends a body of type X and reads a result of type T.
    /// </summary>
    Task<RemoteResponse<T>> PostAsync<T, X>(string schoolCode, System.Uri uri, X value) where T : class where X : class;
}
