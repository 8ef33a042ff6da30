// Stand-in for Mopups' MopupService (no registry here serves the package): the stack of popups
// shown over the app's window. The top of PopupStack is what the screen shows above the page.
using Microsoft.Maui.Controls;
using Mopups.Pages;

namespace Mopups.Services
{
    public static class MopupService
    {
        public static PopupNavigation Instance { get; } = new();
    }

    public class PopupNavigation
    {
        readonly List<PopupPage> stack = new();

        /// <summary>The open popups, bottom first; the last one is on top.</summary>
        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (stack) return stack.ToArray(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            ArgumentNullException.ThrowIfNull(page);
            lock (stack)
            {
                if (stack.Contains(page))
                    throw new InvalidOperationException("The page is already in the popup stack.");
                stack.Add(page);
            }

            // Over the window: the popup takes the app's resources, like the page under it.
            page.Parent = (Element)Application.Current?.Windows.FirstOrDefault() ?? Application.Current;
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            PopupPage page;
            lock (stack)
            {
                if (stack.Count == 0)
                    throw new InvalidOperationException("No popup in the popup stack.");
                page = stack[^1];
                stack.RemoveAt(stack.Count - 1);
            }

            page.SendDisappearing();
            page.Parent = null;
            return Task.CompletedTask;
        }

        public async Task PopAllAsync(bool animate = true)
        {
            while (PopupStack.Count > 0)
                await PopAsync(animate);
        }
    }
}
