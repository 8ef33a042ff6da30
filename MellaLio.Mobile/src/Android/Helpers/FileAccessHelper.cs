/*
 * Builds a full path for the given file name inside the MyDocuments special folder, as reported by
 * Environment.GetFolderPath.
 */
using Android.Content.Res;

namespace MellaLio.Mobile.Android.Helpers;

public class FileAccessHelper
{
	public static string GetLocalFilePath(string filename)
	{
		return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), filename);
	}
}
