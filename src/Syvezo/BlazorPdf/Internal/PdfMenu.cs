/*
 * Builds the toolbar's drop-down menu by hand through RenderTreeBuilder, reading everything it
 * shows from the cascaded PdfViewer: icon colour, localized labels, button locations, scroll mode
 * and whether input is disabled. A single _isMenuOpen flag drives both the menu's visibility class
 * and a click-catching overlay, and the trigger button and overlay both flip it. Every item closes
 * the menu before awaiting its viewer action. The Find item instead goes through the parent's
 * ToggleFind callback.
 */
using System.ComponentModel;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syvezo.BlazorPdf.Internal;

/// <summary>
/// Hidden from IntelliSense completion for consumers even though the type stays public.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public class PdfMenu: ComponentBase
{
    /// <summary>
    /// Inserted with AddMarkupContent, so it renders as raw HTML rather than escaped text.
    /// </summary>
    private const string DividerMarkup = "<hr class=\"blazorpdf-toolbar__menu-divider\">";

    /// <summary>
    /// Starts false, so the menu is first rendered hidden and without the overlay.
    /// </summary>
    private bool _isMenuOpen;
    
    /// <summary>
    /// The menu does not open search itself; it hands off to the parent through this callback.
    /// </summary>
    [Parameter,EditorRequired] public EventCallback ToggleFind { get; set; }
    /// <summary>
    /// Used without null checks throughout rendering, so the component only works inside a
    /// PdfViewer cascade.
    /// </summary>
    [CascadingParameter] public required PdfViewer PdfViewer { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "blazorpdf-toolbar__item");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "blazorpdf-toolbar__menu-wrapper");

        builder.OpenElement(4, "button");
        builder.AddAttribute(5, "type", "button");
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
        builder.AddAttribute(7, "class", "blazorpdf-toolbar__menu-trigger-button");
        builder.OpenElement(8, "span");
        builder.OpenComponent<MenuIcon>(9);
        builder.AddComponentParameter(10, "Color", PdfViewer.Colors.Icon);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // The overlay exists only while the menu is open, so a click on it always toggles the menu
        // closed.
        if (_isMenuOpen)
        {
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "blazorpdf-toolbar__menu-overlay");
            builder.AddAttribute(13, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleMenu));
            builder.CloseElement();
        }

        // The menu container is always rendered and only its class changes; when closed the class
        // value ends in a trailing space.
        builder.OpenElement(14, "div");
        builder.AddAttribute(15, "class", "blazorpdf-toolbar__menu " + (_isMenuOpen ? "is-visible" : ""));
        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "blazorpdf-toolbar__menu-content");

        // Each item takes one outer sequence number (18–32); AddMenuItem wraps its content in a
        // region, so its inner numbers can restart at 0 without clashing.
        AddMenuItem<RotateCWIcon>(builder, 18, PdfViewer.LocalizedStrings.RotateClockwise,
            () => HandleMenuAction(PdfViewer.RotateClockwiseAsync));
        AddMenuItem<RotateCCWIcon>(builder, 19, PdfViewer.LocalizedStrings.RotateCounterclockwise,
            () => HandleMenuAction(PdfViewer.RotateCounterclockwiseAsync));
        AddMenuItem<SwitchOrientationIcon>(builder, 20, PdfViewer.LocalizedStrings.SwitchOrientation,
            () => HandleMenuAction(PdfViewer.SwitchOrientationAsync));

        builder.AddMarkupContent(21, DividerMarkup);

        AddMenuItem<FirstPageIcon>(builder, 22, PdfViewer.LocalizedStrings.FirstPage,
            () => HandleMenuAction(PdfViewer.FirstPageAsync));
        AddMenuItem<LastPageIcon>(builder, 23, PdfViewer.LocalizedStrings.LastPage,
            () => HandleMenuAction(PdfViewer.LastPageAsync));

        builder.AddMarkupContent(24, DividerMarkup);

        AddMenuItem<ZoomResetIcon>(builder, 25, PdfViewer.LocalizedStrings.ResetZoom,
            () => HandleMenuAction(PdfViewer.ResetZoomAsync));

        builder.AddMarkupContent(26, DividerMarkup);

        // Find and Draw appear only when ScrollMode is false and their location is Menu or Both.
        if (PdfViewer is { ScrollMode: false } && IsShownInMenu(PdfViewer.FindButtonLocation))
        {
            AddMenuItem<FindIcon>(builder, 27, PdfViewer.LocalizedStrings.Find, InvokeToggleFind);
        }

        if (IsShownInMenu(PdfViewer.PrintButtonLocation))
        {
            AddMenuItem<PrintIcon>(builder, 28, PdfViewer.LocalizedStrings.PrintDocument,
                () => HandleMenuAction(PdfViewer.PrintDocumentAsync));
        }

        if (IsShownInMenu(PdfViewer.DownloadButtonLocation))
        {
            AddMenuItem<DownloadIcon>(builder, 29, PdfViewer.LocalizedStrings.DownloadDocument,
                () => HandleMenuAction(PdfViewer.DownloadDocumentAsync));
        }

        AddMenuItem<MetadataIcon>(builder, 30, PdfViewer.LocalizedStrings.ViewMetadata,
            () => HandleMenuAction(PdfViewer.ViewMetadataAsync));

        // The divider sits inside the condition, so no stray divider is rendered when Draw is
        // omitted.
        if (PdfViewer is { ScrollMode: false } && IsShownInMenu(PdfViewer.DrawButtonLocation))
        {
            builder.AddMarkupContent(31, DividerMarkup);
            AddMenuItem<DrawIcon>(builder, 32, PdfViewer.LocalizedStrings.Draw,
                () => HandleMenuAction(PdfViewer.ToggleDrawingAsync));
        }

        // These four closes match the content, menu, wrapper and item divs, in that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    private void AddMenuItem<TIcon>(RenderTreeBuilder builder, int sequence, string text, Func<Task> onClick)
        where TIcon : Microsoft.AspNetCore.Components.IComponent
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "type", "button");
        builder.AddAttribute(2, "class", "blazorpdf-toolbar__menu-menu-item");
        // Evaluated on every render, so items enable or disable as the viewer's state changes.
        builder.AddAttribute(3, "disabled", PdfViewer.InputDisabled());
        // The receiver is this component, so Blazor re-renders it around the awaited action.
        builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, onClick));
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "blazorpdf-toolbar__menu-menu-item-icon");
        builder.OpenComponent<TIcon>(7);
        builder.AddComponentParameter(8, "Color", PdfViewer.Colors.Icon);
        builder.CloseComponent();
        builder.CloseElement();
        // Separates the icon span from the text span.
        builder.AddMarkupContent(9, " ");
        builder.OpenElement(10, "span");
        builder.AddAttribute(11, "class", "blazorpdf-toolbar__menu-menu-item-text");
        builder.AddContent(12, text);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }

    private static bool IsShownInMenu(PdfMenuItemLocation location)
    {
        // Returns true for Menu or Both and false for every other location.
        return location is PdfMenuItemLocation.Menu or PdfMenuItemLocation.Both;
    }

    private void ToggleMenu()
    {
        _isMenuOpen = !_isMenuOpen;
    }
    
    private async Task HandleMenuAction(Func<Task> action)
    {
        // The flag is cleared before awaiting, so if the action yields, the re-render Blazor
        // issues at that point already shows the menu hidden.
        _isMenuOpen = false;
        await action();
    }

    private async Task InvokeToggleFind()
    {
        // Closes the menu the same way as HandleMenuAction, then hands off to the parent.
        _isMenuOpen = false;
        await ToggleFind.InvokeAsync();
    }

}
