/*
 * Base class for structured nodes that own children. SubItems creates the list on first read, so
 * it never returns null.
 */
using Callalor.DDP.DesktopObjects.Actions;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
    public class StructuredItemParent
    {
        protected StructuredItemList _subItems;

        public StructuredItemList SubItems
        {
            get
            {
                if (_subItems == null)
                {
                    _subItems = new StructuredItemList();
                }

                return _subItems;
            }
        }
    }
}
