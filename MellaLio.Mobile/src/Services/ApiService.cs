/*
 * Wraps an injected IClient so callers get typed RemoteResponse results from GET, POST, PUT and
 * DELETE calls. Each public method is a thin entry point that hands off to a private Process
 * method. That method sends the request and, for the JSON kinds, reads the body and deserializes
 * it with Newtonsoft.Json only when the status code is a success. The retrying overloads put the
 * same Process call inside a lambda and pass it to INetworkService.Retry or WaitAndRetry, together
 * with the caller's count, delay provider and callback. The only state is the two read-only
 * dependencies set once in the constructor.
 */
using System.Net;

using Polly;

using MellaLio.Mobile.Helpers;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile.Services;

public class ApiService : IApiService
{
	/// <summary>
	/// The transport. Every request here goes through one of its GetAsync, TokenGetAsync,
	/// PostAsync, TokenPostAsync, TokenPutAsync or TokenDeleteAsync methods.
	/// </summary>
	readonly IClient _client;
	/// <summary>
	/// Used only to run Process methods under Retry or WaitAndRetry. No request is sent through it
	/// directly.
	/// </summary>
	readonly INetworkService _networkService;

	public ApiService(IClient client, INetworkService networkService)
	{
		_client = client;
		_networkService = networkService;
	}

	/// <summary>
	/// Sends one request with no retry. ConfigureAwait(false) here and on later awaits lets
	/// continuations resume without going back to the caller's synchronization context.
	/// </summary>
	public async Task<RemoteResponse<T>> GetItemAsync<T>(Uri uri)
		where T : class
	{
		return await ProcessGetItemRequest<T>(uri)
			.ConfigureAwait(false);
	}

	/// <summary>
	/// Each call of the lambda runs ProcessGetItemRequest again, so every attempt sends a new GET
	/// rather than reusing an earlier response. The lambda's argument is ignored, and retryCount
	/// and onRetry are passed on unchanged.
	/// </summary>
	public async Task<RemoteResponse<T>> GetAndRetryItemAsync<T>(Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null)
		where T : class
	{
		// Process methods return non-success status codes inside the RemoteResponse instead of
		// throwing. So whatever causes another attempt must come from Retry itself or from an
		// exception raised by the client or the deserializer.
		var result = await _networkService.Retry(async (_) =>
		{
			return await ProcessGetItemRequest<T>(uri);
		}, retryCount, onRetry)
		.ConfigureAwait(false);

		return result;
	}

	/// <summary>
	/// Same as the overload above but goes through WaitAndRetry, which also gets
	/// sleepDurationProvider. How that provider's int argument is chosen is left to WaitAndRetry.
	/// </summary>
	public async Task<RemoteResponse<T>> GetAndRetryItemAsync<T>(Uri uri, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<Exception, TimeSpan, Task> onWaitAndRetry = null)
		where T : class
	{
		var result = await _networkService.WaitAndRetry(async (_) =>
		{
			return await ProcessGetItemRequest<T>(uri);
		}, sleepDurationProvider, retryCount, onWaitAndRetry)
		.ConfigureAwait(false);

		return result;
	}

	/// <summary>
	/// Sends through TokenGetAsync instead of GetAsync, and its deserialization adds the enum
	/// converter noted at ProcessTokenGetItemRequest.
	/// </summary>
	public async Task<RemoteResponse<T>> TokenGetItemAsync<T>(Uri uri)
		where T : class
	{
		return await ProcessTokenGetItemRequest<T>(uri)
			.ConfigureAwait(false);
	}

	public async Task<RemoteResponse<T>> TokenGetAndRetryItemAsync<T>(Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null)
		where T : class
	{
		var result = await _networkService.Retry(async (_) =>
		{
			return await ProcessTokenGetItemRequest<T>(uri);
		}, retryCount, onRetry)
		.ConfigureAwait(false);

		return result;
	}

	public async Task<RemoteResponse<T>> TokenGetAndRetryItemAsync<T>(Uri uri, Func<int, TimeSpan> sleepDurationProvider, int totalRetries, Func<Exception, TimeSpan, Task> onRetry = null)
		where T : class
	{
		var result = await _networkService.WaitAndRetry(async (_) =>
		{
			return await ProcessTokenGetItemRequest<T>(uri);
		}, sleepDurationProvider, totalRetries, onRetry)
		.ConfigureAwait(false);

		return result;
	}

