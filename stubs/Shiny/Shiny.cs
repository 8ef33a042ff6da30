// Stand-in for Shiny and Shiny.Beacons (no registry here serves them): beacon ranging. The radio
// is the device's: BeaconRangingManager.ComeInRange is how a device stand-in reports a beacon.
using System.Reactive.Linq;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Maui.Hosting;
using Shiny.Beacons;

namespace Shiny
{
    public enum AccessState
    {
        Denied,
        Available
    }

    public static class ShinyExtensions
    {
        public static MauiAppBuilder UseShiny(this MauiAppBuilder builder) => builder;

        /// <summary>Registers the ranging manager unless the app registered its own already.</summary>
        public static IServiceCollection AddBeaconRanging(this IServiceCollection services)
        {
            services.TryAddSingleton<IBeaconRangingManager, BeaconRangingManager>();
            return services;
        }
    }
}

namespace Shiny.Hosting
{
    /// <summary>The app imports this namespace and uses nothing from it.</summary>
    static class NamespaceAnchor
    {
    }
}

namespace Shiny.Beacons
{
    public class BeaconRegion(string identifier, Guid uuid)
    {
        public string Identifier { get; } = identifier;
        public Guid Uuid { get; } = uuid;
    }

    public class Beacon(Guid uuid, ushort major)
    {
        public Guid Uuid { get; } = uuid;
        public ushort Major { get; } = major;
    }

    public interface IBeaconRangingManager
    {
        Task<AccessState> RequestAccess();
        IObservable<Beacon> WhenBeaconRanged(BeaconRegion region);
    }

    public class BeaconRangingManager : IBeaconRangingManager
    {
        static readonly List<Beacon> inRange = new();

        /// <summary>The answer to RequestAccess; a device stand-in sets Denied when Bluetooth is refused.</summary>
        public static AccessState Access { get; set; } = AccessState.Available;

        /// <summary>The radio hears this beacon from now on: ranging reports it about once a second.</summary>
        public static void ComeInRange(Beacon beacon)
        {
            lock (inRange)
            {
                if (!inRange.Any(b => b.Uuid == beacon.Uuid && b.Major == beacon.Major))
                    inRange.Add(beacon);
            }
        }

        /// <summary>The radio hears no beacon any more (a new phone in the same process).</summary>
        public static void OutOfRange()
        {
            lock (inRange)
                inRange.Clear();
        }

        public Task<AccessState> RequestAccess() => Task.FromResult(Access);

        public IObservable<Beacon> WhenBeaconRanged(BeaconRegion region) =>
            Observable.Timer(TimeSpan.Zero, TimeSpan.FromSeconds(1)).SelectMany(_ =>
            {
                lock (inRange)
                    return inRange.Where(b => b.Uuid == region.Uuid).ToArray();
            });
    }
}
