/*
 * Three source kinds, implicitly numbered Url 0, Base64 1, Binary 2.
 */
namespace Syvezo.BlazorPdf.Pdf;
public enum PdfSource
{
	Url,
	Base64,
	Binary,
}
