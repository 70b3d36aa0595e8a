/*
 * Breaks the link between structured-layer entries and their API-layer objects, matching them by
 * the key that ActionImplKeyGenerator derives.
 */
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.BarImplementation;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
    internal class StructuredLayerConnectController : ControllerBase
    {
        public StructuredLayerConnectController(StructuredLayerRoot containers) : base(containers) { }

        public void DisconnectItemFromAPILayer(ActionGroupItem groupItem)
        {
            StructuredItem item = FindByActionGroupItem(groupItem);
            if (item == null)
            {
                // When the item is not in any live container, the root's DeletedItems is checked
                // by the same key. On a miss, TryGetValue leaves item null and nothing happens.
                Containers.DeletedItems.TryGetValue(ActionImplKeyGenerator.GetKeyForDesktopObject(groupItem), out item);
            }

            if (item != null)
                item.DisconnectFromAPILayer();
        }

        public void DisconnectContainerFromAPILayer(ActionContainer container)
        {
            string key = ActionImplKeyGenerator.GetKeyForDesktopObject(container);
            StructuredActionContainer structContainer;
            // The container is looked up directly in the root's ActionContainers dictionary by
            // key.
            if (Containers.ActionContainers.TryGetValue(key, out structContainer) == true)
            {
                if (structContainer != null)
                {
                    structContainer.DisconnectFromAPILayer();
                }
            }
        }
    }
}
