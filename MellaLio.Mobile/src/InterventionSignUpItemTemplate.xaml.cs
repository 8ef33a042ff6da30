/*
 * A MAUI content view whose layout comes from its paired XAML markup.
 */
using Microsoft.Maui.Controls;

#nullable disable
namespace MellaLio.Mobile
{
  public partial class InterventionSignUpItemTemplate : ContentView
  {
    
    /// <summary>
    /// InitializeComponent builds the XAML-defined children; without it the view stays empty.
    /// </summary>
    public InterventionSignUpItemTemplate() => this.InitializeComponent();
  }
}
