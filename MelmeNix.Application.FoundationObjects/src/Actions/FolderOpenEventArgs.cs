using System;

namespace MelmeNix.Application.FoundationObjects.Actions
{
    /// <summary>
    /// 目录打开事件参数
    /// </summary>
    public class FolderOpenEventArgs : EventArgs
    {
        /// <summary>
        /// 目录全路径名
        /// </summary>
        public string FolderFullPath { get; set; }
    }
}
