/*
 * Event data for dropping a dragged node that always asks for validation and adds whether the drop
 * also moves the node.
 */
using MelmeNix.Application.Services;

namespace MelmeNix.Application.FoundationObjects.Actions
{
    /// <summary>
    /// 节点拖动操作事件参数
    /// </summary>
    public class DropActionEventArgs : DeviceActionEventArgs
    {
        public DropActionEventArgs(bool isMove, IProjectNode source, IProjectNode destination)
            : base(source, destination, true)
        {
            IsMove = isMove;
        }

        /// <summary>
        /// 是否拖动过程中附带移位
        /// </summary>
        public bool IsMove { get; private set; }
    }
}
