/*
 * Caches the system database's users, conference names and members in static tables and lists for
 * the editing screens. The static constructor gets the shared DatabaseOperator and does the first
 * load, and SelectUsersTable repeats that load after clearing. The View methods turn raw tables
 * into display tables, replacing column names and coded values (gender, member type, permission
 * level) with localized strings. RefreshAllMemberTable also splits members into per-gender and
 * per-member-type tables. The current conference name and info, which ConferenceData reads, are
 * kept here too.
 */
using DCS_100.Model;
using DCS_100.MyInformations;
using DCS_100.Properties;
using LocalizationLib;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows;

namespace DCS_100.MyDatas
{
    public class DatabaseData
    {
        #region ---WPF會議編輯時加以利用的專區---
        public static DataTable AllMemberTable { get; private set; }
        public static DataTable AllMemberTableForView { get; private set; }
        public static DataTable AllUserTable { get; private set; }
        public static DataTable AllConferenceTable { get; set; }
        public static DataTable PresentConferenceMemberTable { get; private set; }
        public static Dictionary<string, string> UserDictionary { get; private set; }
        public static List<UserInformation> UserList { get; private set; }
        /// <summary>
        /// The one DatabaseOperator instance, which ConferenceData also uses for its queries.
        /// </summary>
        public static DatabaseOperator SystemDatabase { get; private set; }

        public static bool HasCreateConference { get; set; } = false;

        /// <summary>
        /// ConferenceData builds its table names from this value by appending suffixes.
        /// </summary>
        public static string PresentConferenceName { get; set; }
        public static ConferenceInformation PresentConferenceInfo { get; set; } = new ConferenceInformation();
        public static List<string> AllConferenceNameList { get; set; } = new List<string>();

        public static DataTable FirstMemberTableView { get; set; }
        public static DataTable SecondMemberTableView { get; set; }
        public static DataTable OtherMemberTableView { get; set; }
        public static DataTable MaleMemberTableView { get; set; }
        public static DataTable FemaleMemberTableView { get; set; }
        #endregion

        /// <summary>
        /// C# runs this on first use of DatabaseData, so the database is queried at that moment.
        /// User names must be unique, because UserDictionary.Add throws on a repeated key.
        /// </summary>
        static DatabaseData()
        {
            SystemDatabase = DatabaseOperator.GetInstance();
            UserList = new List<UserInformation>();
            UserDictionary = new Dictionary<string, string>();

            AllUserTable = SystemDatabase.SelectAllRecord(SQL.Table_Users);
            AllConferenceTable = SystemDatabase.SelectAllRecord(SQL.Table_Conferences);

            foreach (DataRow dr in AllConferenceTable.Rows)
            {
                AllConferenceNameList.Add(dr["Name"].ToString());
            }

            foreach (DataRow dr in AllUserTable.Rows)
            {
                string username = dr["Name"].ToString();
                string password = dr["Password"].ToString();
                string permission = dr["PermissionLevel"].ToString();
                UserList.Add(new UserInformation(username, password, permission));
                UserDictionary.Add(username, password);
            }
        }

        /// <summary>
        /// The collections are cleared and refilled, not replaced, so repeated calls do not
        /// duplicate entries and references held elsewhere stay valid.
        /// </summary>
        public static void SelectUsersTable()
        {
            UserDictionary.Clear();
            UserList.Clear();
            AllConferenceNameList.Clear();
            AllUserTable = SystemDatabase.SelectAllRecord(SQL.Table_Users);
            AllConferenceTable = SystemDatabase.SelectAllRecord(SQL.Table_Conferences);

            foreach (DataRow dr in AllConferenceTable.Rows)
            {
                AllConferenceNameList.Add(dr["Name"].ToString());
            }

            foreach (DataRow dr in AllUserTable.Rows)
            {
                string username = dr["Name"].ToString();
                string password = dr["Password"].ToString();
                string permission = dr["PermissionLevel"].ToString();
                UserList.Add(new UserInformation(username, password, permission));
                UserDictionary.Add(username, password);
            }
        }

        /// <summary>
        /// Refreshes only the member tables; users and conferences are left untouched.
        /// </summary>
        public static void InitialDataTable()
        {
            RefreshAllMemberTable();
        }

        public static DataTable GetConferenceMemberTable()
        {

            return null;
        }

