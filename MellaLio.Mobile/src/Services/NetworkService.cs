using System;
using MellaLio.Mobile.Models;
using Polly;
using Polly.Timeout;

namespace MellaLio.Mobile.Services;

/// <summary>
/// Service to assist with remote service calls.
/// </summary>
public class NetworkService : INetworkService
{
    /// <summary>
    /// Invokes the <paramref name="func"/> with the default retry count and returns the remote response.
    /// </summary>
    /// <param name="func"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public async Task<RemoteResponse<T>> Retry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func)
    {
        return await RetryInner(func).ConfigureAwait(false);
    }

    /// <summary>
    /// Invokes the <paramref name="func"/> with a specific count count and returns the remote response.
    /// </summary>
    /// <param name="func"></param>
    /// <param name="retryCount"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public async Task<RemoteResponse<T>> Retry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func, int retryCount)
    {
        return await RetryInner(func, retryCount).ConfigureAwait(false);
    }

    /// <summary>
    /// Invokes the <paramref name="func"/> with a specific count count and returns the remote response.
    /// Takes a function as a parameter that gets called when a retry occurs.
    /// </summary>
    /// <param name="func"></param>
    /// <param name="retryCount"></param>
    /// <param name="onRetry"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public async Task<RemoteResponse<T>> Retry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func,
        int retryCount, Func<Exception, int, Task> onRetry)
    {
        return await RetryInner(func, retryCount, onRetry).ConfigureAwait(false);
    }

    /// <summary>
    /// Invokes the <paramref name="func"/> with default count and returns the remote response.
    /// Allows for a sleepDurationProvider to a wait prior to each retry.
    /// </summary>
    /// <param name="func"></param>
    /// <param name="sleepDurationProvider"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public async Task<RemoteResponse<T>> WaitAndRetry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func, Func<int, TimeSpan> sleepDurationProvider)
    {
        return await WaitAndRetryInner(func, sleepDurationProvider).ConfigureAwait(false);
    }

    /// <summary>
    /// Invokes the <paramref name="func"/> with a specific count count and returns the remote response.
    /// Allows for a sleepDurationProvider to a wait prior to each retry.
    /// </summary>
    /// <param name="func"></param>
    /// <param name="sleepDurationProvider"></param>
    /// <param name="retryCount"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public async Task<RemoteResponse<T>> WaitAndRetry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func,
        Func<int, TimeSpan> sleepDurationProvider, int retryCount)
    {
        return await WaitAndRetryInner(func, sleepDurationProvider, retryCount).ConfigureAwait(false);
    }

    /// <summary>
    /// Invokes the <paramref name="func"/> with a specific count count and returns the remote response.
    /// Allows for a sleepDurationProvider to a wait prior to each retry and the ability to specify an action when a retry occurs.
    /// </summary>
    /// <param name="func"></param>
    /// <param name="sleepDurationProvider"></param>
    /// <param name="retryCount"></param>
    /// <param name="onRetryAsync"></param>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public async Task<RemoteResponse<T>> WaitAndRetry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func,
        Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<Exception, TimeSpan, Task>? onRetryAsync)
    {
        return await WaitAndRetryInner(func, sleepDurationProvider, retryCount, onRetryAsync).ConfigureAwait(false);
    }
    
    /// <summary>
    /// Up to retryCount extra attempts follow a failure. The default of 1 allows at most two calls,
    /// and 3 allows at most four. If every attempt fails, the last exception is rethrown and not
    /// turned into a response.
    /// </summary>
    internal async Task<T> RetryInner<T>(Func<CancellationToken, Task<T>>? func, int retryCount = 1,
        Func<Exception, int, Task>? onRetry = null)
    {
        // Polly rejects a null retry callback, so a no-op task stands in when none is given. The
        // int passed to onRetry is the retry number, starting at 1.
        var onRetryInner = onRetry ?? (((e, i) => Task.Factory.StartNew(() => { })));

        var timeoutPolicy = Policy.TimeoutAsync(Helpers.AppConstants.DefaultTimeoutSeconds);
        var retryPolicy = Policy.Handle<Exception>().Or<TimeoutException>()
            .RetryAsync(retryCount, onRetryAsync: onRetryInner);

        // The timeout is the outer policy, so its five seconds cover all attempts together, not
        // each one. It is optimistic: it ends a call only if func observes the token it receives,
        // and then throws TimeoutRejectedException.
        var policies = timeoutPolicy.WrapAsync(retryPolicy);

        return await policies.ExecuteAsync(func, CancellationToken.None).ConfigureAwait(false);
    }

    /// <summary>
    /// sleepDurationProvider gets the retry number, starting at 1. For example, n =&gt;
    /// TimeSpan.FromSeconds(n) with retryCount 3 waits 1, 2 and 3 seconds, and those waits count
    /// against the same five-second limit.
    /// </summary>
    internal async Task<T> WaitAndRetryInner<T>(Func<CancellationToken, Task<T>>? func,
        Func<int, TimeSpan> sleepDurationProvider, int retryCount = 1,
        Func<Exception, TimeSpan, Task>? onRetryAsync = null)
    {
        // onRetryAsync receives the failure and the wait about to be taken. A no-op stands in when
        // it is null, because Polly refuses a null callback.
        var onRetryInner = onRetryAsync ?? (((e, t) => Task.Factory.StartNew(() => { })));

        var timeoutPolicy = Policy.TimeoutAsync(Helpers.AppConstants.DefaultTimeoutSeconds);
        var retryPolicy = Policy.Handle<Exception>().Or<TimeoutException>()
            .WaitAndRetryAsync(retryCount, sleepDurationProvider, onRetryAsync: onRetryInner);

        // As above, one five-second limit spans every attempt and every wait between them.
        var policies = timeoutPolicy.WrapAsync(retryPolicy);

        return await policies.ExecuteAsync(func, CancellationToken.None).ConfigureAwait(false);
    }
}
