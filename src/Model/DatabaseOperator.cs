/*
 * Keeps a single open connection to one SQLite database file and runs all of the conference
 * application's table and row operations through it. GetInstance builds the shared instance once:
 * it creates or checks the file, opens the connection, creates any missing fixed tables and adds
 * an administrator user if none exists. Every other method then builds commands on that same
 * connection from format strings in SQL, filling in table and column names. Values are bound as
 * parameters in some methods and written straight into the text in others. Each conference owns
 * four tables, named by adding fixed suffixes to the conference name, and the create, rename and
 * drop methods rebuild those names the same way. The Prepare methods copy the chosen conference's
 * data into fixed FR tables by emptying each table and inserting again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Data;
using System.IO;
using System.Diagnostics;

namespace DCS_100.Model
{
    /// <summary>
    /// The constructor is private, so the only way to get an object is GetInstance. All of its
    /// state is the one connection plus the static instance and lock fields.
    /// </summary>
    public class DatabaseOperator
    {
        //------------------
        //Declare variable
        //------------------
        public SQLiteConnection _MySQLiteConnection { set; get; }
        /// <summary>
        /// The path is relative, so the file is created and opened in the process's current working
        /// directory. CreateDatabase and ConnectDatabase both use this name, so changing it moves
        /// both the existence check and the connection.
        /// </summary>
        private string _MyDatabaseName = "DCSConference.db3";
        /// <summary>
        /// Stays null until the first GetInstance call, which assigns it and runs the setup steps
        /// while holding the lock.
        /// </summary>
        private static DatabaseOperator _DatabaseOperator = null;
        /// <summary>
        /// Guards the check-and-build in GetInstance so only one thread can build the instance and
        /// create tables.
        /// </summary>
        private static object _LockObject = new object();
        
        //------------------
        //Constructor
        //------------------
        public static DatabaseOperator GetInstance()
        {
            // The null check and the whole setup run inside the lock, so two threads calling at
            // the same time cannot both build an instance or both run table creation. Later calls
            // still take the lock, but only to return the stored instance.
            lock(_LockObject)
            {
                if (_DatabaseOperator == null)
                {
                    // The order is required. The file must exist before the connection opens, and
                    // the connection must be open before InitialTables queries sqlite_master. The
                    // Users table must exist before ConfirmRecord looks up the administrator.
                    _DatabaseOperator = new DatabaseOperator();
                    _DatabaseOperator.CreateDatabase();
                    _DatabaseOperator.ConnectDatabase();
                    _DatabaseOperator.InitialTables();

                    // On the first run the Users table is empty, so one administrator row is added
                    // with permission level "1". On later runs the existing row makes
                    // ConfirmRecord return true and nothing is inserted.
                    if (!_DatabaseOperator.ConfirmRecord("Name", "Adminstrator", SQL.Table_Users))
                    {
                        //If the administrator does not exist, insert an administrator info into database
                        _DatabaseOperator.InsertNewUser("Adminstrator", "password", "1");
                    }
                }
                // The instance is returned from inside the lock block, and the lock is released as
                // the block exits.
                return _DatabaseOperator;
            }
        }

        /// <summary>
        /// Private so that code outside the class cannot create a second instance. Setup happens
        /// only through GetInstance.
        /// </summary>
        private DatabaseOperator() { }

        //------------------
        //Methods
        //------------------
        #region CreateDatabase

        //--------------
        //Step 1, check database existence, create database and connect
        //--------------
        private void CreateDatabase()
        {
            //to confirm the exitstence access database file
            if (File.Exists(_MyDatabaseName) == true)
            {
                // Debug.WriteLine output appears only in builds that define DEBUG, so release
                // builds give no message on either branch.
                Debug.WriteLine("database is exist");

                // An existing file must also pass IsFileAvailable. When it is reported
                // unavailable, the process ends below rather than opening the database.
                if (MyFileOperator.IsFileAvailable(_MyDatabaseName) == false)
                {
                    Debug.WriteLine("File is in used or has opened, you should close the file firstly!");
                    // Environment.Exit ends the whole process with code -1, so GetInstance never
                    // returns in this case. The return statement after it is never reached.
                    System.Environment.Exit(-1);
                    return;
                }
            }
            else
            {
                // CreateFile writes an empty file. The tables are added afterwards by
                // InitialTables, once the connection is open.
                SQLiteConnection.CreateFile(_MyDatabaseName);
            }
        }

        //--------------
        //Step2, connect database
        //--------------
        private void ConnectDatabase()
        {
            // When the file is reported unavailable here, no connection is created and
            // _MySQLiteConnection stays null. The commands in InitialTables then have no
            // connection to run on.
            if (MyFileOperator.IsFileAvailable(_MyDatabaseName) == true)
            {
                // SQL.ConnectionCommand receives the file name as its only format argument.
                _MySQLiteConnection = new SQLiteConnection(string.Format(SQL.ConnectionCommand,_MyDatabaseName));
                // The connection stays open for the life of the instance. No method here closes
                // it, and every command in this class shares it.
                _MySQLiteConnection.Open();
            }
        }

        /// <summary>
        /// Creates each fixed table only if sqlite_master does not list it, so calling this at
        /// every start leaves existing tables and their rows unchanged. Several tables share a
        /// column layout: FRMembers uses the members layout, the FR conference table uses the
        /// conference layout, and each FR conference table uses the same layout as its
        /// per-conference counterpart in CreateConferenceMemberTable. These matching layouts are
        /// what let the Prepare methods copy rows from one table into another.
        /// </summary>
        private void InitialTables()
        {
            #region Create tables
            // 创建会议表
            if (!ConfirmTableExistence(SQL.Table_Conferences))
            {
                // SQL.CreateTable receives the table name as argument 0 and the column definitions
                // as argument 1. The same format string builds every table in this class.
                string initCommand = string.Format(SQL.CreateTable, SQL.Table_Conferences, SQL.TableInfo_Conferences);
                SQLiteCommand command = new SQLiteCommand(initCommand, _MySQLiteConnection);
                command.ExecuteNonQuery();
            }
            // 创建所有代表的表
            if (!ConfirmTableExistence(SQL.Table_Members))
            {
                string initCommand = string.Format(SQL.CreateTable, SQL.Table_Members, SQL.TableInfo_Members);
                SQLiteCommand command = new SQLiteCommand(initCommand, _MySQLiteConnection);
                command.ExecuteNonQuery();
            }
            // 创建会中代表的表
            if (!ConfirmTableExistence(SQL.Table_FRMembers))
            {
                // FRMembers is built from TableInfo_Members, the same column list as the
                // all-members table. This keeps the SELECT * copy in PrepareFRMemebrsTable
                // column-compatible.
                string initCommand = string.Format(SQL.CreateTable, SQL.Table_FRMembers, SQL.TableInfo_Members);
                SQLiteCommand command = new SQLiteCommand(initCommand, _MySQLiteConnection);
                command.ExecuteNonQuery();
            }
            // 创建用户表
            if (!ConfirmTableExistence(SQL.Table_Users))
            {
                string initCommand = string.Format(SQL.CreateTable, SQL.Table_Users, SQL.TableInfo_Users);
                SQLiteCommand command = new SQLiteCommand(initCommand, _MySQLiteConnection);
                command.ExecuteNonQuery();
            }
            // 创建会中会议表
            if (!ConfirmTableExistence(SQL.Table_FRConference))
            {
                string initCommand = string.Format(SQL.CreateTable, SQL.Table_FRConference, SQL.TableInfo_Conferences);
                SQLiteCommand command = new SQLiteCommand(initCommand, _MySQLiteConnection);
                command.ExecuteNonQuery();
            }
            // 创建会中会议代表表
            if (!ConfirmTableExistence(SQL.Table_FRConferenceMember))
            {
                // The FR conference member table uses TableInfo_NewConferenceMember, the same
                // layout CreateConferenceMemberTable gives each conference's own member table.
                string initCommand = string.Format(SQL.CreateTable, SQL.Table_FRConferenceMember, SQL.TableInfo_NewConferenceMember);
                SQLiteCommand command = new SQLiteCommand(initCommand, _MySQLiteConnection);
                command.ExecuteNonQuery();
            }
            // 创建会中会议表决表
            if (!ConfirmTableExistence(SQL.Table_FRConferenceResult))
            {
                string initCommand = string.Format(SQL.CreateTable, SQL.Table_FRConferenceResult, SQL.TableInfo_ConferenceResult);
                SQLiteCommand command = new SQLiteCommand(initCommand, _MySQLiteConnection);
                command.ExecuteNonQuery();
            }
            // 创建会中会议签到表
            if (!ConfirmTableExistence(SQL.Table_FRConferenceAttendance))
            {
                string initCommand = string.Format(SQL.CreateTable, SQL.Table_FRConferenceAttendance, SQL.TableInfo_ConferenceAttendance);
                SQLiteCommand command = new SQLiteCommand(initCommand, _MySQLiteConnection);
                command.ExecuteNonQuery();
            }
            // 创建会中会议文件表
            if (!ConfirmTableExistence(SQL.Table_FRConferenceFiles))
            {
                string initCommand = string.Format(SQL.CreateTable, SQL.Table_FRConferenceFiles, SQL.TableInfo_ConferenceFiles);
                SQLiteCommand command = new SQLiteCommand(initCommand, _MySQLiteConnection);
                command.ExecuteNonQuery();
            }
            #endregion
        }

        //--------------
        //Confirm existence of Tables
        //--------------
        private bool ConfirmTableExistence(string tableName)
        {
            // sqlite_master has one row per schema object, so the count for a given table name is
            // 0 or 1. Only objects of type 'table' are counted, which means an index or view with
            // the same name does not count.
            string searchTable = "SELECT COUNT(*) FROM sqlite_master where type='table' and name=@tableName";
            SQLiteCommand command = new SQLiteCommand(searchTable, _MySQLiteConnection);
            // A null name is bound as empty text. No table has that name, so the method returns
            // false.
            command.Parameters.AddWithValue("@tableName", tableName ?? string.Empty);

            // COUNT(*) comes back as a boxed 64-bit integer, and Convert.ToInt32 unboxes and
            // converts it. Any non-zero count means the table exists.
            if (Convert.ToInt32(command.ExecuteScalar()) == 0)
            {
                return false;
            }
            return true;
        }

        #endregion CreateDatabase

        #region Add
        //--------------
        //Add new conference table in database
        //--------------
        public bool CreateConferenceMemberTable(string tableName, string date, string password, string order)
        {
            // 首先判断会议是否已经存在
            if (ConfirmRecord("Name", tableName, SQL.Table_Conferences))
            {
                // If a conference row with this Name already exists, the method returns false and
                // creates neither a row nor any tables, so a repeated name cannot add a second
                // set.
                return false;
            }

            // 创建会议号代表表、会议文件表、会议表决表
            string conferenceMemberName = tableName + SQL.Table_ConferenceMemberSuffix;
            // Each table name is the conference name followed by one suffix. DropConference and
            // AlterConference rebuild the same four names from the conference name, so a suffix
            // must stay the same across all three methods or those methods will miss the tables.
            string confereceResultName = tableName + SQL.Table_ConferenceResultSuffix;
            string conferenceAttendanceName = tableName + SQL.Table_ConferenceAttendanceSuffix;
            string conferenceFilesName = tableName + SQL.Table_ConferenceFilesSuffix;

            // The conference row is written before its tables and stores all four table names. If
            // one of the CREATE commands below throws, the row remains, and a retry with the same
            // name is then refused by the check above.
            InsertNewConferenceRecord(tableName, date, password, order,
                conferenceMemberName, confereceResultName, conferenceAttendanceName, conferenceFilesName);


            // Each of the four tables is created from SQL.CreateTable with its own column layout,
            // in the order member, result, attendance, files.
            string initCommandA = string.Format(SQL.CreateTable, conferenceMemberName, SQL.TableInfo_NewConferenceMember);
            SQLiteCommand commandA = new SQLiteCommand(initCommandA, _MySQLiteConnection);
            commandA.ExecuteNonQuery();

            string initCommandB = string.Format(SQL.CreateTable, confereceResultName, SQL.TableInfo_ConferenceResult);
            SQLiteCommand commandB = new SQLiteCommand(initCommandB, _MySQLiteConnection);
            commandB.ExecuteNonQuery();

            string initCommandC = string.Format(SQL.CreateTable, conferenceAttendanceName, SQL.TableInfo_ConferenceAttendance);
            SQLiteCommand commandC = new SQLiteCommand(initCommandC, _MySQLiteConnection);
            commandC.ExecuteNonQuery();

            string initCommandD = string.Format(SQL.CreateTable, conferenceFilesName, SQL.TableInfo_ConferenceFiles);
            SQLiteCommand commandD = new SQLiteCommand(initCommandD, _MySQLiteConnection);
            commandD.ExecuteNonQuery();

            // Returns true only after all four CREATE commands have run without throwing.
            return true;
        }

        // 插入新的会议的基本信息到会议表
        private void InsertNewConferenceRecord(string tableName, string date, string password, string order,
            string conferenceMemberName, string conferenceResultName, string conferenceAttendanceName, string conferenceFilesName)
        {
            // The arguments are passed to SQL.InsertConferenceInfo by position as name, password,
            // date, order, then the four table names. This swaps date and password relative to the
            // method's parameter list, so the format string's placeholders must follow this order.
            string newInformation = string.Format(SQL.InsertConferenceInfo,
                tableName, password, date, order,
                conferenceMemberName,  conferenceResultName,  conferenceAttendanceName,  conferenceFilesName);
            // SQL.InsertRecord receives the target table as argument 0 and the column or value
            // text as argument 1. Every insert in this class reuses it.
            string command = string.Format(SQL.InsertRecord, SQL.Table_Conferences, newInformation);

            SQLiteCommand commondSQL = new SQLiteCommand(command, _MySQLiteConnection);
            commondSQL.ExecuteNonQuery();
        }

        //------------------
        //Add new record in specify table
        //------------------
        // 插入新的代表信息到所有代表表中
        public void InsertNewMemberRecord(string name, string birthDate, string address = "null",
            string homePhone = "null", string notes = "null", int gender = 0,
            string picturePath = "null", int memberType = 0 )
        {
            // The values go in as parameters, so a quote in a name or note is stored as typed.
            string command = string.Format(SQL.InsertRecord, SQL.Table_Members, SQL.InsertMemberInfo);


            // Every @ name bound below must appear in SQL.InsertMemberInfo. A null string is
            // stored as empty text, whereas an omitted optional string argument stores its
            // default, the four-letter text "null", not a database NULL.
            SQLiteCommand commondSQL = new SQLiteCommand(command, _MySQLiteConnection);
            commondSQL.Parameters.AddWithValue("@Name", name ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@BirthDate", birthDate ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@Gender", gender);
            commondSQL.Parameters.AddWithValue("@Address", address ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@Contact", homePhone ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@Notes", notes ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@PicturePath", picturePath ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@MemberType", memberType);
            commondSQL.ExecuteNonQuery();
        }

        // 插入新的代表信息到所有代表表中
        public void InsertNewMemberRecord(DCS_100.MyInformations.MemberInformation memberInfo,
            string tableName)
        {
            // Reads each field of memberInfo directly, so memberInfo must not be null. The row
            // goes into the given tableName rather than the fixed all-members table, so the caller
            // picks the target table.
            InsertNewMemberRecord(memberInfo.No, memberInfo.Name, memberInfo.Gender,//3
                memberInfo.MemberType, memberInfo.EthnicGroup, memberInfo.Department,//6
                memberInfo.Position, memberInfo.Contact, memberInfo.PicturePath,//9
                memberInfo.SeatNumber, memberInfo.UnitID, memberInfo.Attendance,//12
                memberInfo.VoteID, tableName);
        }

        // 插入新的代表信息到所有代表表中
        public void InsertNewMemberRecord(int no, string name, int gender, int memberType, string ethnicGroup = "", string department = "",
            string position = "", string contact = "", string picturePath = "", string seatNumber = "", string UnitID = "" ,
            string Attendance = "", string VoteID = "", string tableName = "")
        {
            // tableName defaults to empty text, so callers must pass a real table name because it
            // is written into the command. Values are bound by name, so the order of the
            // AddWithValue calls does not matter, but each placeholder in SQL.InsertNewMemberInfo
            // needs a matching parameter below.
            string command = string.Format(SQL.InsertRecord, tableName, SQL.InsertNewMemberInfo);


            SQLiteCommand commondSQL = new SQLiteCommand(command, _MySQLiteConnection);
            commondSQL.Parameters.AddWithValue("@No", no);
            commondSQL.Parameters.AddWithValue("@Name", name ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@Gender", gender);
            commondSQL.Parameters.AddWithValue("@EthnicGroup", ethnicGroup ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@Department", department ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@Position", position ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@Contact", contact ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@PicturePath", picturePath ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@SeatNumber", seatNumber ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@UnitID", UnitID ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@Attendance", Attendance ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@VoteID", VoteID ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@MemberType", memberType);
            commondSQL.ExecuteNonQuery();
        }

        // 添加新的代表到会议中
        public void InsertNewMemberToConference(string tableName, int memberID)
        {
            // The row holds only the member's ID, and tableName decides which conference member
            // table receives it. Calling this twice with the same ID runs two inserts, because
            // this method does no duplicate check.
            string newInformation = string.Format(SQL.InsertConferenceMember, memberID);
            string command = string.Format(SQL.InsertRecord, tableName, newInformation);


            SQLiteCommand commondSQL = new SQLiteCommand(command, _MySQLiteConnection);
            commondSQL.ExecuteNonQuery();
        }
        
        //--------------
        //Insert a new user to user table
        //--------------
        public bool InsertNewUser(string userName, string password, string permissionLevel)
        {
            // Refuses duplicate names. If any row in the users table already has this Name,
            // nothing is inserted and the method returns false. GetInstance relies on the same
            // lookup when adding the administrator.
            if(ConfirmRecord("Name", userName, SQL.Table_Users) == false)
            {
                string command = string.Format(SQL.InsertRecord, SQL.Table_Users, SQL.InsertUserInfo);

                SQLiteCommand commondSQL = new SQLiteCommand(command, _MySQLiteConnection);
                commondSQL.Parameters.AddWithValue("@Name", userName ?? string.Empty);
                commondSQL.Parameters.AddWithValue("@Password", password ?? string.Empty);
                commondSQL.Parameters.AddWithValue("@PermissionLevel", permissionLevel ?? string.Empty);
                commondSQL.ExecuteNonQuery();

                return true;
            }
            else
            {
                return false;
            }
        }


        //--------------
        //Insert a new result of vote to conference
        //--------------
        public bool InsertNewResultOfVote(string tableName, string resultName, int voteTime = 0, int voteIndex = 0,
            string preparationSlogan = null, string startSlogan = null, string stopSlogan = null, int type = 0)
        {
            // A vote result is unique by ResultName within tableName. A second insert with the
            // same name returns false and writes nothing.
            if (!ConfirmRecord("ResultName", resultName, tableName))
            {
                // The arguments fill SQL.InsertResultInfo by position: name, type, three slogans,
                // vote time, vote index. A null slogan becomes empty text, because string.Format
                // writes null arguments as empty strings.
                string newInformation = string.Format(SQL.InsertResultInfo, resultName, type, 
                    preparationSlogan, startSlogan, stopSlogan, voteTime, voteIndex);
                string command = string.Format(SQL.InsertRecord, tableName, newInformation);

                SQLiteCommand commondSQL = new SQLiteCommand(command, _MySQLiteConnection);
                commondSQL.ExecuteNonQuery();

                return true;
            }
            else
            {
                return false;
            }
        }

        //--------------
        //Insert a new attendance to conference
        //--------------
        // 删除所有记录再一次性插入
        public void InsertNewAttendance(string tableName, int result, int type = 0, int signInTime = 0, int total = 0, int attendance = 0,
            string preparationSlogan = null, string startSlogan = null, string stopSlogan = null)
        {
            // 先删除所有记录
            string deleteCommond = string.Format("DELETE FROM [{0}]", tableName);
            // Every row is deleted before the single insert, so after a successful call the table
            // holds only the row just written. Each call therefore replaces the previous
            // attendance state.
            SQLiteCommand deleteCommondSQL = new SQLiteCommand(deleteCommond, _MySQLiteConnection);
            deleteCommondSQL.ExecuteNonQuery();

            // 再插入新的记录
            string newInformation = string.Format(SQL.InsertAttendanceInfo, type, result, 
                preparationSlogan, startSlogan, stopSlogan, signInTime, total, attendance);
            // SQL.InsertAttendanceInfo receives its values in the order type, result, three
            // slogans, sign-in time, total, attendance. Type comes before result here, the reverse
            // of the parameter list.
            string command = string.Format(SQL.InsertRecord, tableName, newInformation);

            SQLiteCommand commondSQL = new SQLiteCommand(command, _MySQLiteConnection);
            commondSQL.ExecuteNonQuery();
        }

        //--------------
        //Insert a new file to Conference
        //--------------
        public bool InsertNewFile(string tableName, string fileName, int type = 0, string filePath = null)
        {
            // File names are unique within the table, and a duplicate returns false. A null
            // filePath is written as empty text by string.Format.
            if (!ConfirmRecord("FileName", fileName, tableName))
            {
                string newInformation = string.Format(SQL.InsertFileInfo, fileName, type, filePath);
                string command = string.Format(SQL.InsertRecord, tableName, newInformation);

                SQLiteCommand commondSQL = new SQLiteCommand(command, _MySQLiteConnection);
                commondSQL.ExecuteNonQuery();

                return true;
            }
            else
            {
                return false;
            }
        }

        #endregion Add

        #region Select

        public DataTable SelectNewMember(string tableName, string No)
        {
            // Returns null, not an empty table, when either argument is null, empty or whitespace,
            // so callers must check for null before using the result.
            if (string.IsNullOrWhiteSpace(tableName) || string.IsNullOrWhiteSpace(No))
            {
                return null;
            }

            // Matches column No against the given text through SQL.Equation_Number, with the text
            // placed directly into the condition.
            string searchRecord = string.Format(SQL.Equation_Number, "No", No);
            string selectCommand = string.Format(SQL.SelectAppointedRecord,
                tableName, searchRecord);

            SQLiteCommand commondSQL = new SQLiteCommand(selectCommand, _MySQLiteConnection);
            // DataTable.Load reads every row from the reader, so the returned table holds a copy
            // that no longer depends on the reader or the query.
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);
            return dataTable;
        }

        //--------------
        //Select Record from table
        //--------------
        public DataTable Select(string tableName, string selectType, string selectValue)
        {
            
            // The column name is placed into the text, while the value is bound as @selectValue.
            // The literal "@selectValue" fills the value slot of SQL.Equation_Number, so that slot
            // must not be quoted or the parameter would be read as plain text.
            string searchRecord = string.Format(SQL.Equation_Number, selectType, "@selectValue");
            string selectCommand = string.Format(SQL.SelectAppointedRecord,
                tableName, searchRecord);

            SQLiteCommand commondSQL = new SQLiteCommand(selectCommand, _MySQLiteConnection);
            commondSQL.Parameters.AddWithValue("@selectValue", selectValue ?? string.Empty);
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);
            return dataTable;
        }


        //--------------
        //Select Record from table
        //--------------
        public DataTable Select(string tableName, string selectType, int selectValue)
        {
            // The int value is formatted into the condition text. A value that matches no row
            // gives an empty table.
            string searchRecord = string.Format(SQL.Equation_Number, selectType, selectValue);
            string selectCommand = string.Format(SQL.SelectAppointedRecord,
                tableName, searchRecord);

            SQLiteCommand commondSQL = new SQLiteCommand(selectCommand, _MySQLiteConnection);
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);
            return dataTable;
        }

        //--------------
        //Select all Record from tables
        //--------------
        public DataTable SelectAllRecord(string tableName)
        {
            // A null, empty or whitespace-only name returns null instead of running a query.
            if (tableName == null)
            {
                return null;
            }

            if ( string.IsNullOrWhiteSpace(tableName) )
            {
                return null;
            }

            string selectCommand = string.Format(SQL.SelectAllRecord, tableName);

            SQLiteCommand commondSQL = new SQLiteCommand(selectCommand, _MySQLiteConnection);
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);
            return dataTable;
        }


        //--------------
        //Count all Record in table
        //--------------
        public int TableAllRecordCount(string tableName)
        {
            // Returns 0 for a null or blank name, the same result an empty table gives, so callers
            // cannot tell the two cases apart.
            if (tableName == null)
            {
                return 0;
            }

            if (string.IsNullOrWhiteSpace(tableName))
            {
                return 0;
            }

            // Counts by loading every row into a DataTable and reading Rows.Count, so the work
            // grows with the size of the table.
            string selectCommand = string.Format(SQL.SelectAllRecord, tableName);

            SQLiteCommand commondSQL = new SQLiteCommand(selectCommand, _MySQLiteConnection);
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);
            return dataTable.Rows.Count;
        }

        // 选择会议成员中的所有记录
        public DataTable SelectConferenceMembers(string tableName)
        {
            string selectCommand = string.Format(SQL.SelectConferenceMember, tableName);

            SQLiteCommand commondSQL = new SQLiteCommand(selectCommand, _MySQLiteConnection);
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);
            // After loading, searches the columns for one named exactly "ID:1" and removes the
            // first match, if there is one. All other columns keep the names and order the query
            // produced.
            DataColumn IDColumn = null;
            foreach (DataColumn dc in dataTable.Columns)
            {
                if (dc.ColumnName.Equals("ID:1"))
                {
                    IDColumn = dc;
                    break;
                }
            }
            if (IDColumn != null)
            {
                dataTable.Columns.Remove(IDColumn);
            }
            return dataTable;
        }

        // 根据代表ID选择代表信息
        public DataTable SelectMember(int memberID)
        {
            // 根据ID搜索
            string searchRecord = string.Format(SQL.Equation_Number, "ID", memberID);
            // Looks up one member in the all-members table by numeric ID. An unknown ID gives an
            // empty table, not null.
            string selectCommand = string.Format(SQL.SelectAppointedRecord,
                SQL.Table_Members, searchRecord);

            SQLiteCommand commondSQL = new SQLiteCommand(selectCommand, _MySQLiteConnection);
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);
            return dataTable;
        }



        //--------------
        //Select all name and password from conference table
        //--------------
        public DataTable SelectAllConferencePassword()
        {
            // Square brackets quote each column name in SQLite, so names such as Date are read as
            // columns rather than as keywords.
            string type = "[Name],[Password]";
            // SQL.SelectColumnRecord receives the column list as argument 0 and the table as
            // argument 1, the opposite of the table-first order the other format strings here use.
            string selectCommand = string.Format(SQL.SelectColumnRecord, type, SQL.Table_Conferences);


            SQLiteCommand commondSQL = new SQLiteCommand(selectCommand, _MySQLiteConnection);
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);
            return dataTable;
        }

        //--------------
        //Select all conference basic information from conference table
        //--------------
        public DataTable SelectAllConferenceBasicInformation()
        {
            // Returns only these five columns for every conference row. Each name must exist in
            // the conferences table or the query throws.
            string type = "[ConferenceID], [Name], [Date], [TotalMember], [Attendances]";
            string selectCommand = string.Format(SQL.SelectColumnRecord, type, SQL.Table_Conferences);


            SQLiteCommand commondSQL = new SQLiteCommand(selectCommand, _MySQLiteConnection);
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);
            return dataTable;
        }

        public string[] GetAllTableName()
        {
            // type='table' leaves out indexes and views, and ORDER BY name sorts the list
            // alphabetically. The result also lists every per-conference table alongside the fixed
            // ones.
            string selectCommand = "SELECT name FROM sqlite_master WHERE type='table' ORDER BY name";


            SQLiteCommand commondSQL = new SQLiteCommand(selectCommand, _MySQLiteConnection);
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);

            List<string> tableNames = new List<string>();
            foreach (DataRow row in dataTable.Rows)
            {
                // Each row has one column, the table name, so the first item of the row is that
                // name.
                tableNames.Add( row.ItemArray.First().ToString() );
            }
            return tableNames.ToArray();
        }

        #endregion Select

        #region Confirm
        //--------------
        //Confirm record Existence
        //--------------
        public bool ConfirmRecord(string recordType, int recordID, string tableName)
        {
            // Table and column names and the numeric ID are all formatted into the command. An
            // unknown table or column makes ExecuteReader throw instead of returning false.
            string searchCommand = string.Format("SELECT * FROM [{0}] WHERE {1}={2}",
                tableName, recordType, recordID);


            SQLiteCommand commondSQL = new SQLiteCommand(searchCommand, _MySQLiteConnection);
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);

            // Loads every matching row only to test whether there is at least one. Any count above
            // zero returns true.
            if (dataTable.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        //--------------
        //Confirm record Existence
        //--------------
        public bool ConfirmRecord(string recordType, string recordID, string tableName)
        {
            // Only the value is bound. A null recordID is compared as empty text, so it matches
            // rows whose column holds '' but not rows where the column is NULL.
            string searchCommand = string.Format("SELECT * FROM [{0}] WHERE {1}=@recordID",
                tableName, recordType);


            SQLiteCommand commondSQL = new SQLiteCommand(searchCommand, _MySQLiteConnection);
            commondSQL.Parameters.AddWithValue("@recordID", recordID ?? string.Empty);
            SQLiteDataReader reader = commondSQL.ExecuteReader();
            DataTable dataTable = new DataTable();
            dataTable.Load(reader);

            if (dataTable.Rows.Count == 0)
            {
                return false;
            }
            return true;
        }

        #endregion Confirm

        #region Drop Table
        //--------------
        //Drop table from database
        //--------------
        public void DropTable(string tableName)
        {
            // SQL.DropTable receives the table name as its only argument. The table and all of its
            // rows are removed from the file.
            string dropCommand = string.Format(SQL.DropTable, tableName);

            SQLiteCommand commondSQL = new SQLiteCommand(dropCommand,
                _MySQLiteConnection);
            commondSQL.ExecuteNonQuery();
        }

        //--------------
        //Drop conference folder from database
        //--------------
        public void DropConference(string conferenceName)
        {
            // Drops the four tables whose names are built from the conference name, then deletes
            // the conference's row. If a drop throws, the later steps do not run and the row
            // stays.
            DropTable(conferenceName + SQL.Table_ConferenceResultSuffix);
            DropTable(conferenceName + SQL.Table_ConferenceMemberSuffix);
            DropTable(conferenceName + SQL.Table_ConferenceFilesSuffix);
            DropTable(conferenceName + SQL.Table_ConferenceAttendanceSuffix);
            // DeleteRow checks first that a row with this Name exists, so an unknown conference
            // name leaves the conferences table unchanged.
            DeleteRow(SQL.Table_Conferences, "Name", conferenceName);
        }

        #endregion Drop Table

        #region Alter Table
        //--------------
        //Alter conference folder name in database
        //--------------
        public void AlterConference(string conferenceOldName, string conferenceNewName)
        {
            // The tables are renamed first, then the stored table names in the row, and the Name
            // column last. Each UpdateRecord finds the row by the old name, so changing Name any
            // earlier would make the remaining updates match no row.
            AlterTableName(conferenceOldName + SQL.Table_ConferenceResultSuffix, conferenceNewName + SQL.Table_ConferenceResultSuffix);
            AlterTableName(conferenceOldName + SQL.Table_ConferenceMemberSuffix, conferenceNewName + SQL.Table_ConferenceMemberSuffix);
            AlterTableName(conferenceOldName + SQL.Table_ConferenceFilesSuffix, conferenceNewName + SQL.Table_ConferenceFilesSuffix);
            AlterTableName(conferenceOldName + SQL.Table_ConferenceAttendanceSuffix, conferenceNewName + SQL.Table_ConferenceAttendanceSuffix);

            UpdateRecord(SQL.Table_Conferences, "Name", conferenceOldName, "ConferenceMember", conferenceNewName + SQL.Table_ConferenceMemberSuffix);
            UpdateRecord(SQL.Table_Conferences, "Name", conferenceOldName, "ConferenceResult", conferenceNewName + SQL.Table_ConferenceResultSuffix);
            UpdateRecord(SQL.Table_Conferences, "Name", conferenceOldName, "ConferenceAttendance", conferenceNewName + SQL.Table_ConferenceAttendanceSuffix);
            UpdateRecord(SQL.Table_Conferences, "Name", conferenceOldName, "ConferenceFiles", conferenceNewName + SQL.Table_ConferenceFilesSuffix);

            UpdateRecord(SQL.Table_Conferences, "Name", conferenceOldName, "Name", conferenceNewName);
        }

        //--------------
        //Alter table name in database
        //--------------
        public void AlterTableName(string oldTableName, string newTableName)
        {
            // SQL.AlterTableName receives the old name as argument 0 and the new name as argument
            // 1.
            string alterCommond = string.Format(SQL.AlterTableName, oldTableName, newTableName);


            SQLiteCommand commondSQL = new SQLiteCommand(alterCommond,
                _MySQLiteConnection);
            commondSQL.ExecuteNonQuery();
        }

        #endregion Alter Table

        #region Update Record

        public void UpdateRecord(string tableName, string recordType, int recordValue, string updateType, string updateValue )
        {
            // The four UpdateRecord overloads choose a format string by the type of each operand:
            // SQL.Equation_Number for int and SQL.Equation_Text for string, both for the WHERE
            // condition and for the SET clause. In this overload the int key uses Equation_Number
            // and the string value uses Equation_Text; for example UpdateMemberPictureRecord(5,
            // path) matches ID through Equation_Number and writes PicturePath through
            // Equation_Text.
            string searchRecord = string.Format(SQL.Equation_Number, recordType, recordValue);
            string newInformation = string.Format(SQL.Equation_Text, updateType, updateValue);
            // SQL.UpdateRow receives the table as argument 0, the assignment as argument 1 and the
            // condition as argument 2. Every row that matches the condition is changed, not only
            // the first.
            string updateCommand = string.Format(SQL.UpdateRow,
                tableName, newInformation, searchRecord);

            SQLiteCommand commondSQL = new SQLiteCommand(updateCommand, _MySQLiteConnection);
            commondSQL.ExecuteNonQuery();
        }

        public void UpdateRecord(string tableName, string recordType, string recordValue, string updateType, string updateValue )
        {
            // Both the key and the new value go through Equation_Text. AlterConference uses this
            // overload to find the conference row by its Name.
            string searchRecord = string.Format(SQL.Equation_Text, recordType, recordValue);
            string newInformation = string.Format(SQL.Equation_Text, updateType, updateValue);
            string updateCommand = string.Format(SQL.UpdateRow,
                tableName, newInformation, searchRecord);

            SQLiteCommand commondSQL = new SQLiteCommand(updateCommand, _MySQLiteConnection);
            commondSQL.ExecuteNonQuery();
        }

        public void UpdateRecord(string tableName, string recordType, int recordValue, string updateType, int updateValue)
        {
            // Both operands use Equation_Number. UpdateConferenceResult uses this overload to
            // write each vote count.
            string searchRecord = string.Format(SQL.Equation_Number, recordType, recordValue);
            string newInformation = string.Format(SQL.Equation_Number, updateType, updateValue);
            string updateCommand = string.Format(SQL.UpdateRow,
                tableName, newInformation, searchRecord);

            SQLiteCommand commondSQL = new SQLiteCommand(updateCommand, _MySQLiteConnection);
            commondSQL.ExecuteNonQuery();
        }

        public void UpdateRecord(string tableName, string recordType, string recordValue, string updateType, int updateValue)
        {
            // A text key and a numeric value: the row is found through Equation_Text and the new
            // value is written through Equation_Number.
            string searchRecord = string.Format(SQL.Equation_Text, recordType, recordValue);
            string newInformation = string.Format(SQL.Equation_Number, updateType, updateValue);
            string updateCommand = string.Format(SQL.UpdateRow,
                tableName, newInformation, searchRecord);

            SQLiteCommand commondSQL = new SQLiteCommand(updateCommand, _MySQLiteConnection);
            commondSQL.ExecuteNonQuery();
        }

        //--------------
        //Update conference result information
        //--------------
        public void UpdateConferenceResult(string tableName, int index, int total, int agree, int disagree, int abandon, int result)
        {
            // Updates only when a result row with this VoteIndex exists. Otherwise nothing is
            // written and the caller gets no signal. The five fields are written by five separate
            // UPDATE commands, one per column.
            if (ConfirmRecord("VoteIndex", index, tableName))
            {
                UpdateRecord(tableName, "VoteIndex", index, "Total", total);
                UpdateRecord(tableName, "VoteIndex", index, "Agree", agree);
                UpdateRecord(tableName, "VoteIndex", index, "Disagree", disagree);
                UpdateRecord(tableName, "VoteIndex", index, "Abandon", abandon);
                UpdateRecord(tableName, "VoteIndex", index, "Result", result);
            }
        }

        // 更新代表照片路径
        public void UpdateMemberPictureRecord(int memberID, string picturePath)
        {
            // PicturePath is text, so the overload taking an int key and a string value is chosen.
            UpdateRecord(SQL.Table_Members, "ID", memberID, "PicturePath", picturePath);
        }

        //--------------
        //Update user information
        //--------------
        public void UpdateUserInfo(int userID, string name, string password, int permissionlevel)
        {
            // SQL.UpdateUserInfo is used as it stands, with all four values bound by name, so it
            // must refer to @Name, @Password, @PermissionLevel and @UserID.
            SQLiteCommand commondSQL = new SQLiteCommand(SQL.UpdateUserInfo, _MySQLiteConnection);
            commondSQL.Parameters.AddWithValue("@Name", name ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@Password", password ?? string.Empty);
            commondSQL.Parameters.AddWithValue("@PermissionLevel", permissionlevel);
            commondSQL.Parameters.AddWithValue("@UserID", userID);
            commondSQL.ExecuteNonQuery();
        }
        #endregion Update Record


        #region Delete row

        //--------------
        //Delete row from database
        //--------------
        public void DeleteRow(string tableName, string columnName, string rowValue)
        {
            // Checks existence first, so a value that matches nothing sends no DELETE. When
            // several rows match, the DELETE condition covers all of them.
            if (ConfirmRecord(columnName, rowValue, tableName))
            {
                string searchRecord = string.Format(SQL.Equation_Text, columnName, rowValue);
                string deleteCommand = string.Format(SQL.DeleteRow, tableName, searchRecord);
                SQLiteCommand command = new SQLiteCommand(deleteCommand, _MySQLiteConnection);
                command.ExecuteNonQuery();
            }
        }

        public void DeleteRow(string tableName, string columnName, int rowValue)
        {
            // The int overload follows the same check-then-delete steps, but formats the value
            // through Equation_Number.
            if (ConfirmRecord(columnName, rowValue, tableName))
            {
                string searchRecord = string.Format(SQL.Equation_Number, columnName, rowValue);
                string deleteCommand = string.Format(SQL.DeleteRow, tableName, searchRecord);
                SQLiteCommand command = new SQLiteCommand(deleteCommand, _MySQLiteConnection);
                command.ExecuteNonQuery();
            }
        }

        // 从所有代表表中移除代表记录
        public void DeleteRowFromAllMemberTable(int memberID)
        {
            // Removes the member from the all-members table by ID only. Conference member tables
            // that list the same ID are left unchanged.
            DeleteRow(SQL.Table_Members, "ID", memberID);
        }

        // 从用户表中移除用户记录
        public void DeleteRowFromAllUserTable(int userID)
        {
            // User rows are found by their UserID column through the int DeleteRow overload.
            DeleteRow(SQL.Table_Users, "UserID", userID);
        }

        // 移除所有记录
        public void DeleteAllRecord(string tableName)
        {
            // Empties the table but keeps its structure, so unlike DropTable the table can be
            // filled again afterwards.
            string deleteCommond = string.Format("DELETE FROM [{0}]", tableName);
            SQLiteCommand commond = new SQLiteCommand(deleteCommond, _MySQLiteConnection);
            commond.ExecuteNonQuery();
        }

        #endregion Delete row


        #region Prepare tables


        public void PrepareFRConferenceAttendanceTable(string tableName)
        {
            // 先删除再插入已选择的会议签到表
            string deleteCommond = string.Format("DELETE FROM [{0}]", SQL.Table_FRConferenceAttendance);
            // Each Prepare method empties one fixed FR table and then fills it from the source
            // table named by tableName. After a successful call, the FR table holds only the rows
            // of the conference last prepared.
            SQLiteCommand deleteAttendanceCommond = new SQLiteCommand(deleteCommond, _MySQLiteConnection);
            deleteAttendanceCommond.ExecuteNonQuery();

            // SQL.InsertFRWithoutSelected receives the target FR table as argument 0 and the
            // source table as argument 1. The attendance, files, member and result methods all
            // share it.
            string insertAttendanceCommand = string.Format(SQL.InsertFRWithoutSelected, SQL.Table_FRConferenceAttendance, tableName);
            SQLiteCommand insertAttendanceCommondSQL = new SQLiteCommand(insertAttendanceCommand, _MySQLiteConnection);
            insertAttendanceCommondSQL.ExecuteNonQuery();
        }

        public void PrepareFRConferenceFilesTable(string tableName)
        {
            // 先删除再插入已选择的会议文件表
            string deleteCommond = string.Format("DELETE FROM [{0}]", SQL.Table_FRConferenceFiles);
            SQLiteCommand deleteFilesCommond = new SQLiteCommand(deleteCommond, _MySQLiteConnection);
            deleteFilesCommond.ExecuteNonQuery();

            // Same delete-then-copy steps as the attendance method, with the files tables as
            // target and source.
            string insertFilesCommand = string.Format(SQL.InsertFRWithoutSelected, SQL.Table_FRConferenceFiles, tableName);
            SQLiteCommand insertFilesCommondSQL = new SQLiteCommand(insertFilesCommand, _MySQLiteConnection);
            insertFilesCommondSQL.ExecuteNonQuery();
        }

        public void PrepareFRConferenceMemberTable(string tableName)
        {
            // 先删除再插入已选择的会议表
            string deleteCommond = string.Format("DELETE FROM [{0}]", SQL.Table_FRConferenceMember);
            SQLiteCommand deleteConferenceCommond = new SQLiteCommand(deleteCommond, _MySQLiteConnection);
            deleteConferenceCommond.ExecuteNonQuery();

            // The source must have the NewConferenceMember layout that the FR member table was
            // created with.
            string insertConferenceCommand = string.Format(SQL.InsertFRWithoutSelected, SQL.Table_FRConferenceMember, tableName);
            SQLiteCommand insertConferenceCommondSQL = new SQLiteCommand(insertConferenceCommand, _MySQLiteConnection);
            insertConferenceCommondSQL.ExecuteNonQuery();
        }

        public void PrepareFRConferenceResultTable(string tableName)
        {
            // 先删除再插入已选择的会议表决表
            string deleteCommond = string.Format("DELETE FROM [{0}]", SQL.Table_FRConferenceResult);
            SQLiteCommand deleteResultCommond = new SQLiteCommand(deleteCommond, _MySQLiteConnection);
            deleteResultCommond.ExecuteNonQuery();

            // The source must be the conference's result table, which has the same
            // ConferenceResult layout as the FR result table.
            string insertResultCommand = string.Format(SQL.InsertFRWithoutSelected, SQL.Table_FRConferenceResult, tableName);
            SQLiteCommand insertResultCommondSQL = new SQLiteCommand(insertResultCommand, _MySQLiteConnection);
            insertResultCommondSQL.ExecuteNonQuery();
        }

        public void PrepareFRConferenceTable(string tableName)
        {
            // 先删除再插入已选择的会议基本信息表
            string deleteCommond = string.Format("DELETE FROM [{0}]", SQL.Table_FRConference);
            SQLiteCommand deleteConferenceInfoCommond = new SQLiteCommand(deleteCommond, _MySQLiteConnection);
            deleteConferenceInfoCommond.ExecuteNonQuery();

            // Unlike the other Prepare methods, this uses SQL.InsertFRWithSelected. The shared
            // conferences table is passed as argument 1, and tableName is passed as argument 2
            // instead of being the source table itself.
            string insertConferenceInfoCommand = string.Format(SQL.InsertFRWithSelected, SQL.Table_FRConference, SQL.Table_Conferences, tableName);
            SQLiteCommand insertConferenceCommondSQL = new SQLiteCommand(insertConferenceInfoCommand, _MySQLiteConnection);
            insertConferenceCommondSQL.ExecuteNonQuery();
        }

        public void PrepareFRMemebrsTable(int memberType)
        {
            // 先删除所有记录
            string deleteCommond = string.Format("DELETE FROM [{0}]", SQL.Table_FRMembers);
            SQLiteCommand deleteFRCommond = new SQLiteCommand(deleteCommond, _MySQLiteConnection);
            deleteFRCommond.ExecuteNonQuery();

            // 然后再插入代表类型为指定类型的代表
            string insertCommandText = string.Format("INSERT INTO FRMembers SELECT * FROM AllMembers WHERE AllMembers.MemberType={0}", memberType);
            // Copies only the members whose MemberType equals memberType. SELECT * needs
            // AllMembers and FRMembers to have the same number and order of columns, and an empty
            // match leaves FRMembers empty after the delete above.
            SQLiteCommand insertFRCommond = new SQLiteCommand(insertCommandText, _MySQLiteConnection);
            insertFRCommond.ExecuteNonQuery();
        }
        #endregion Prepare tables
    }
}
