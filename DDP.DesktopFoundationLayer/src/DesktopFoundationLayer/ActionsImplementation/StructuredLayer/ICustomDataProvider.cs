/*
 * Declares a contract for supplying custom data as a raw byte array.
 */
namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
    public interface ICustomDataProvider
    {
        /// <summary>
        /// 返回了自定義的數據
        /// </summary>
        byte[] GetCustomData();
    }
}
