/*
 * Exposes the path of the converted project for callers to read or set.
 */
using Cinch;

namespace MelmeNix.Application.Infrastructure
{
    public interface IAskConvertViewModel
    {
        string ConvertedProjectPath { get; set; }
    }
}
