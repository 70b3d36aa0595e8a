/*
 * Loads localized strings from the SystemInfoResource resources in this assembly. Each string
 * found is kept in a static dictionary, so repeated lookups skip the ResourceManager. The cache
 * and the manager are both created lazily on the first call.
 */
using System.Reflection;
using System.Resources;
using System.Collections.Generic;
namespace Callalor.DDP.CoreServices.SystemInfoManager
{
	/// <summary>
	/// 用于获得资源列表。
	/// </summary>
public class SystemInfoResourceManager
{
	private static ResourceManager _resources;
  private static Dictionary<string, string> _resourcesCache;
  
  /// <summary>
  /// 获取给定名称的字符串资源。
  /// </summary>
  /// <param name="token"> 名称 </param>
  /// <returns> 资源字符串 </returns>
  public static string LoadString(string token)
  {
    if (_resourcesCache == null) //如果缓存不存在，则初始化
    {
      _resourcesCache = new Dictionary<string, string>();
    }
    // Only found strings are cached, so an unknown token returns null and repeats the resource
    // lookup on every call.
    if (_resourcesCache.ContainsKey(token)) //如果已有token对应的缓存，直接返回。
    {
      return _resourcesCache[token];
    }
    if (_resources == null) //如果_resources为空，则初始化
    {
      _resources = new ResourceManager("Callalor.DDP.CoreServices.SystemInfoManager.SystemInfoResource",
        Assembly.GetExecutingAssembly());
    }
    // GetString resolves the token for the current UI culture.
    string result = _resources.GetString(token);
    if (result != null)
    {
      _resourcesCache.Add(token, result);
    }
    return result;
  }

}
}
