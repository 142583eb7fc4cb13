/*
 * Collects SQLite statement templates and column-definition fragments as composite format strings
 * whose {n} placeholders take table names, column lists, conditions or values. Most templates wrap
 * table names in square brackets, so names containing spaces or keywords still parse. Schema
 * fragments (TableInfo_*) fill CreateTable's second slot and column-list fragments (Insert*Info)
 * fill InsertRecord's second slot; some of those fragments bind @-parameters, while others take
 * their values through further {n} placeholders, some inside quoted literals.
 */
using System;

namespace DCS_100.Model
{
    public class SQL
    {
        /// <summary>
        /// {0} is a base file name with ".sqlite" appended, so "Meeting" gives Data
        /// Source=Meeting.sqlite;Version=3; as the SQLite connection string.
        /// </summary>
        public static readonly string ConnectionCommand = @"Data Source={0}.sqlite;Version=3;";

        /// <summary>
        /// IF NOT EXISTS makes a repeated run a no-op when the table already exists, leaving its
        /// existing columns unchanged.
        /// </summary>
        public static readonly string CreateTable = @"CREATE TABLE if not exists [{0}] ({1})";

        /// <summary>
        /// The four suffixes parallel the four NOT NULL text columns ConferenceMember,
        /// ConferenceResult, ConferenceAttendance and ConferenceFiles in TableInfo_Conferences.
        /// </summary>
        public static readonly string Table_ConferenceMemberSuffix = @"Members";

        public static readonly string Table_ConferenceResultSuffix = @"Result";

        public static readonly string Table_ConferenceAttendanceSuffix = @"Attendance";

        public static readonly string Table_ConferenceFilesSuffix = @"Files";

        public static readonly string Table_Members = @"AllMembers";

        public static readonly string Table_FRMembers = @"FRMembers";

        /// <summary>
        /// Gender is NOT NULL with default 0, so an insert that omits it still succeeds; ID is
        /// AUTOINCREMENT, so SQLite assigns it and never reuses a deleted value.
        /// </summary>
        public static readonly string TableInfo_Members = @"[ID] INTEGER PRIMARY KEY AUTOINCREMENT," + "[No] TEXT NULL," + "[Name] TEXT NULL," + "[Birthdate] TEXT NULL,"
            + "[Gender] TEXT NOT NULL DEFAULT 0," + "[EthnicGroup] TEXT NULL,"
            + "[Department] TEXT NULL," + "[Position] TEXT NULL," + "[Address] TEXT NULL," + "[Contact] TEXT NULL," + "[Notes] TEXT NULL,"
            + "[PicturePath] TEXT NULL," + "[MemberType] TEXT DEFAULT 0";

        public static readonly string Table_Conferences = @"AllConferences";

        public static readonly string Table_FRConference = @"FRConference";

        /// <summary>
        /// [Order] needs brackets because ORDER is an SQL keyword. Name is UNIQUE, so a second
        /// conference with the same name is rejected; TotalMember, VotersCount, Attendances and
        /// Summary are absent from InsertConferenceInfo and stay NULL after that insert.
        /// </summary>
        public static readonly string TableInfo_Conferences = @"[ConferenceID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT," + "[Date] TEXT NULL," + "[Password] TEXT NOT NULL,"
            + "[Name] TEXT NOT NULL UNIQUE," + "[Order] TEXT,"
            + "[ConferenceMember] TEXT NOT NULL,"
            + "[ConferenceResult] TEXT NOT NULL," + "[ConferenceAttendance] TEXT NOT NULL," + "[ConferenceFiles] TEXT NOT NULL,"
            + "[TotalMember] INTEGER," + "[VotersCount] INTEGER," + "[Attendances] INTEGER," + "[Summary] TEXT NULL";

        public static readonly string Table_Users = @"AllUsers";

        public static readonly string TableInfo_Users = @"[UserID] INTEGER NOT NULL PRIMARY KEY AUTOINCREMENT,"
            + "[Name] NVARCHAR(20) NULL," + "[Password] NVARCHAR(20) NULL,"
            + "[PermissionLevel] TEXT NOT NULL";

        public static readonly string Table_FRConferenceMember = @"FRConferenceMember";

