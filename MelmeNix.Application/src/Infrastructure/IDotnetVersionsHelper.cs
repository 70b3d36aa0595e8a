/*
 * Reports the installed .NET versions as a list of Version values.
 */
using System;
using System.Collections.Generic;

namespace MelmeNix.Application.Infrastructure
{
    public interface IDotnetVersionsHelper
    {
        List<Version> GetInstalledDotnetVersions();
    }
}
