global using Microsoft.AspNetCore.Components;
global using System;
global using Syvezo.BlazorPdf;
global using Syvezo.BlazorPdf.Internal;
global using Syvezo.BlazorPdf.BlazorPdfIcons;
