/*
 * Turns calls to the auth API into RemoteResponse values that carry the HTTP status code plus
 * either a deserialized item or an error message. Each public method forwards to a private Process
 * method, which sends the request through IAuthClient and reads the body as a string. On a success
 * status the body is parsed as JSON into the result type. Otherwise the body goes to
 * ReadErrorMessage. The header variant instead returns the value of the "Token" response header.
 * Every await uses ConfigureAwait(false), so continuations do not resume on the caller's context.
 */
using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace MellaLio.Mobile.Services
{
    public class AuthApiService : IAuthApiService
    {
        readonly IAuthClient _client;
        readonly INetworkService _networkService;

        public AuthApiService(IAuthClient client,
            INetworkService networkService)
        {
            _client = client;
            _networkService = networkService;
        }
         
        /// <summary>
        /// Returns the body of a GET deserialized into T, or the status code with an error message
        /// when the status is not a success.
        /// </summary>
        public async Task<RemoteResponse<T>> GetItemAsync<T>(string schoolCode, Uri uri) where T : class
        {
            var value = await ProcessGetItemRequest<T>(schoolCode, uri)
                                .ConfigureAwait(continueOnCapturedContext: false);

            return value;
        }

        /// <summary>
        /// Posts value and reports the "Token" response header as Item; a success response without
        /// that header gives an empty string, not null.
        /// </summary>
        public async Task<RemoteResponse<string>> PostHeaderAsync<T>(string schoolCode, Uri uri, T value) where T : class
        {
            var response = await ProcessPostHeaderRequest(schoolCode, uri, value)
                                .ConfigureAwait(continueOnCapturedContext: false);

            return response;
        }

        /// <summary>
        /// The request body and the expected response share the type T, so the reply is parsed into
        /// the same class that was sent.
        /// </summary>
        public async Task<RemoteResponse<T>> PostAsync<T>(string schoolCode, Uri uri, T value) where T : class
        {
            var response = await ProcessPostRequest<T>(schoolCode, uri, value)
                                .ConfigureAwait(continueOnCapturedContext: false);

            return response;
        }

        /// <summary>
        /// Sends an X and parses the reply as a T, for endpoints whose request and response shapes
        /// differ.
        /// </summary>
        public async Task<RemoteResponse<T>> PostAsync<T, X>(string schoolCode, Uri uri, X value) where T : class where X : class
        {
            var response = await ProcessPostRequest<T, X>(schoolCode, uri, value)
                                .ConfigureAwait(continueOnCapturedContext: false);

            return response;
        }

        async Task<RemoteResponse<T>> ProcessGetItemRequest<T>(string schoolCode, Uri uri)
        {
            var response = await _client.GetAsync(schoolCode, uri)
                                        .ConfigureAwait(continueOnCapturedContext: false);

            // The body is read before the status check because both branches need it: as data on
            // success, as an error payload otherwise.
            var rawResponse = await response.Content.ReadAsStringAsync()
                                                    .ConfigureAwait(continueOnCapturedContext: false);

            if (response.IsSuccessStatusCode)
            {
                // Parsing runs on a thread-pool task. Only ReadErrorMessage catches JsonException,
                // so a success body that is not valid JSON for T throws out to the caller.
                var item = await Task.Run(() => JsonConvert.DeserializeObject<T>(rawResponse))
                                     .ConfigureAwait(continueOnCapturedContext: false);

                return new RemoteResponse<T>
                {
                    StatusCode = response.StatusCode,
                    Item = item
                };
            }

            return new RemoteResponse<T>
            {
                StatusCode = response.StatusCode,
                ErrorMessage = await ReadErrorMessage(rawResponse).ConfigureAwait(continueOnCapturedContext: false)
            };
        }

        /// <summary>
        /// Same flow as the generic version, but the body is parsed as an int, so a body of 42
        /// gives Item 42.
        /// </summary>
        async Task<RemoteResponse<int>> ProcessGetItemRequest(string schoolCode, Uri uri)
        {
            var response = await _client.GetAsync(schoolCode, uri)
                                        .ConfigureAwait(continueOnCapturedContext: false);

            var rawResponse = await response.Content.ReadAsStringAsync()
                                                    .ConfigureAwait(continueOnCapturedContext: false);

            if (response.IsSuccessStatusCode)
            {
                var item = await Task.Run(() => JsonConvert.DeserializeObject<int>(rawResponse))
                                     .ConfigureAwait(continueOnCapturedContext: false);

                return new RemoteResponse<int>
                {
                    StatusCode = response.StatusCode,
                    Item = item
                };
            }

            return new RemoteResponse<int>
            {
                StatusCode = response.StatusCode,
                ErrorMessage = await ReadErrorMessage(rawResponse).ConfigureAwait(continueOnCapturedContext: false)
            };
        }

        async Task<RemoteResponse<string>> ProcessPostHeaderRequest<T>(string schoolCode, Uri uri, T value)
        {
            var response = await _client.PostAsync(schoolCode, uri, value)
                                        .ConfigureAwait(continueOnCapturedContext: false);

            var rawResponse = string.Empty;

            // On success the body is never read; only the response headers matter here.
            if (response.IsSuccessStatusCode)
            {
                rawResponse = string.Empty;

                // TryGetValues returns false when the header is absent, which leaves the empty
                // string. If the header has several values, only the first is used.
                if (response.Headers.TryGetValues("Token", out var values))
                {
                    rawResponse = values.First();
                }

                return new RemoteResponse<string>
                {
                    StatusCode = response.StatusCode,
                    Item = rawResponse
                };
            }

            // The body is read only on failure, so ReadErrorMessage can extract an error value
            // from it.
            rawResponse = await response.Content.ReadAsStringAsync()
                                                    .ConfigureAwait(continueOnCapturedContext: false);

            return new RemoteResponse<string>
            {
                StatusCode = response.StatusCode,
                ErrorMessage = await ReadErrorMessage(rawResponse).ConfigureAwait(continueOnCapturedContext: false)
            };
        }

        async Task<RemoteResponse<T>> ProcessPostRequest<T>(string schoolCode, Uri uri, T value)
        {
            var response = await _client.PostAsync<T>(schoolCode, uri, value)
                                        .ConfigureAwait(continueOnCapturedContext: false);

            var rawResponse = await response.Content.ReadAsStringAsync()
                                                    .ConfigureAwait(continueOnCapturedContext: false);

            if (response.IsSuccessStatusCode)
            {
                var item = await Task.Run(() => JsonConvert.DeserializeObject<T>(rawResponse))
                                     .ConfigureAwait(continueOnCapturedContext: false);

                return new RemoteResponse<T>
                {
                    StatusCode = response.StatusCode,
                    Item = item
                };
            }

            return new RemoteResponse<T>
            {
                StatusCode = response.StatusCode,
                ErrorMessage = await ReadErrorMessage(rawResponse).ConfigureAwait(continueOnCapturedContext: false)
            };
        }

        async Task<RemoteResponse<T>> ProcessPostRequest<T, X>(string schoolCode, Uri uri, X value)
        {
            // The client serializes value as X, while the reply below is parsed as T.
            var response = await _client.PostAsync<X>(schoolCode, uri, value)
                                        .ConfigureAwait(continueOnCapturedContext: false);

            var rawResponse = await response.Content.ReadAsStringAsync()
                                                    .ConfigureAwait(continueOnCapturedContext: false);

            if (response.IsSuccessStatusCode)
            {
                var item = await Task.Run(() => JsonConvert.DeserializeObject<T>(rawResponse))
                                     .ConfigureAwait(continueOnCapturedContext: false);

                return new RemoteResponse<T>
                {
                    StatusCode = response.StatusCode,
                    Item = item
                };
            }

            return new RemoteResponse<T>
            {
                StatusCode = response.StatusCode,
                ErrorMessage = await ReadErrorMessage(rawResponse).ConfigureAwait(continueOnCapturedContext: false)
            };
        }

        /// <summary>
        /// The Value of an error body, or null when the body is empty or not JSON.
        /// </summary>
        static async Task<string> ReadErrorMessage(string rawResponse)
        {
            // Only JsonException is caught, so a non-JSON error page (for example HTML from a
            // proxy) yields a null message instead of an exception. Other exception types still
            // propagate.
            try
            {
                var errorObject = await Task.Run(() => JsonConvert.DeserializeObject<ErrorValue>(rawResponse))
                                        .ConfigureAwait(continueOnCapturedContext: false);
                // A JSON body of null deserializes to a null object, and the null-conditional
                // turns that into a null message.
                return errorObject?.Value;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
