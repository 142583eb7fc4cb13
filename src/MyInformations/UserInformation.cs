/*
 * Fixed user record: name, password and permission level are set once in the constructor and can't
 * be changed from outside the class. PermissionData parses PermissionLevel as an integer.
 */
using DCS_100.MyDatas;

namespace DCS_100.MyInformations
{
    public class UserInformation
    {
        #region 属性

        public string Name { get; private set; }
        public string Password { get; private set; }
        /// <summary>
        /// 权限等级
        /// </summary>
        public string PermissionLevel { get; private set; }

        #endregion 属性

        #region 构造函数

        public UserInformation(string name, string password, string permissionLevel)
        {
            Name = name;
            Password = password;
            PermissionLevel = permissionLevel;
        }

        #endregion 构造函数
    }
}
