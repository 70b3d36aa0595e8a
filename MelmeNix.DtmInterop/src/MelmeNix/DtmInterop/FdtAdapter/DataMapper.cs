using MelmeNix.Runtime.Utilities;

namespace MelmeNix.DtmInterop.FdtAdapter
{
    /// <summary>
    /// Hands an object of one FDT version on as the same-named type of another.
    /// </summary>
    public static class DataMapper
    {
        /// <summary>
        /// An object that already is a T is handed on as it is; any other goes through its data
        /// contract, which the FDT versions share.
        /// </summary>
        public static T Adapt<T>(this object source) where T : class
        {
            if (source == null)
            {
                return null;
            }

            return source as T ?? DataContractHelper.Deserialize<T>(DataContractHelper.Serialize(source));
        }
    }
}
