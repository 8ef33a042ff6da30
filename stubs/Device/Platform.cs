// Device stand-in: the services a platform adds to the app's window (its dispatcher and the answers
// to permission prompts), the handler that gives the app and its window their MauiContext, and the
// named font sizes that a platform registers.
using MellaLio.Mobile;
using Microsoft.Maui.Controls.Internals;
using MellaLio.Mobile.Services;
using Microsoft.Extensions.DependencyInjection;

namespace MellaLio.Device;

/// <summary>
/// The window's services: the app's container, plus what the platform answers itself. Pages and page
/// models are made here (as the app registers them: transient), so that what they take in is looked
/// up here too.
/// </summary>
sealed class PlatformServices(IServiceProvider app, IDispatcher dispatcher, DevicePermissions permissions) : IServiceProvider
{
    public object GetService(Type type)
    {
        if (type == typeof(IDispatcher)) return dispatcher;
        if (type == typeof(IPermissionsService)) return permissions;
        if (typeof(Page).IsAssignableFrom(type) || typeof(BasePageModel).IsAssignableFrom(type))
            return ActivatorUtilities.CreateInstance(this, type);
        return app.GetService(type);
    }
}

/// <summary>No native view exists: the handler only carries the MauiContext.</summary>
sealed class DeviceHandler(IMauiContext context) : IElementHandler
{
    public object PlatformView => null;
    public IElement VirtualView { get; private set; }
    public IMauiContext MauiContext => context;
    public void SetMauiContext(IMauiContext mauiContext) { }
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void Invoke(string command, object args = null) { }
    public void DisconnectHandler() => VirtualView = null;
}

/// <summary>The phone's permission prompts: each is granted, unless `deny PERMISSION` said otherwise.</summary>
sealed class DevicePermissions(Action<string> print) : IPermissionsService
{
    readonly HashSet<string> _denied = new(StringComparer.OrdinalIgnoreCase);

    public string Deny(string permission)
    {
        _denied.Add(permission.Trim());
        return $"({permission.Trim()} will be denied)";
    }

    PermissionStatus Status(string permission) => _denied.Contains(permission) ? PermissionStatus.Denied : PermissionStatus.Granted;

    Task<PermissionStatus> Ask(string permission)
    {
        print($"[permission] {permission}: {Status(permission)}");
        return Task.FromResult(Status(permission));
    }

    public Task<PermissionStatus> CheckLocationPermission() => Task.FromResult(Status("Location"));
    public Task<PermissionStatus> CheckAndRequestLocationPermission() => Ask("Location");
    public Task<PermissionStatus> CheckCameraPermission() => Ask("Camera");
}

/// <summary>XAML's named font sizes ("Small", "Large", ...), as an Android phone sizes them.</summary>
sealed class DeviceFontSizes : IFontNamedSizeService
{
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10,
        NamedSize.Medium => 17,
        NamedSize.Large => 22,
        NamedSize.Body => 16,
        NamedSize.Caption => 12,
        NamedSize.Header => 96,
        NamedSize.Title => 24,
        NamedSize.Subtitle => 16,
        _ => 14
    };
}
