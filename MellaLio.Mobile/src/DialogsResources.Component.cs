/*
 * Registers dialog, notification and action-sheet values and styles in this dictionary.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Graphics;
using UXDivers.Mirimex;

namespace MellaLio.Mobile;

public partial class DialogsResources : ResourceDictionary
{
    /// <summary>
    /// A static key missing both here and app-wide throws KeyNotFoundException.
    /// </summary>
    private void InitializeComponent()
    {
        object GetStaticResource(string key)
        {
            if (TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException($"StaticResource not found for key {key}");
        }

        Style CreateDialogButtonStyle(string basedOnKey)
        {
            var style = new Style(typeof(Button)) { BasedOn = (Style)GetStaticResource(basedOnKey) };
            style.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = new DynamicResource("DialogsButtonHeightRequest") });
            style.Setters.Add(new Setter { Property = Button.CornerRadiusProperty, Value = new DynamicResource("DialogsButtonCornerRadius") });
            style.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = new DynamicResource("DialogsButtonWidthRequest") });
            style.Setters.Add(new Setter { Property = View.MarginProperty, Value = new DynamicResource("DialogsButtonMargin") });
            return style;
        }

        this.Add("DialogsCloseWhenBackgroundIsClicked", false);
        this.Add("DialogsIconsSize", 22d);
        this.Add("CustomActionSheetPositioning", LayoutOptions.End);
        this.Add("CustomActionSheetFontSize", 16d);
        this.Add("DialogsVerticalPositioning", LayoutOptions.Center);
        this.Add("DialogsIsSeparatorVisible", true);
        this.Add("DialogsTitleFontSize", new XamlDoubleAlias { Value = (double)GetStaticResource("LargeFontSize") });
        this.Add("DialogsBodyFontSize", new XamlDoubleAlias { Value = (double)GetStaticResource("BaseFontSize") });
        this.Add("DialogsBodySmallFontSize", new XamlDoubleAlias { Value = (double)GetStaticResource("SmallFontSize") });
        this.Add("NotificationsVerticalPositioning", LayoutOptions.Start);
        this.Add("NotificationsFontSize", 14d);
        this.Add("NotificationsIconSize", 40d);
        this.Add("NotificationsPadding", new Thickness(20d));

        var customActionSheetStyle = new Style(typeof(VisualElement));
        customActionSheetStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = new DynamicResource("CustomActionSheetBackgroundColor") });
        customActionSheetStyle.Setters.Add(new Setter { Property = Effects.BackgroundGradientProperty, Value = new DynamicResource("CustomActionSheetGradient") });
        this.Add("CustomActionSheetStyle", customActionSheetStyle);

        var listViewStyle = new Style(typeof(ListView));
        listViewStyle.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Colors.Transparent });
        listViewStyle.Setters.Add(new Setter { Property = ListView.SeparatorVisibilityProperty, Value = SeparatorVisibility.None });
        listViewStyle.Setters.Add(new Setter { Property = ListView.RowHeightProperty, Value = 55 });
        this.Add("CustomActionSheetListViewStyle", listViewStyle);

        var titleStyle = new Style(typeof(Label));
        titleStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("CustomActionSheetTextColor") });
        titleStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
        titleStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = GetStaticResource("CustomActionSheetFontSize") });
        titleStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation });
        titleStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
        this.Add("CustomActionSheetTitleStyle", titleStyle);

        var labelStyle = new Style(typeof(Label));
        labelStyle.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
        labelStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("CustomActionSheetTextColor") });
        labelStyle.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
        labelStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = GetStaticResource("CustomActionSheetFontSize") });
        labelStyle.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Fill });
        labelStyle.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Start });
        labelStyle.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
        labelStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.TailTruncation });
        this.Add("CustomActionSheetLabelStyle", labelStyle);

        var iconStyle = new Style(typeof(Label)) { BasedOn = (Style)GetStaticResource("FontIconFARegular") };
        iconStyle.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = GetStaticResource("CustomActionSheetFontSize") });
        iconStyle.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new DynamicResource("CustomActionSheetTextColor") });
        this.Add("CustomActionSheetIconStyle", iconStyle);

        this.Add("DialogPrimaryActionButtonStyle", CreateDialogButtonStyle("PrimaryActionButtonStyle"));
        this.Add("DialogSecondaryActionButtonStyle", CreateDialogButtonStyle("SecondaryActionButtonStyle"));
        this.Add("DialogNotificationButtonStyle", CreateDialogButtonStyle("NotificationButtonStyle"));
        this.Add("DialogSaveButtonStyle", CreateDialogButtonStyle("SaveButtonStyle"));
        this.Add("DialogDeleteButtonStyle", CreateDialogButtonStyle("DeleteButtonStyle"));
        this.Add("DialogOutlineInverseButtonStyle", CreateDialogButtonStyle("OutlineInverseButtonStyle"));
        this.Add("DialogOutlineButtonStyle", CreateDialogButtonStyle("OutlineButtonStyle"));
        this.Add("DialogPrimaryActionOutlineButtonStyle", CreateDialogButtonStyle("PrimaryActionOutlineButtonStyle"));
        this.Add("DialogSecondaryActionOutlineButtonStyle", CreateDialogButtonStyle("SecondaryActionOutlineButtonStyle"));
        this.Add("DialogSaveOutlineButtonStyle", CreateDialogButtonStyle("SaveOutlineButtonStyle"));
        this.Add("DialogDeleteOutlineButtonStyle", CreateDialogButtonStyle("DeleteOutlineButtonStyle"));
    }
}