        public static readonly string TableInfo_ConferenceMember = @"[ID] INTEGER REFERENCES AllMembers(ID) ON DELETE CASCADE ON UPDATE CASCADE MATCH SIMPLE,"
            + "[SeatNumber] INTEGER UNIQUE," + "[UnitID] TEXT UNIQUE," + "[Attendance] BOOLEAN NOT NULL DEFAULT (0)," + "[VoteID] TEXT UNIQUE," + "[MemberType] TEXT DEFAULT 0";

        /// <summary>
        /// A self-contained member row with no AllMembers reference; SeatNumber is TEXT here rather
        /// than INTEGER as in TableInfo_ConferenceMember.
        /// </summary>
        public static readonly string TableInfo_NewConferenceMember = @"[No] TEXT NULL," + "[Name] TEXT NULL,"
            + "[Gender] TEXT NOT NULL DEFAULT 0," + "[EthnicGroup] TEXT NULL,"
            + "[Department] TEXT NULL," + "[Position] TEXT NULL," + "[Contact] TEXT NULL,"
            + "[PicturePath] TEXT NULL," + "[SeatNumber] TEXT NULL," + "[UnitID] TEXT NULL," + "[Attendance] BOOLEAN NOT NULL DEFAULT (0)," + "[VoteID] TEXT NULL,"
            + "[MemberType] TEXT DEFAULT 0";

        public static readonly string Table_FRConferenceResult = @"FRConferenceResult";

        /// <summary>
        /// ResultName and VoteIndex are UNIQUE, so two results cannot share a name or an index.
        /// </summary>
        public static readonly string TableInfo_ConferenceResult = @"[ResultName] TEXT UNIQUE,"
            + "[Type] INTEGER,"
            + "[Total] INTEGER," + "[Agree] INTEGER," + "[Disagree] INTEGER," + "[Abandon] INTEGER,"
            + "[Result] INTEGER NOT NULL DEFAULT(0)," + "[PreparationSlogan] TEXT," + "[StartSlogan] TEXT,"
            + "[StopSlogan] TEXT," + "[VoteTime] INTEGER," + "[VoteIndex] INTEGER UNIQUE";

        public static readonly string Table_FRConferenceAttendance = @"FRConferenceAttendance";

        public static readonly string TableInfo_ConferenceAttendance = @"[Type] INTEGER,"
            + "[Result] INTEGER NOT NULL DEFAULT(0)," + "[PreparationSlogan] TEXT," + "[StartSlogan] TEXT,"
            + "[StopSlogan] TEXT," + "[SignInTime] INTEGER," + "[Total] INTEGER," + "[Attendance] INTEGER";

        public static readonly string Table_FRConferenceFiles = @"FRConferenceFiles";

        public static readonly string TableInfo_ConferenceFiles = @"[FileName] TEXT UNIQUE,"
            + "[Type] INTEGER," + "[FilePath] TEXT";


        // 第二个参数通过{0}占位, 需要被替换成具体的信息
        public static readonly string InsertRecord = @"INSERT INTO [{0}] {1}";

        /// <summary>
        /// All eight values sit inside single quotes, so each {n} receives bare text; ConferenceID
        /// is left to AUTOINCREMENT.
        /// </summary>
        public static readonly string InsertConferenceInfo = @"([Name],[Password],[Date],[Order],[ConferenceMember],[ConferenceResult],"
            + @"[ConferenceAttendance],[ConferenceFiles]) VALUES('{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')";

        /// <summary>
        /// Binds @-parameters, so the command needs a parameter for each of the eight names; No,
        /// EthnicGroup, Department and Position stay NULL.
        /// </summary>
        public static readonly string InsertMemberInfo = @"(Name,BirthDate,Gender,Address,Contact,Notes,PicturePath,MemberType) VALUES(@Name,@BirthDate,@Gender,@Address,@Contact,@Notes,@PicturePath,@MemberType)";

        public static readonly string InsertNewMemberInfo = @"([No],[Name],[Gender],[EthnicGroup],[Department],[Position],[Contact],[PicturePath],"
            + @"[SeatNumber],[UnitID],[Attendance],[VoteID],[MemberType]) VALUES(@No,@Name,@Gender,@EthnicGroup,@Department,@Position,@Contact,@PicturePath,"
            + @"@SeatNumber,@UnitID,@Attendance,@VoteID,@MemberType)";

