/*
 * Keeps one integer counter in StaticObjectsPool under a fixed string key instead of in a static
 * field. ToolbarImpl increments it in PreCreate so that toolbars are numbered in creation order.
 */
using Callalor.DDP.FoundationObjects;

namespace Callalor.DDP.BarImplementation.APILayer
{
    internal class BarOrderCount
    {
        public static int OrderCount
        {
            set
            {
                // Both accessors register the key with 0 on first use, so a read before any write
                // yields 0 instead of failing.
                if (StaticObjectsPool.IsVariableRegistered("Callalor.DDP.BarImplementation.APILayerOrder.BarOrderCount.OrderCount") == false)
                    StaticObjectsPool.RegisterStaticObject("Callalor.DDP.BarImplementation.APILayerOrder.BarOrderCount.OrderCount", 0);

                StaticObjectsPool.SetValue("Callalor.DDP.BarImplementation.APILayerOrder.BarOrderCount.OrderCount", value);
            }

            get
            {
                if (StaticObjectsPool.IsVariableRegistered("Callalor.DDP.BarImplementation.APILayerOrder.BarOrderCount.OrderCount") == false)
                    StaticObjectsPool.RegisterStaticObject("Callalor.DDP.BarImplementation.APILayerOrder.BarOrderCount.OrderCount", 0);

                // If the stored object is not an int, the 'as' cast gives null and the getter
                // reports 0.
                int? statObj = StaticObjectsPool.GetValue("Callalor.DDP.BarImplementation.APILayerOrder.BarOrderCount.OrderCount") as int?;

                if (statObj == null)
                    return 0;

                return (int)statObj;
            }
        }
    }
}
