/*
 * Builds one session list item view by creating a FlexSessionListItemTemplate, attaching a new
 * NameScope to it and returning it as a plain object.
 */
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using MellaLio.Mobile;
using UXDivers.Mirimex;

namespace MellaLio.Mobile
{
	public partial class SchoolFlexSessionsTodayPage : BasePage
	{
		/// <summary>
		/// A new loader runs on each call, so every call returns a separate view instance.
		/// </summary>
		private static object CreateSessionView() => new FlexSessionTemplateLoader().LoadDataTemplate();

		private sealed class FlexSessionTemplateLoader
		{
			internal object LoadDataTemplate()
			{
				FlexSessionListItemTemplate flexSessionListItemTemplate = new FlexSessionListItemTemplate();
				NameScope nameScope = new NameScope();
				// Each instance gets its own NameScope rather than sharing one.
				NameScope.SetNameScope(flexSessionListItemTemplate, nameScope);
				return flexSessionListItemTemplate;
			}
		}
	}
}