        /// <summary>
        /// {0} is unquoted, matching the INTEGER ID column it fills.
        /// </summary>
        public static readonly string InsertConferenceMember = @"(ID) VALUES({0})";

        public static readonly string InsertUserInfo = @"([Name],[Password],[PermissionLevel]) VALUES(@Name,@Password,@PermissionLevel)";
        /// <summary>
        /// Total, Agree, Disagree and Abandon stay NULL and Result takes its default 0; {1}, {5}
        /// and {6} are unquoted, so they must be numeric text.
        /// </summary>
        public static readonly string InsertResultInfo = @"([ResultName],[Type],[PreparationSlogan],[StartSlogan],[StopSlogan],[VoteTime],[VoteIndex])"
            + @" VALUES('{0}',{1},'{2}','{3}','{4}',{5},{6})";

        public static readonly string InsertAttendanceInfo = @"([Type],[Result],[PreparationSlogan],[StartSlogan],[StopSlogan],[SignInTime],[Total],[Attendance])"
            + @" VALUES({0},{1},'{2}','{3}','{4}',{5},{6},{7})";

        public static readonly string InsertFileInfo = @"([FileName],[Type],[FilePath]) VALUES('{0}',{1},'{2}')";

        /// <summary>
        /// SELECT * copies rows by position, so both tables need the same column count and order.
        /// </summary>
        public static readonly string InsertFRWithoutSelected = @"INSERT INTO [{0}] SELECT * FROM [{1}]";

        /// <summary>
        /// The WHERE clause names AllConferences directly, so it resolves only when {1} is
        /// AllConferences.
        /// </summary>
        public static readonly string InsertFRWithSelected = @"INSERT INTO [{0}] SELECT * FROM [{1}] WHERE AllConferences.Name='{2}'";

        public static readonly string SelectAllRecord = @"SELECT * FROM [{0}]";

        public static readonly string SelectColumnRecord = @"SELECT {0} FROM [{1}]";

        public static readonly string SelectAppointedRecord = @"SELECT * FROM [{0}] WHERE {1}";

        /// <summary>
        /// All three {0} slots take the same table name; the join keeps only AllMembers rows whose
        /// ID appears in that table.
        /// </summary>
        public static readonly string SelectConferenceMember = @"SELECT * FROM AllMembers, [{0}] WHERE [{0}].ID=AllMembers.ID";



        public static readonly string AlterNewColumn = @"ALTER TABLE [{0}] ADD COLUMN {1}";

        public static readonly string AlterTableName = @"ALTER TABLE [{0}] RENAME TO [{1}]";

        public static readonly string UpdateRow = @"UPDATE [{0}] SET {1} WHERE {2}";

        public static readonly string UpdateAllRow = @"UPDATE [{0}] SET {1}";

        public static readonly string DeleteRow = @"DELETE FROM [{0}] WHERE {1}";

        public static readonly string DropTable = @"DROP TABLE [{0}]";


        // 对于字段类型为数值型而言；Equation_Number

        public static readonly string Equation_Number = @"[{0}] = {1}";

        /// <summary>
        /// Text variant quotes the value: Name and Budget give [Name] = 'Budget', suited to the
        /// WHERE slots of UpdateRow, DeleteRow and SelectAppointedRecord.
        /// </summary>
        public static readonly string Equation_Text = @"[{0}] = '{1}'";

        /// <summary>
        /// Unlike the other templates, {0} is not bracketed, so the table name must be a plain
        /// identifier; {1} takes AddColumn or DropColumn output.
        /// </summary>
        public static readonly string AlterTable = @"ALTER TABLE {0} {1}";

        public static readonly string AddColumn = @"ADD {0}";

        public static readonly string DropColumn = @"DROP COLUMN {0}";

        /// <summary>
        /// Builds an integer column definition, e.g. Agree gives Agree INT DEFAULT 0, suited to
        /// AddColumn or AlterNewColumn.
        /// </summary>
        public static readonly string ResultOfVote = @"{0} INT DEFAULT 0";

        public static readonly string UpdateUserInfo = @"UPDATE AllUsers SET Name=@Name, Password=@Password, PermissionLevel=@PermissionLevel WHERE UserID=@UserID";
    }
}
