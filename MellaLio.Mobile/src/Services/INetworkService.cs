/*
 * Declares retry wrappers around an operation that takes a CancellationToken and returns
 * RemoteResponse<T>. Retry overloads add a retry count and an async callback given the exception
 * and an int; WaitAndRetry overloads add a function from int to a TimeSpan delay, and their
 * callback receives the exception and a TimeSpan.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile.Services;

public interface INetworkService
{
    Task<RemoteResponse<T>> Retry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func);

    Task<RemoteResponse<T>> Retry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func, int retryCount);

    Task<RemoteResponse<T>> Retry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func,
        int retryCount,
        Func<Exception, int, Task> onRetry);

    Task<RemoteResponse<T>> WaitAndRetry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func,
        Func<int, TimeSpan> sleepDurationProvider);

    Task<RemoteResponse<T>> WaitAndRetry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func,
        Func<int, TimeSpan> sleepDurationProvider,
        int retryCount);

    Task<RemoteResponse<T>> WaitAndRetry<T>(Func<CancellationToken, Task<RemoteResponse<T>>> func,
        Func<int, TimeSpan> sleepDurationProvider,
        int retryCount,
        Func<Exception, TimeSpan, Task> onRetryAsync);
}
