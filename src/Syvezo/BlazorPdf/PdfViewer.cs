/*
 * The viewer's code beside its markup (PdfViewer.razor): it hands each job to its script.
 * Defines the plain data types the PDF viewer exchanges with its host: an immutable page-position
 * snapshot for events, a record of an uploaded file, a mutable page-position model, and an error
 * carrying an optional name and message; what a host may set and the script's load result.
 * They hold values only and have no behaviour.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using MudBlazorPdf.Extensions;
using Syvezo.BlazorPdf.Pdf;
using static Syvezo.BlazorPdf.PdfMenuItemLocation;

namespace Syvezo.BlazorPdf;

public partial class PdfViewer
{
    private readonly string _id = string.Empty.GenerateRandomString();
    private readonly PdfViewerModel _model = new();
    private IJSObjectReference? _script;
    private object? _source;
    private double _scale = 1;
    private int _rotation;
    private bool _landscape, _findOpen;
    private string _findText = "";
    private Dictionary<string, string>? _metadata;
    private PdfViewerError? _error;

    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Parameter] public string? Url { get; set; }
    [Parameter] public string? Base64 { get; set; }
    [Parameter] public byte[]? Binary { get; set; }
    [Parameter] public bool ScrollMode { get; set; }
    [Parameter] public PdfMenuItemLocation FindButtonLocation { get; set; } = Menu;
    [Parameter] public PdfMenuItemLocation PrintButtonLocation { get; set; } = Menu;
    [Parameter] public PdfMenuItemLocation DownloadButtonLocation { get; set; } = Menu;
    [Parameter] public PdfMenuItemLocation DrawButtonLocation { get; set; } = Menu;
    [Parameter] public PdfViewerColors Colors { get; set; } = new();
    [Parameter] public PdfViewerLocalizedStrings LocalizedStrings { get; set; } = new();
    [Parameter] public EventCallback<PdfViewerEventArgs> OnPageChanged { get; set; }
    [Parameter] public EventCallback<PdfViewerError> OnError { get; set; }
    [Parameter] public EventCallback<PdfViewerFileUploaded> OnFileUploaded { get; set; }

    public bool InputDisabled() => _model.TotalPages == 0;
    public Task FirstPageAsync() => GoToPageAsync(1);
    public Task LastPageAsync() => GoToPageAsync(_model.TotalPages);
    public Task PreviousPageAsync() => GoToPageAsync(_model.CurrentPage - 1);
    public Task NextPageAsync() => GoToPageAsync(_model.CurrentPage + 1);
    public Task ZoomInAsync() => RenderAsync(() => _scale += 0.25);
    public Task ZoomOutAsync() => RenderAsync(() => _scale = Math.Max(0.25, _scale - 0.25));
    public Task ResetZoomAsync() => RenderAsync(() => _scale = 1);
    public Task RotateClockwiseAsync() => RenderAsync(() => _rotation = (_rotation + 90) % 360);
    public Task RotateCounterclockwiseAsync() => RenderAsync(() => _rotation = (_rotation + 270) % 360);
    // Landscape is a quarter turn on top of the rotation.
    public Task SwitchOrientationAsync() => RenderAsync(() => _landscape = !_landscape);
    public void ToggleFind() => _findOpen = !_findOpen;
    public Task PrintDocumentAsync() => _script!.InvokeVoidAsync("print", _id).AsTask();
    public Task DownloadDocumentAsync() => _script!.InvokeVoidAsync("download", _id).AsTask();
    public Task ToggleDrawingAsync() => _script!.InvokeVoidAsync("toggleDrawing", _id).AsTask();

    public async Task ViewMetadataAsync()
    {
        _metadata = await _script!.InvokeAsync<Dictionary<string, string>>("metadata", _id);
        StateHasChanged();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        object? source = Url ?? Base64 ?? (object?)Binary;
        if (source != null && !Equals(source, _source))
        {
            _source = source;
            await LoadAsync(Url != null ? PdfSource.Url : Base64 != null ? PdfSource.Base64 : PdfSource.Binary, source);
        }
    }

    private async Task LoadAsync(PdfSource kind, object source)
    {
        _script ??= await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Syvezo.BlazorPdf/blazorpdf.js");
        var result = await _script.InvokeAsync<PdfLoadResult>("load", _id, (int)kind, source);
        _model.TotalPages = result.Pages;
        _model.CurrentPage = Math.Min(1, result.Pages);
        _metadata = null;
        _error = result.Pages > 0 ? null : result;
        StateHasChanged();
        await (_error == null ? RenderAsync() : OnError.InvokeAsync(_error));
    }

    private async Task RenderAsync(Action? change = null)
    {
        change?.Invoke();
        await _script!.InvokeVoidAsync("render", _id, _model.CurrentPage, _scale, (_rotation + (_landscape ? 90 : 0)) % 360, ScrollMode);
        StateHasChanged();
    }

    private async Task GoToPageAsync(int page)
    {
        page = Math.Clamp(page, 1, _model.TotalPages);
        if (page != _model.CurrentPage)
        {
            _model.CurrentPage = page;
            await RenderAsync();
            await OnPageChanged.InvokeAsync(new PdfViewerEventArgs(page, _model.TotalPages));
        }
    }

    private async Task FindAsync() => await GoToPageAsync(await _script!.InvokeAsync<int>("find", _id, _findText, _model.CurrentPage));

    private async Task UploadAsync(InputFileChangeEventArgs e)
    {
        var contents = new byte[e.File.Size];
        await e.File.OpenReadStream(long.MaxValue).ReadExactlyAsync(contents);
        await LoadAsync(PdfSource.Binary, contents);
        await OnFileUploaded.InvokeAsync(new PdfViewerFileUploaded { FileName = e.File.Name, Contents = contents, Size = e.File.Size });
    }

    private static bool IsInToolbar(PdfMenuItemLocation location) => location is Toolbar or Both;
}

/// <summary>
/// Event data whose page values are fixed when the object is constructed and cannot change
/// afterwards, unlike PdfViewerModel, which uses settable properties for the same two values.
/// </summary>
public class PdfViewerEventArgs(int currentPage, int totalPages)
{
    /// <summary>
    /// Gets the current page number the user is on.
    /// </summary>
    public int CurrentPage { get; } = currentPage;

    /// <summary>
    /// Gets the total number of pages in the PDF document.
    /// </summary>
    public int TotalPages { get; } = totalPages;
}

/// <summary>
/// Represents a file that has been uploaded to the PDF viewer.
/// </summary>
public class PdfViewerFileUploaded
{
    /// <summary>
    /// Gets or sets the name of the uploaded file.
    /// </summary>
    public required string FileName { get; set; }
    /// <summary>
    /// Gets or sets the binary contents of the file.
    /// </summary>
    public required byte[] Contents { get; set; }

    /// <summary>
    /// Gets or sets the size of the file.
    /// </summary>
    public required long Size { get; set; }
}

/// <summary>
/// Represents the model for the PDF viewer.
/// </summary>
public class PdfViewerModel
{
    /// <summary>
    /// Gets or sets the current page number the user is on.
    /// </summary>
    public int CurrentPage{ get; set; }
    /// <summary>
    /// Gets or sets the total number of pages in the PDF document.
    /// </summary>
    public int TotalPages { get; set; }
}
/// <summary>
/// Describes a viewer error; both Name and Message may be null, so readers must handle either being
/// absent.
/// </summary>
public class PdfViewerError
{
    /// <summary>
    /// Gets or sets the name of the error.
    /// </summary>
    public string? Name { get; set; }
    /// <summary>
    /// Gets or sets the error message.
    /// </summary>
    public string? Message { get; set; }
}

public enum PdfMenuItemLocation
{
    None,
    Toolbar,
    Menu,
    Both,
}

public record PdfViewerColors(string Icon = "currentColor");

/// <summary>
/// The menu's labels, English unless a host sets them.
/// </summary>
public record PdfViewerLocalizedStrings(
    string RotateClockwise = "Rotate clockwise",
    string RotateCounterclockwise = "Rotate counterclockwise",
    string SwitchOrientation = "Switch orientation",
    string FirstPage = "First page",
    string LastPage = "Last page",
    string ResetZoom = "Reset zoom",
    string Find = "Find",
    string PrintDocument = "Print",
    string DownloadDocument = "Download",
    string ViewMetadata = "View metadata",
    string Draw = "Draw");

/// <summary>
/// The script's load answer: the page count, or none and the error.
/// </summary>
internal class PdfLoadResult : PdfViewerError
{
    public int Pages { get; set; }
}
