// The viewer and its menu as the library joins them, with the script mocked.
using Bunit;
using Microsoft.AspNetCore.Components.Forms;
using Syvezo.BlazorPdf;
using Xunit;
using static Syvezo.BlazorPdf.PdfMenuItemLocation;

/// <summary>
/// Drives the PDF viewer through bUnit against a mocked script module and checks both the rendered
/// markup and the calls the viewer makes into that module. The constructor sets up the mock, so
/// each test starts with a document of three pages. Tests render the viewer with Viewer, press
/// buttons by their visible text with Click, and read back the arguments of recorded calls with
/// Sent.
/// </summary>
public class PdfViewerTests : BunitContext
{
    private readonly BunitJSModuleInterop _script;

    public PdfViewerTests()
    {
        _script = JSInterop.SetupModule();
        // Loose mode lets calls that have no setup of their own, such as render, print and
        // download, succeed with default results.
        _script.Mode = JSRuntimeMode.Loose;
        _script.Setup<PdfLoadResult>("load", _ => true).SetResult(new() { Pages = 3 });
    }

    /// <summary>
    /// The Url is added first, so a caller's set can add more parameters to it.
    /// </summary>
    private IRenderedComponent<PdfViewer> Viewer(Action<ComponentParameterCollectionBuilder<PdfViewer>> set = null) =>
        Render<PdfViewer>(p => { p.Add(v => v.Url, "a.pdf"); set?.Invoke(p); });

    private static IRenderedComponent<PdfViewer> Click(IRenderedComponent<PdfViewer> viewer, params string[] buttons)
    {
        // The buttons are searched again before every click, because each click can re-render the
        // toolbar and menu.
        foreach (var text in buttons) viewer.FindAll("button").First(b => b.TextContent.Trim() == text).Click();
        return viewer;
    }

    /// <summary>
    /// Gives the argument at one position from every recorded call of a function, in call order.
    /// </summary>
    private IEnumerable<object> Sent(string function, int argument) => _script.Invocations[function].Select(i => i.Arguments[argument]);

    [Fact]
    public void ShowsPageOneOfAUrlBase64OrBytes()
    {
        Render<PdfViewer>(p => p.Add(v => v.Base64, "JVBERg=="));
        Render<PdfViewer>(p => p.Add(v => v.Binary, [1]));
        Assert.Equal("1 / 3", Viewer().Find("span").TextContent);
        // The three loads send 1 for Base64, 2 for bytes and 0 for a Url as their second argument.
        Assert.Equal([1, 2, 0], Sent("load", 1));
    }

    [Fact]
    public void ToolbarAndMenuSendPagesZoomRotationAndTools()
    {
        var pages = new List<int>();
        Click(Viewer(p => p.Add(v => v.OnPageChanged, e => pages.Add(e.CurrentPage))), "‹", "›", "›", "›", "First page", "Last page",
            "−", "−", "−", "−", "+", "Reset zoom", "Rotate clockwise", "Rotate counterclockwise", "Rotate counterclockwise",
            "Switch orientation", "Print", "Download", "Draw");
        // Previous on page 1 and next on page 3 raise no event, which leaves 2, 3, 1, 3.
        Assert.Equal([2, 3, 1, 3], pages);
        Assert.Equal([1, 2, 3, 1, 3], Sent("render", 1).Take(5));
        // The zoom steps down by 0.25 and stays at 0.25. The fourth minus still renders at 0.25,
        // then plus gives 0.5 and reset gives 1.0.
        Assert.Equal([1.0, 0.75, 0.5, 0.25, 0.25, 0.5, 1.0], Sent("render", 2).Skip(4).Take(7));
        Assert.Equal([0, 90, 0, 270, 0], Sent("render", 3).Skip(10));
        Assert.All(["print", "download", "toggleDrawing"], function => Assert.Single(_script.Invocations[function]));
    }

    [Fact]
    public void MenuClosesByTriggerOverlayOrItem()
    {
        // The menu trigger is the button whose text is empty.
        var viewer = Click(Viewer(), "");
        viewer.Find(".blazorpdf-toolbar__menu-overlay").Click();
        // Pressing the trigger twice opens the menu and closes it again.
        Assert.DoesNotContain("is-visible", Click(viewer, "", "").Markup);
        Assert.DoesNotContain("is-visible", Click(viewer, "", "Reset zoom").Markup);
    }

    [Fact]
    public void PlacementScrollModeColourAndLabelsFollowTheHost()
    {
        var viewer = Viewer(p => p.Add(v => v.ScrollMode, true).Add(v => v.FindButtonLocation, Both)
            .Add(v => v.PrintButtonLocation, Toolbar).Add(v => v.DownloadButtonLocation, Both).Add(v => v.DrawButtonLocation, None)
            .Add(v => v.Colors, new("red")).Add(v => v.LocalizedStrings, new(DownloadDocument: "Save")));
        // The toolbar's tools, the menu trigger (empty), then the menu's.
        Assert.Equal("Print Save  Save", string.Join(" ", viewer.FindAll("button").Select(b => b.TextContent.Trim())
            .Where(t => t is "" or "Find" or "Print" or "Save" or "Draw")));
        Assert.DoesNotContain("currentColor", viewer.Markup);
        // The single true is the scroll mode passed to the only render call.
        Assert.Equal([true], Sent("render", 4));
    }

    [Fact]
    public void FindGoesToThePageTheScriptFindsAndMetadataShowsInAPanel()
    {
        _script.Setup<int>("find", _ => true).SetResult(3);
        _script.Setup<Dictionary<string, string>>("metadata", _ => true).SetResult(new() { ["Title"] = "A" });
        var viewer = Click(Viewer(), "Find");
        viewer.Find("input").Input("last words");
        viewer.Find("form").Submit();
        // The search text and 1 follow the call's first argument.
        Assert.Equal(["last words", 1], _script.Invocations["find"][0].Arguments.Skip(1));
        Assert.Equal("3 / 3", viewer.Find("span").TextContent);
        Assert.Empty(Click(viewer, "Find").FindAll("form"));
        Assert.Equal("Title A", Click(viewer, "View metadata").Find(".blazorpdf-metadata div").TextContent);
        Assert.Empty(Click(viewer, "×").FindAll(".blazorpdf-metadata"));
    }

    [Fact]
    public void UploadHandsTheFileToTheHostAndItsLoadErrorIsShownRaisedAndDisablesInput()
    {
        // With no OnFileUploaded handler, no file input is rendered.
        Assert.Empty(Viewer().FindAll("input"));
        (PdfViewerFileUploaded file, PdfViewerError error) = (null, null);
        var viewer = Viewer(p => p.Add(v => v.OnFileUploaded, f => file = f).Add(v => v.OnError, e => error = e));
        // This setup replaces the earlier load result, so the upload's load fails.
        _script.Setup<PdfLoadResult>("load", _ => true).SetResult(new() { Name = "E", Message = "Bad." });
        viewer.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary([37], "a.pdf"));
        Assert.Equal(("a.pdf", 1L, "Bad."), (file.FileName, file.Size, error.Message));
        Assert.Equal([2, file.Contents], _script.Invocations["load"][^1].Arguments.Skip(1));
        Assert.Equal("E: Bad.", viewer.Find(".blazorpdf-error").TextContent);
        // After the failed load, only one button stays enabled.
        Assert.Single(viewer.FindAll("button:enabled"));
    }
}
