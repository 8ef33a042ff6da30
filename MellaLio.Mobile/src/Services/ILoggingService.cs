/*
 * Declares exception logging, with an overload that also records the page and method names.
 */
using System;
using System.Threading.Tasks;

namespace MellaLio.Mobile.Services;

public interface ILoggingService
{
    Task LogException(Exception e);

    Task LogException(Exception e, string pageName, string methodName);
}