	/// <summary>
	/// These value-type variants deserialize the body straight into int. When the status is not a
	/// success, Item is 0, not null, so callers must check StatusCode to tell a failure from a real
	/// 0.
	/// </summary>
	public async Task<RemoteResponse<int>> TokenGetAndRetryIntAsync<T>(Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null)
	{
		var result = await _networkService.Retry(async (_) =>
		{
			return await ProcessTokenGetItemRequest<int>(uri);
		}, retryCount, onRetry)
		.ConfigureAwait(false);

		return result;
	}

	public async Task<RemoteResponse<int>> TokenGetAndRetryIntAsync(Uri uri, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<Exception, TimeSpan, Task> onWaitAndRetry = null)
	{
		var result = await _networkService.WaitAndRetry(async (_) =>
		{
			return await ProcessTokenGetItemRequest<int>(uri);
		}, sleepDurationProvider, retryCount, onWaitAndRetry)
		.ConfigureAwait(false);

		return result;
	}

	/// <summary>
	/// When the status is not a success, Item is false, so a failed call and a genuine false answer
	/// look the same unless StatusCode is checked.
	/// </summary>
	public async Task<RemoteResponse<bool>> TokenGetAndRetryBooleanAsync<T>(Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null)
	{
		var result = await _networkService.Retry(async (_) =>
		{
			return await ProcessTokenGetItemRequest<bool>(uri);
		}, retryCount, onRetry)
		.ConfigureAwait(false);

		return result;
	}

	public async Task<RemoteResponse<bool>> TokenGetAndRetryBooleanAsync(Uri uri, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<Exception, TimeSpan, Task> onWaitAndRetry = null)
	{
		var result = await _networkService.WaitAndRetry(async (_) =>
		{
			return await ProcessTokenGetItemRequest<bool>(uri);
		}, sleepDurationProvider, retryCount, onWaitAndRetry)
		.ConfigureAwait(false);

		return result;
	}

	/// <summary>
	/// When the status is not a success, Item holds default(DateTime), which is DateTime.MinValue.
	/// </summary>
	public async Task<RemoteResponse<DateTime>> TokenGetAndRetryDateTimeAsync(Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null)
	{
		var result = await _networkService.Retry(async (_) =>
		{
			return await ProcessTokenGetItemRequest<DateTime>(uri);
		}, retryCount, onRetry)
		.ConfigureAwait(false);

		return result;
	}

	public async Task<RemoteResponse<DateTime>> TokenGetAndRetryDateTimeAsync(Uri uri, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<Exception, TimeSpan, Task> onWaitAndRetry = null)
	{
		var result = await _networkService.WaitAndRetry(async (_) =>
		{
			return await ProcessTokenGetItemRequest<DateTime>(uri);
		}, sleepDurationProvider, retryCount, onWaitAndRetry)
		.ConfigureAwait(false);

		return result;
	}

	/// <summary>
	/// The result goes in Items, not Item. T is the element type, so a JSON array of three objects
	/// yields an Items list of three entries.
	/// </summary>
	public async Task<RemoteResponse<T>> GetItemsAsync<T>(Uri uri)
		where T : class
	{
		return await ProcessGetItemsRequest<T>(uri)
			.ConfigureAwait(false);
	}

	public async Task<RemoteResponse<T>> GetAndRetryItemsAsync<T>(Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null)
		where T : class
	{
		var result = await _networkService.Retry(async (_) =>
		{
			return await ProcessGetItemsRequest<T>(uri);
		}, retryCount, onRetry)
		.ConfigureAwait(false);

		return result;
	}

	public async Task<RemoteResponse<T>> GetAndRetryItemsAsync<T>(Uri uri, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<Exception, TimeSpan, Task> onWaitAndRetry = null)
		where T : class
	{
		var result = await _networkService.WaitAndRetry(async (_) =>
		{
			return await ProcessGetItemsRequest<T>(uri);
		}, sleepDurationProvider, retryCount, onWaitAndRetry)
		.ConfigureAwait(false);

		return result;
	}

	public async Task<RemoteResponse<T>> TokenGetItemsAsync<T>(Uri uri)
		where T : class
	{
		return await ProcessTokenGetItemsRequest<T>(uri)
			.ConfigureAwait(false);
	}