        //重新整理會議與會者TABLE
        public static DataTable RefreshAllMemberTable()
        {
            // The table is queried twice so AllMemberTable keeps the raw column names and codes,
            // while the second copy is renamed and rewritten for display.
            AllMemberTable = SystemDatabase.SelectAllRecord(SQL.Table_Members);
            AllMemberTableForView = SystemDatabase.SelectAllRecord(SQL.Table_Members);

            //for bind in card control view
            foreach (DataColumn dc in AllMemberTableForView.Columns)
                dc.ColumnName = LocalizationManager.GetString($"Str_{dc.ColumnName}");

            // Clone copies only the schema, so the five split tables start empty with the
            // localized headers.
            MaleMemberTableView = AllMemberTableForView.Clone();
            FemaleMemberTableView = AllMemberTableForView.Clone();
            FirstMemberTableView = AllMemberTableForView.Clone();
            SecondMemberTableView = AllMemberTableForView.Clone();
            OtherMemberTableView = AllMemberTableForView.Clone();

            string Column_Gender = LocalizationManager.GetString("Str_Gender");
            string Column_MemberType = LocalizationManager.GetString("Str_MemberType");
            foreach (DataRow dr in AllMemberTableForView.Rows)
            {
                DataTable genderTable = null;
                // Gender codes other than "0" or "1" leave the row out of both gender tables.
                switch (dr[Column_Gender].ToString())
                {
                    case "0":
                        dr[Column_Gender] = LocalizationManager.GetString("Str_male");
                        // The gender table imports the row only after the member type below is
                        // localized too, so the split tables get display values, not codes.
                        genderTable = MaleMemberTableView;
                        break;
                    case "1":
                        dr[Column_Gender] = LocalizationManager.GetString("Str_female");
                        genderTable = FemaleMemberTableView;
                        break;

                }
                // Member types other than "0" to "2" are left as codes and go into no member-type
                // table. ImportRow copies the row as it stands at this point.
                switch (dr[Column_MemberType].ToString())
                {
                    case "0":
                        dr[Column_MemberType] = LocalizationManager.GetString("FirstLevelMembers");
                        FirstMemberTableView.ImportRow(dr);
                        break;
                    case "1":
                        dr[Column_MemberType] = LocalizationManager.GetString("SecondLevelMembers");
                        SecondMemberTableView.ImportRow(dr);
                        break;
                    case "2":
                        dr[Column_MemberType] = LocalizationManager.GetString("OtherMembers");
                        OtherMemberTableView.ImportRow(dr);
                        break;
                }
                genderTable?.ImportRow(dr);
            }
            return AllMemberTableForView;
        }

        /// <summary>
        /// Rewrites the given table in place and returns the same instance. It uses the raw column
        /// names "Gender" and "MemberType", so the headers must not be localized yet. Values
        /// already localized match no case and are left unchanged.
        /// </summary>
        public static DataTable GetConferenceMemberTableForView(DataTable dataTable)
        {
            string Column_Gender = "Gender";
            string Column_MemberType = "MemberType";
            foreach (DataRow dr in dataTable.Rows)
            {
                switch (dr[Column_Gender].ToString())
                {
                    case "0":
                        dr[Column_Gender] = LocalizationManager.GetString("Str_male");
                        break;
                    case "1":
                        dr[Column_Gender] = LocalizationManager.GetString("Str_female");
                        break;


                }
                switch (dr[Column_MemberType].ToString())
                {
                    case "0":
                        dr[Column_MemberType] = LocalizationManager.GetString("FirstLevelMembers");
                        break;
                    case "1":
                        dr[Column_MemberType] = LocalizationManager.GetString("SecondLevelMembers");
                        break;
                    case "2":
                        dr[Column_MemberType] = LocalizationManager.GetString("OtherMembers");
                        break;
                }
            }
            return dataTable;
        }

        public static DataTable RefreshConferenceMemberTable(string tableName)
        {
            //無法重新整理（Table不存在）
            if (tableName == SQL.Table_ConferenceMemberSuffix)
                return null;
            PresentConferenceMemberTable = SystemDatabase.SelectAllRecord(tableName);
            return PresentConferenceMemberTable;
        }

        public static DataTable SelectAllConferenceBasicInformationView()
        {
            // Every column header is replaced with its "Str_" localized string.
            DataTable dt = SystemDatabase.SelectAllConferenceBasicInformation();
            foreach (DataColumn dc in dt.Columns)
                dc.ColumnName = LocalizationManager.GetString($"Str_{dc.ColumnName}");
            return dt;
        }

        /// <summary>
        /// Builds a display copy of the Users table without the Password column. A leading Order
        /// column numbers the rows from 1 in query order.
        /// </summary>
        public static DataTable SelectAllUserInformationView()
        {
            DataTable dt = SystemDatabase.SelectAllRecord(SQL.Table_Users);
            DataTable temp = new DataTable();
            temp.Columns.Add(new DataColumn(LocalizationManager.GetString("Str_Order"), typeof(int)));
            // Password is removed before the columns are copied, so it never reaches the returned
            // table.
            dt.Columns.Remove("Password");

            foreach (DataColumn dc in dt.Columns)
            {
                dc.ColumnName = LocalizationManager.GetString($"Str_{dc.ColumnName}");
                temp.Columns.Add(new DataColumn(dc.ColumnName, dc.DataType));
            }
            string Column__Permission = LocalizationManager.GetString("Str_PermissionLevel");
            foreach (DataRow dr in dt.Rows)
            {
                // Only permission codes "0" and "1" are translated; any other value is left as it
                // is.
                switch (dr[Column__Permission].ToString())
                {
                    case "0":
                        dr[Column__Permission] = LocalizationManager.GetString("Str_Non-Admin");
                        break;
                    case "1":
                        dr[Column__Permission] = LocalizationManager.GetString("Str_Adminstrator");
                        break;
                }
            }
            int i = 1;
            foreach (DataRow dr in dt.Rows)
            {
                // Only the first three remaining columns are copied after the order number, so
                // rows are numbered 1, 2, 3 and so on as they are added.
                temp.Rows.Add(i++, dr[0], dr[1], dr[2]);
            }
            return temp;
        }

    }
}
