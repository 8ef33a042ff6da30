/*
 * Checks the map-setup license, then registers MapHandler for Map and MapPinHandler for Pin, and
 * returns the same builder so setup calls can chain.
 */
using Microsoft.Maui.Controls.Maps;
using Microsoft.Maui.Hosting;
using Microsoft.Maui.Maps.Handlers;
using UXDivers.Mirimex.Licensing;

namespace UXDivers.Mirimex.Maps;

public static class AppBuilderExtensions
{
	public static MauiAppBuilder UseMirimexMaps(this MauiAppBuilder builder)
	{
		LicenseVerifier.VerifyFeature(LicenseFeatures.MapsSetup);
		
		builder.ConfigureMauiHandlers(handlers =>
		{
			handlers.AddHandler<Map, MapHandler>();
			handlers.AddHandler<Pin, MapPinHandler>();
		});

		return builder;
	}
}