	/// <summary>
	/// Same retry wiring as the single-item token methods, but built on
	/// ProcessTokenGetItemsRequest.
	/// </summary>
	public async Task<RemoteResponse<T>> TokenGetAndRetryItemsAsync<T>(Uri uri, int retryCount, Func<Exception, int, Task> onRetry = null)
		where T : class
	{
		var result = await _networkService.Retry(async (_) =>
		{
			return await ProcessTokenGetItemsRequest<T>(uri);
		}, retryCount, onRetry)
		.ConfigureAwait(false);

		return result;
	}

	public async Task<RemoteResponse<T>> TokenGetAndRetryItemsAsync<T>(Uri uri, Func<int, TimeSpan> sleepDurationProvider, int totalRetries, Func<Exception, TimeSpan, Task> onRetry = null)
		where T : class
	{
		var result = await _networkService.WaitAndRetry(async (_) =>
		{
			return await ProcessTokenGetItemsRequest<T>(uri);
		}, sleepDurationProvider, totalRetries, onRetry)
		.ConfigureAwait(false);

		return result;
	}

	/// <summary>
	/// Returns only the status code and the "Token" response header. The body is never read.
	/// </summary>
	public async Task<RemoteResponse<string>> PostTokenHeaderAsync<T>(string schoolCode, Uri uri, T value)
		where T : class
	{
		return await ProcessPostTokenHeaderRequest(schoolCode, uri, value)
			.ConfigureAwait(false);
	}

	/// <summary>
	/// Sends a T and reads the reply back as T. The &lt;T, X&gt; overload below sends an X and
	/// deserializes the reply as a different type T.
	/// </summary>
	public async Task<RemoteResponse<T>> PostDataAsync<T>(string schoolCode, Uri uri, T value)
		where T : class
	{
		return await ProcessPostDataRequest(schoolCode, uri, value)
			.ConfigureAwait(false);
	}

	public async Task<RemoteResponse<T>> PostDataAsync<T, X>(string schoolCode, Uri uri, X value)
		where T : class
		where X : class
	{
		return await ProcessPostDataRequest<T, X>(schoolCode, uri, value)
			.ConfigureAwait(false);
	}

	/// <summary>
	/// The reply body comes back as a raw string and is never deserialized.
	/// </summary>
	public async Task<RemoteResponse<string>> PostTokenStringAsync(Uri uri, string value)
	{
		return await ProcessTokenPostStringRequest(uri, value)
			.ConfigureAwait(false);
	}

	public async Task<RemoteResponse<string>> PostTokenStringAsync<T>(Uri uri, T value)
		where T : class
	{
		return await ProcessTokenPostStringRequest(uri, value)
			.ConfigureAwait(false);
	}

	public async Task<RemoteResponse<T>> PostTokenDataAsync<T>(Uri uri, T value)
		where T : class
	{
		return await ProcessTokenPostDataRequest(uri, value)
			.ConfigureAwait(false);
	}

	public async Task<RemoteResponse<T>> PostTokenDataAsync<T, X>(Uri uri, X value)
		where T : class
		where X : class
	{
		return await ProcessTokenPostDataRequest<T, X>(uri, value)
			.ConfigureAwait(false);
	}

	/// <summary>
	/// PUT and DELETE report only the status code, and any response body is left unread.
	/// </summary>
	public async Task<HttpStatusCode> PutTokenDataAsync<T>(Uri uri, T value)
		where T : class
	{
		return await ProcessTokenPutDataRequest(uri, value)
			.ConfigureAwait(false);
	}

	public async Task<HttpStatusCode> DeleteTokenAsync(Uri uri)
	{
		return await ProcessTokenDeleteRequest(uri)
			.ConfigureAwait(false);
	}

	async Task<RemoteResponse<T>> ProcessGetItemRequest<T>(Uri uri)
	{
		var response = await _client.GetAsync(uri)
			.ConfigureAwait(false);

		// Stays default (null for a reference T) unless the status is a success, so a null Item
		// alone does not show whether the call failed.
		var item = default(T);

		if (response.IsSuccessStatusCode)
		{
			var rawResponse = await response.Content.ReadAsStringAsync()
				.ConfigureAwait(false);

			// Deserialization runs on the thread pool through Task.Run, which keeps the parsing
			// work off the calling thread.
			item = await Task.Run(() => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(rawResponse))
				.ConfigureAwait(false);
		}

		return new RemoteResponse<T>
		{
			StatusCode = response.StatusCode,
			Item = item
		};
	}

