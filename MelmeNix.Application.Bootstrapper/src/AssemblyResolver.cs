/*
 * Answers failed assembly loads in the current AppDomain by returning an assembly already loaded
 * there. Names containing ".resources" in any case are refused; other requested names are split by
 * regex into name, version and public key token and compared with each loaded assembly's full name
 * split the same way. RegisterService must run before the failing load.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace MelmeNix.Application.Bootstrapper;
public class AssemblyResolver
{

    #region register service
    public static void RegisterService()
    {
        AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
    }

    private static Assembly? CurrentDomain_AssemblyResolve(object? sender, ResolveEventArgs args)
    {
        if (IsResources(args.Name))
        {
            return null;
        }
        return TryLoadAssembly(args.Name);
    }

    #endregion

    #region helpers
    private static AssemblyInfo ExtractFileInfo(string name)
    {
        // Greedy matching ties groups 2 to 4 to the values after the last three '=' signs, so "A,
        // Version=1.0, Culture=neutral, PublicKeyToken=ab" gives 1.0, neutral and ab; culture is
        // ignored.
        const string pattern = @"(.*?),.*\=(.*),.*\=(.*),.*\=(.*)";
        if (Regex.IsMatch(name, pattern, RegexOptions.Singleline))
        {
            var match = Regex.Match(name, pattern, RegexOptions.Singleline);
            return new AssemblyInfo
            {
                Name = match.Groups[1].Value,
                Version = match.Groups[2].Value,
                PublicKeyToken = match.Groups[4].Value
            };
        }

        // Names with fewer than three '=' fields get all-null properties.
        return new AssemblyInfo();
    }

    private static bool IsResources(string name)
    {
        var uppercase = name.ToUpper(CultureInfo.InvariantCulture);
        return uppercase.Contains(".RESOURCES") ;
    }

    private static Assembly? ResolverAssemblyInCurrentDomain(AssemblyInfo assemblyInfo)
    {
        foreach (var assemblyLoad in AppDomain.CurrentDomain.GetAssemblies())
        {
            var fileInfo = ExtractFileInfo(assemblyLoad.FullName);
            // Ordinal, case-sensitive comparisons; the first loaded match wins.
            if (assemblyInfo.Name != fileInfo.Name) continue;
            if (assemblyInfo.Version != fileInfo.Version) continue;
            if (assemblyInfo.PublicKeyToken != fileInfo.PublicKeyToken) continue;
            return assemblyLoad;
        }
        return null;
    }

    private static Assembly? TryLoadAssembly(string name)
    {
        var fileInfo = ExtractFileInfo(name);
        return ResolverAssemblyInCurrentDomain(fileInfo);
    }

    internal class AssemblyInfo
    {
        public string? Name { get; set; }
        public string? PublicKeyToken { get; set; }
        public string? Version { get; set; }
    } 
    #endregion
}
