namespace MelmeNix.Application.FoundationObjects.Service
{
    /// <summary>
    /// 程序启动所必须的参数
    /// </summary>
    public class StartApplicationArguments
    {
        /// <summary>
        /// Role the application starts in; Password is the password for this role.
        /// </summary>
        public Runtime.UserRoleEnum UserRole { get; set; }

        /// <summary>
        /// 用户角色的密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 要打开的工程文件路径
        /// </summary>
        public string ProjectPath { get; set; }

        /// <summary>
        /// 导入其他表格的文件路径
        /// </summary>
        public string ImportingFilePath { get; set; }

        /// <summary>
        /// 是否创建一个新工程
        /// </summary>
        public bool NewProject { get; set; }

        //if the application is started via other procedure 
        public bool IsFromOldProcess { get; set; }

        /// <summary>
        /// Set when the project being opened is a project template rather than an ordinary project.
        /// </summary>
        public bool IsEditingProjectTemplate { get; set; }
    }
}