	async Task<RemoteResponse<T>> ProcessGetItemsRequest<T>(Uri uri)
	{
		var response = await _client.GetAsync(uri)
			.ConfigureAwait(false);

		if (response.IsSuccessStatusCode)
		{
			var rawResponse = await response.Content.ReadAsStringAsync()
				.ConfigureAwait(false);

			// When IsNotNullOrEmpty rejects a success body, deserialization is skipped and the
			// status-only response below is returned, with Items unset.
			if (rawResponse.IsNotNullOrEmpty())
			{
				// The whole body is parsed as a JSON array of T, then copied into a list with
				// ToList.
				var items = await Task.Run(() => Newtonsoft.Json.JsonConvert.DeserializeObject<IEnumerable<T>>(rawResponse))
					.ConfigureAwait(false);
				return new RemoteResponse<T>
				{
					StatusCode = response.StatusCode,
					Items = items.ToList()
				};
			}
		}

		// Reached on any non-success status and on an empty success body. In both cases the caller
		// sees only StatusCode.
		return new RemoteResponse<T>
		{
			StatusCode = response.StatusCode
		};
	}

	async Task<RemoteResponse<T>> ProcessTokenGetItemRequest<T>(Uri uri)
	{
		var response = await _client.TokenGetAsync(uri)
			.ConfigureAwait(false);

		var item = default(T);

		if (response.IsSuccessStatusCode)
		{
			var rawResponse = await response.Content.ReadAsStringAsync()
				.ConfigureAwait(false);

			// UnknownEnumConverter is supplied only on this token single-item path. Every other
			// deserialization in this class uses default settings.
			item = await Task.Run(() => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(rawResponse, new Newtonsoft.Json.JsonSerializerSettings
			{
				Converters = new List<Newtonsoft.Json.JsonConverter> { new UnknownEnumConverter() }
			}))
			.ConfigureAwait(false);
		}

		return new RemoteResponse<T>
		{
			StatusCode = response.StatusCode,
			Item = item
		};
	}

	async Task<RemoteResponse<T>> ProcessTokenGetItemsRequest<T>(Uri uri)
	{
		var response = await _client.TokenGetAsync(uri)
			.ConfigureAwait(false);

		if (response.IsSuccessStatusCode)
		{
			var rawResponse = await response.Content.ReadAsStringAsync()
				.ConfigureAwait(false);

			if (rawResponse.IsNotNullOrEmpty())
			{
				// Uses default settings, without the UnknownEnumConverter that
				// ProcessTokenGetItemRequest passes.
				var items = await Task.Run(() => Newtonsoft.Json.JsonConvert.DeserializeObject<IEnumerable<T>>(rawResponse))
					.ConfigureAwait(false);
				return new RemoteResponse<T>
				{
					StatusCode = response.StatusCode,
					Items = items.ToList()
				};
			}
		}

		return new RemoteResponse<T>
		{
			StatusCode = response.StatusCode
		};
	}

	async Task<RemoteResponse<string>> ProcessPostTokenHeaderRequest<T>(string schoolCode, Uri uri, T value)
	{
		// schoolCode is passed to PostAsync alongside the payload. How it is sent is up to the
		// client.
		var response = await _client.PostAsync(schoolCode, uri, value)
			.ConfigureAwait(false);

		var remoteResponse = new RemoteResponse<string>
		{
			StatusCode = response.StatusCode
		};

		// The header is read whatever the status code, so a failed response that still carries a
		// Token header gives a non-null Item. If the header is absent, Item stays unset. If it
		// holds two values, only the first is kept.
		if (response.Headers.TryGetValues("Token", out var responseToken))
		{
			remoteResponse.Item = responseToken.First();
		}
		return remoteResponse;
	}

