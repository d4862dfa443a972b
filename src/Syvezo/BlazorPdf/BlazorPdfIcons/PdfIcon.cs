/*
 * Placeholder icons: their art is missing, so each is a blank svg in its Color from this base class.
 */
using Microsoft.AspNetCore.Components.Rendering;

namespace Syvezo.BlazorPdf.BlazorPdfIcons;

public abstract class PdfIcon : ComponentBase
{
    [Parameter] public string? Color { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "svg");
        builder.AddAttribute(1, "fill", Color);
        builder.CloseElement();
    }
}

public class MenuIcon : PdfIcon;
public class RotateCWIcon : PdfIcon;
public class RotateCCWIcon : PdfIcon;
public class SwitchOrientationIcon : PdfIcon;
public class FirstPageIcon : PdfIcon;
public class LastPageIcon : PdfIcon;
public class ZoomResetIcon : PdfIcon;
public class FindIcon : PdfIcon;
public class PrintIcon : PdfIcon;
public class DownloadIcon : PdfIcon;
public class MetadataIcon : PdfIcon;
public class DrawIcon : PdfIcon;
