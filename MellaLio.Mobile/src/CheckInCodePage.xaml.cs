/*
 * Binds the injected page model, focuses the code entry 400 ms after the page appears, and removes
 * that focus when entry completes.
 */
namespace MellaLio.Mobile;
public partial class CheckInCodePage : BasePage
{
    public CheckInCodePage(CheckInCodePageModel vm)
    {
        InitializeComponent();
        BindingContext = vm;

        // The handler is attached once in the constructor and never detached here.
        CodeEntry.Completed += HandleCompleted;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await Task.Delay(400);
        CodeEntry.Focus();
    }

    public void HandleCompleted(object sender, EventArgs e)
    {
        CodeEntry.Unfocus();
    }
}
