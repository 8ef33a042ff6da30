/*
 * Android class that satisfies the shared IStatusBarColor contract, with a parameterless
 * constructor and the light and dark status bar methods that the contract names.
 */
using AndroidX.Core.View;
using AndroidColor = Android.Graphics.Color;

namespace MellaLio.Mobile.Android.Helpers;

public class StatusBarColor : MellaLio.Mobile.Helpers.IStatusBarColor
{
	public StatusBarColor()
    {
	}

    public void SetLightStatusBar()
	{
	}

	public void SetDarkStatusBar()
	{
	}
}
