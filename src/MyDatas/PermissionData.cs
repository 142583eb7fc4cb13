/*
 * Static login state. The user collections read through to DatabaseData on each access, and
 * assigning PresentUser also sets PresentPermisson.
 */
using DCS_100.Model;
using DCS_100.MyInformations;
using System;
using System.Collections.Generic;

namespace DCS_100.MyDatas
{
    public class PermissionData
    {
        public static bool LoginResult { get; set; }
        public static Dictionary<string, string> UserDictionary { get { return DatabaseData.UserDictionary; } }
        public static List<UserInformation> UsersList { get { return DatabaseData.UserList; } }

        private static string _PresentUser;
        public static string PresentUser
        {
            get { return _PresentUser; }
            set
            {
                // A name with no match leaves both values unchanged. With duplicate names the last
                // match wins, and int.Parse throws on a non-numeric level.
                foreach (var user in UsersList)
                {
                    if (user.Name.Equals(value))
                    {
                        _PresentUser = value;
                        PresentPermisson = int.Parse(user.PermissionLevel);
                    }
                }
            }
        }
        public static int PresentPermisson { get; set; }
    }
}
