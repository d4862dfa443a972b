/*
 * Builds random lowercase letter strings through an extension method on string.
 */
namespace MudBlazorPdf.Extensions;

internal static class StringExtensions
{
    private static readonly Random _random = new();
    
    public static string GenerateRandomString(this string s, int length = 12)
    {
        // Each of the length alphabet copies yields one random letter, so zero gives an empty
        // string.
        return new string(Enumerable.Repeat("abcdefghijklmnopqrstuvwxyz", length)
            .Select(alphabet => alphabet[_random.Next(alphabet.Length)]).ToArray());
    }
}
