/*
 * Defines the plain data types the PDF viewer exchanges with its host: an immutable page-position
 * snapshot for events, a record of an uploaded file, a mutable page-position model, and an error
 * carrying an optional name and message. They hold values only and have no behaviour.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using System.Runtime.Versioning;
using System.Text.Json.Serialization;

namespace Syvezo.BlazorPdf;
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
    /// Gets or sets the binary contens of the file.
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
