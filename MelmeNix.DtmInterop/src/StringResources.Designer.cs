using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

/// <summary>
/// Provides strongly typed access to resources (localizable strings, etc.).
/// </summary>
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode()]
internal sealed class StringResources
{
    private static ResourceManager _resourceManager;

    private static CultureInfo _resourceCulture;

    internal StringResources()
    {
    }

    /// <summary>
    /// Gets the cached ResourceManager instance used by this class.
    /// </summary>
    internal static ResourceManager GetResourceManager()
    {
        _resourceManager ??= new ResourceManager(ResourceStrings.bk(-1209110659), typeof(StringResources).Assembly);
        return _resourceManager;
    }

    /// <summary>
    /// Gets the culture that overrides the current thread's CurrentUICulture
    /// for resource lookups using this strongly typed resource class.
    /// </summary>
    internal static CultureInfo GetResourceCulture()
    {
        return _resourceCulture;
    }

    /// <summary>
    /// Overrides the current thread's CurrentUICulture property for all
    /// resource lookups using this strongly typed resource class.
    /// </summary>
    internal static void SetResourceCulture(CultureInfo culture)
    {
        _resourceCulture = culture;
    }

    internal static string LocalizedString01()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209110878), _resourceCulture);
    }

    internal static string LocalizedString02()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209110803), _resourceCulture);
    }

    internal static string LocalizedString03()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209111000), _resourceCulture);
    }

    internal static string LocalizedString04()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209110916), _resourceCulture);
    }

    internal static string LocalizedString05()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209111113), _resourceCulture);
    }

    internal static string LocalizedString06()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209111063), _resourceCulture);
    }

    internal static string LocalizedString07()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209111241), _resourceCulture);
    }

    internal static string LocalizedString08()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209111227), _resourceCulture);
    }

    internal static string LocalizedString09()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209111412), _resourceCulture);
    }

    internal static string LocalizedString10()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209111305), _resourceCulture);
    }

    internal static string LocalizedString11()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209111494), _resourceCulture);
    }

    internal static string LocalizedString12()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209111431), _resourceCulture);
    }

    internal static string LocalizedString13()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209113716), _resourceCulture);
    }

    internal static string LocalizedString14()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209113602), _resourceCulture);
    }

    internal static string LocalizedString15()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209113816), _resourceCulture);
    }

    internal static string LocalizedString16()
    {
        return GetResourceManager().GetString(ResourceStrings.bk(-1209113847), _resourceCulture);
    }
}
