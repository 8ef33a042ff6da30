using System.Windows.Input;

namespace MellaLio.Mobile;

/// <summary>
/// A search entry: pressing return runs CompletedCommand, which filters the page's list by the
/// entry's Text.
/// </summary>
public class CustomSearchBar : Entry
{
    public static readonly BindableProperty CompletedCommandProperty = BindableProperty.Create(nameof(CompletedCommand), typeof(ICommand), typeof(CustomSearchBar));

    public CustomSearchBar()
    {
        Completed += (_, _) =>
        {
            if (CompletedCommand?.CanExecute(null) == true)
                CompletedCommand.Execute(null);
        };
    }

    public ICommand CompletedCommand
    {
        get => (ICommand)GetValue(CompletedCommandProperty);
        set => SetValue(CompletedCommandProperty, value);
    }
}