	/// <summary>
	/// value is sent as X and the success body is parsed as T. For example, a login object can be
	/// posted and a profile object read back.
	/// </summary>
	async Task<RemoteResponse<T>> ProcessPostDataRequest<T, X>(string schoolCode, Uri uri, X value)
	{
		var response = await _client.PostAsync(schoolCode, uri, value)
			.ConfigureAwait(false);

		var item = default(T);

		if (response.IsSuccessStatusCode)
		{
			var rawResponse = await response.Content.ReadAsStringAsync()
				.ConfigureAwait(false);

			item = await Task.Run(() => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(rawResponse))
				.ConfigureAwait(false);
		}

		return new RemoteResponse<T>
		{
			StatusCode = response.StatusCode,
			Item = item
		};
	}

	/// <summary>
	/// Single-type form of the method above: the payload and the parsed reply share type T.
	/// </summary>
	async Task<RemoteResponse<T>> ProcessPostDataRequest<T>(string schoolCode, Uri uri, T value)
	{
		var response = await _client.PostAsync(schoolCode, uri, value)
			.ConfigureAwait(false);

		var item = default(T);

		if (response.IsSuccessStatusCode)
		{
			var rawResponse = await response.Content.ReadAsStringAsync()
				.ConfigureAwait(false);

			item = await Task.Run(() => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(rawResponse))
				.ConfigureAwait(false);
		}

		return new RemoteResponse<T>
		{
			StatusCode = response.StatusCode,
			Item = item
		};
	}

	async Task<RemoteResponse<string>> ProcessTokenPostStringRequest(Uri uri, string value)
	{
		// The string is passed to TokenPostAsync as is.
		var response = await _client.TokenPostAsync(uri, value)
			.ConfigureAwait(false);

		var item = new RemoteResponse<string>
		{
			StatusCode = response.StatusCode,
			Item = await response.Content.ReadAsStringAsync().ConfigureAwait(false)
		};

		return item;
	}

	async Task<RemoteResponse<string>> ProcessTokenPostStringRequest<T>(Uri uri, T value)
	{
		// Same as the string overload, except that value is passed as a T, with its encoding left
		// to TokenPostAsync.
		var response = await _client.TokenPostAsync(uri, value)
			.ConfigureAwait(false);

		var item = new RemoteResponse<string>
		{
			StatusCode = response.StatusCode,
			Item = await response.Content.ReadAsStringAsync().ConfigureAwait(false)
		};

		return item;
	}

	async Task<RemoteResponse<T>> ProcessTokenPostDataRequest<T>(Uri uri, T value)
	{
		var response = await _client.TokenPostAsync(uri, value)
			.ConfigureAwait(false);

		// As in the other POST paths, Item is parsed only on a success status and otherwise stays
		// default.
		var item = default(T);

		if (response.IsSuccessStatusCode)
		{
			var rawResponse = await response.Content.ReadAsStringAsync()
				.ConfigureAwait(false);

			item = await Task.Run(() => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(rawResponse))
				.ConfigureAwait(false);
		}

		return new RemoteResponse<T>
		{
			StatusCode = response.StatusCode,
			Item = item
		};
	}

	async Task<RemoteResponse<T>> ProcessTokenPostDataRequest<T, X>(Uri uri, X value)
	{
		// Sends an X and parses a successful reply as T, the token counterpart of the two-type
		// ProcessPostDataRequest.
		var response = await _client.TokenPostAsync(uri, value)
			.ConfigureAwait(false);

		var item = default(T);

		if (response.IsSuccessStatusCode)
		{
			var rawResponse = await response.Content.ReadAsStringAsync()
				.ConfigureAwait(false);

			item = await Task.Run(() => Newtonsoft.Json.JsonConvert.DeserializeObject<T>(rawResponse))
				.ConfigureAwait(false);
		}

		return new RemoteResponse<T>
		{
			StatusCode = response.StatusCode,
			Item = item
		};
	}

	async Task<HttpStatusCode> ProcessTokenPutDataRequest<T>(Uri uri, T value)
	{
		// The response body is not read, so callers learn only whether the server accepted the
		// update.
		var response = await _client.TokenPutAsync(uri, value)
			.ConfigureAwait(false);

		return response.StatusCode;
	}

	async Task<HttpStatusCode> ProcessTokenDeleteRequest(Uri uri)
	{
		// Only the status code is passed back. Any body the server sends with a DELETE reply is
		// ignored.
		var response = await _client.TokenDeleteAsync(uri)
			.ConfigureAwait(false);

		return response.StatusCode;
	}
}
