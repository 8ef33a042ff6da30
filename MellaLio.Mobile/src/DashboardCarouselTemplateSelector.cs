using MellaLio.Mobile.Models;
using MellaLio.Mobile.Models.Enums;
using Microsoft.Maui.Controls;

namespace MellaLio.Mobile;

public class DashboardCarouselTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Each template stays null until assigned, and a null one is returned as is.
    /// </summary>
    public DataTemplate? Logo { get; set; }

    public DataTemplate? News { get; set; }

    public DataTemplate? Emergency { get; set; }

    /// <summary>
    /// Selects the carousel template for a dashboard item.
    /// </summary>
    /// <param name="item">
    /// The dashboard item to select a template for.
    /// </param>
    /// <param name="container">
    /// Carousel container. Unused in this override.
    /// </param>
    /// <returns>
    /// Data template to use based on the type of dashboard item provided.
    /// </returns>
    protected override DataTemplate OnSelectTemplate(
        object item,
        BindableObject container)
    {
        // Items must be DashboardItem instances; any other type throws InvalidCastException here,
        // and a null item throws when Type is read.
        var dashboardItem = (DashboardItem) item;

        switch (dashboardItem.Type)
        {
            case DashboardItemType.Logo:
                return Logo;
            case DashboardItemType.News:
                return News;
            case DashboardItemType.Emergency:
                return Emergency;
            // Any type not listed above shows the logo slide.
            default:
                return Logo;
        }
    }
}
