/*
 * Builds the page from its page model, which the base constructor receives before the components
 * are initialized.
 */
using MellaLio.Mobile.Models;

namespace MellaLio.Mobile;

public partial class LifeLinePage : BasePage
{
    public LifeLinePage(LifelinePageModel pageModel) : base(pageModel) => this.InitializeComponent();
}
