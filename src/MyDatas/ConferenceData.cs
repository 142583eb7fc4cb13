/*
 * Keeps the open conference's state in static members that the whole app shares. This covers
 * attendees, vote counters, slide decks with their thumbnails and page indexes, sign-in settings,
 * and a map from conference name to ID. The static constructor sets the defaults and registers
 * handlers for the LoadConference and CreateConference messages. LoadConference runs the
 * Initialize methods on a background task and sends IsBusy true before them and false after them
 * on the UI thread. Slides are read with Spire.Presentation, and each slide is rendered to a BMP
 * byte array. A 500 ms timer waits for an edited deck before it rebuilds that deck's thumbnails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DCS_100.Model;
using DCS_100.MyInformations;
using System.IO;
using Spire.Presentation;
using System.Drawing;
using System.Drawing.Imaging;
using VersionLib;
using System.IO.Compression;
using System.Windows;
using System.Threading.Tasks;
using static DCS_100.Model.ViewModelCommunication;
using ExtendedString;
using System.Timers;
using static DCS_100.MyInformations.VoteInformation;
using LocalizationLib;

namespace DCS_100.MyDatas
{
    /// <summary>
    /// Every member is static, so all instances and callers see the same conference state.
    /// </summary>
    class ConferenceData
    {
        public static MemberInformation PresentMemberInfo { get; set; } = new MemberInformation();

        //目前會議名稱
        public static string PresentConferenceName
        {
            get
            {
                // The name is read live from DatabaseData, so changing
                // DatabaseData.PresentConferenceName changes what every method here works on. An
                // empty or whitespace name makes the load, thumbnail and binary methods return
                // early.
                return DatabaseData.PresentConferenceName;
            }
        }

        //目前會議全部與會者的Table
        public static DataTable PresentMemberTable { get; set; } = new DataTable();

        //目前會議全部與會者的Table，適用於UI的binding
        public static DataTable PresentMemberTableView
        {
            get
            {
                // Each read builds a new table, so edits made to the returned table never reach
                // PresentMemberTable.
                return RefreshMemberTableView();
            }
        }

        public static List<string> PresentMemberNameList
        {
            get
            {
                // Each read builds a new list from PresentMemberTable's current rows.
                return GetPresentMemberNameCollection();
            }

        }

        //目前會議的相關資訊（名稱、日期、委員會）
        public static ConferenceInformation PresentConferenceInfo { get { return DatabaseData.PresentConferenceInfo; } }

        //目前會議與會者的人數
        public static int ConferenceAllMemberCount
        {
            get
            {
                // The count falls back to 0 when no member table is set.
                int memberCount = 0;
                if (PresentMemberTable != null)
                {
                    memberCount = PresentMemberTable.Rows.Count;
                }
                return memberCount;
            }
        }

        //目前會議出席者的人數
        public static int ConferenceAttendanceCount { get; set; }

        //目前會議表決同意的人數
        public static int AgreeCount { get; set; }

        //目前會議表決反對的人數
        public static int DisagreeCount { get; set; }

        //目前會議表決棄權的人數
        public static int AbandonCount { get; set; }

        //目前會議表決的總人數
        public static int VoteSumCount { get; set; }

        //目前會議的表決資訊
        public static int PresentVoteInformationIndex { get; set; } = 0;
        public static VoteInformation PresentVoteInformation { get; set; }

        //所有表決的資訊
        public static VoteInformation[] ConferenceVoteInformation { get; set; }

        #region ---幻燈片縮圖相關（詳見Doc文件）---
        //此次開會需要用到的簡報檔名稱與對應縮圖Byte陣列（元素為(簡報檔名稱, (簡報檔中每一張Slide的縮圖ByteArray)）
        public static Dictionary<string, List<byte[]>> ThumbnailsDictionary { get; set; } = new Dictionary<string, List<byte[]>>();
        #endregion

        #region ---幻燈片靜態與動態顯示相關（詳見Doc文件）---
        //此次開會需要用到的簡報檔名稱與其絕對路徑（元素為(簡報檔名稱, 絕對路徑)）
        public static Dictionary<string, string> SlidesFileDictionary { get; set; } = new Dictionary<string, string>();

        //目前顯示中的簡報檔名稱
        public static string PresentDispalyingSlide { get; set; }

        //此次開會需要用到的簡報檔名稱與當前播放頁數索引（元素為(簡報檔名稱, 當前播放頁數索引)）
        public static Dictionary<string, int> SlidesIndexDictionary { get; set; } = new Dictionary<string, int>();

        //此次開會需要用到的簡報檔名稱
        public static List<string> SlidesFileName { get; set; } = new List<string>();

        //目前這次會議的主要簡報名稱
        public static string MainSlidesName { get; set; }

        //目前這次會議的「當前」簡報名稱
        public static string PresentSlidesName { get; set; }

        //投影者在編輯畫面完成編輯簡報時，觸發event Timer的事件，改變此Tag，用於通知所有客戶端進行簡報檔案同步
        public static string EditedSlidesName { get; set; }
        #endregion

        #region ---會議簽到資訊---
        /// <summary>
        /// The static constructor runs after this initializer and overwrites it with 10, and
        /// RefreshAllConferenceInformation sets it to 1.
        /// </summary>
        public static int SignInTime { get; set; } = 0;
        public static string SignInPreparationSlogan { get; set; }
        public static string SignInStartSlogan { get; set; }
        public static string SignInStopSlogan { get; set; }

        //計算簽到時間
        public static List<int> TimeCollection { get; set; } = new List<int>();
        #endregion

        #region ---為了提升搜尋效率與多執行緒安全---
        //為了提升效率與多執行緒安全，於會議初始化時save入資料庫數據
        //用於跳脫直接存取database的方式
        public static Dictionary<string, int> ConferenceIndexDictinoary { get; set; } = new Dictionary<string, int>();
        #endregion

        //用於判斷會議中進度
        public static bool OneTime { get; set; }        //只訂閱一次Refresh Property
        public static bool DuringSignIn { get; set; }   //是否處於簽到中階段
        public static bool DuringVoting { get; set; }   //是否處於表決中階段
        /// <summary>
        /// InitializeVoteInformations sets both VoteTimes and EditedVoteTimes to 1.
        /// </summary>
        public static int VoteTimes { get; set; }
        public static int EditedVoteTimes { get; set; }
        public static int SelectVoteIndex { get; set; }
        public static bool VoteError { get; set; }

        private static object lockObject = new object();

        /// <summary>
        /// This instance constructor does nothing, because all data lives in the static members.
        /// </summary>
        public ConferenceData()
        {
        }

        /// <summary>
        /// C# runs this once, before the first use of any ConferenceData member, so the two message
        /// handlers exist only after the class has been touched. The property initializers run
        /// first, and most collections are then replaced here with new empty ones.
        /// </summary>
        static ConferenceData()
        {
            PresentMemberInfo = new MemberInformation();
            // Five vote slots are made here, and RefreshAllConferenceInformation rebuilds the same
            // five.
            ConferenceVoteInformation = new VoteInformation[5];
            for (int i = 0; i < 5; i++)
            {
                ConferenceVoteInformation[i] = new VoteInformation();
            }
            ThumbnailsDictionary = new Dictionary<string, List<byte[]>>();
            SlidesFileName = new List<string>();
            SlidesFileDictionary = new Dictionary<string, string>();
            SlidesIndexDictionary = new Dictionary<string, int>();

            ConferenceIndexDictinoary = new Dictionary<string, int>();
            SignInTime = 10;
            // TimeCollection is not cleared here, so it holds the values 1 through 59 (i = 0 gives
            // 1, and i = 58 gives 59).
            for (int i = 0; i < 59; i++)
            {
                TimeCollection.Add(i + 1);
            }

            _UpdateThumbnailTimer.Elapsed += _UpdateThumbnailTimer_Elapsed;

            // LoadConferenceExecute takes no payload, and CreateConferenceExecute receives a bool
            // that it ignores.
            MyMessager.Register(ViewModelCommunication.LoadConference, LoadConferenceExecute);
            MyMessager.Register<bool>(ViewModelCommunication.CreateConference, CreateConferenceExecute);
        }

        /// <summary>
        /// It re-reads the Conferences table and inserts or updates each Name to ConferenceID pair.
        /// Names missing from the table are left in the dictionary because nothing is removed.
        /// </summary>
        private static void CreateConferenceExecute(bool obj)
        {
            DatabaseData.AllConferenceTable = DatabaseData.SystemDatabase.SelectAllRecord(SQL.Table_Conferences);
            foreach (DataRow dr in DatabaseData.AllConferenceTable.Rows)
            {
                if (ConferenceIndexDictinoary.ContainsKey(dr["Name"].ToString()))
                {
                    ConferenceIndexDictinoary[dr["Name"].ToString()] = Convert.ToInt32(dr["ConferenceID"]);
                }
                else
                {
                    ConferenceIndexDictinoary.Add(dr["Name"].ToString(), Convert.ToInt32(dr["ConferenceID"]));

                }
            }
        }

        /// <summary>
        /// Without a conference name it returns at once and sends no busy notification.
        /// </summary>
        private static void LoadConferenceExecute()
        {
            if (string.IsNullOrWhiteSpace(PresentConferenceName))
                return;

            // The task is built and then started, so the database work runs off the UI thread.
            // Dispatcher.Invoke blocks the task until the UI has handled IsBusy.
            Task LoadConference = new Task(() =>
            {
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    //宣告開啟忙碌中的動畫
                    MyMessager.Notify(ViewModelCommunication.IsBusy, true);
                }));
                DataTable dtSlides = DatabaseData.SystemDatabase.SelectAllRecord(PresentConferenceName + SQL.Table_ConferenceFilesSuffix);
                // The query only checks that the conference's files table exists; InitializeSlides
                // queries it again. InitializeSlides sets OneTime to false, so later loads skip
                // every Initialize step until OneTime is set true again.
                if (dtSlides != null && OneTime)
                {//調用有效（會議存在）
                    InitializeSlides();
                    InitializeVoteInformations();
                    InitializeAttendanceInformation();
                    InitializeAllConferenceDictionary();
                    InitializePresentConferenceInformation();
                    InitializePresentConferenceInformation();
                }
            });
            LoadConference.Start();
            // ContinueWith with no options runs however the task ends, so the busy indicator is
            // turned off even when an Initialize step throws.
            Task t = LoadConference.ContinueWith(tastFinish =>
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        //結束忙碌中動畫
                        MyMessager.Notify(ViewModelCommunication.IsBusy, false);
                    }));
                });
        }

        /// <summary>
        /// Rebuilds the slide collections from the conference's files table. Each FileName must be
        /// unique, because Dictionary.Add throws on a repeated key.
        /// </summary>
        public static void InitializeSlides()
        {
            //重新取得數據
            DataTable dtSlides = DatabaseData.SystemDatabase.SelectAllRecord(PresentConferenceName + SQL.Table_ConferenceFilesSuffix);


            // Clearing OneTime here is what stops LoadConferenceExecute from running the
            // initialization again.
            OneTime = false;
            ThumbnailsDictionary.Clear();
            SlidesFileDictionary.Clear();
            SlidesIndexDictionary.Clear();
            SlidesFileName.Clear();

            List<string> otherSlidesNamesList = new List<string>();
            foreach (DataRow dr in dtSlides.Rows)
            {
                string name = dr["FileName"].ToString();
                string path = dr["FilePath"].ToString();
                // Type 1 marks the main deck. If several rows have it, the last one wins; if none
                // has it, MainSlidesName keeps its earlier value.
                if (Convert.ToInt32(dr["Type"]) == 1)
                { //Main Slideshow
                    MainSlidesName = name;
                }
                else
                {
                    otherSlidesNamesList.Add(name);
                }
                SlidesFileName.Add(name);
                // FilePath is joined to BaseDirectory by plain string concatenation, with no
                // separator added.
                SlidesFileDictionary.Add(name, MyDirectoryOperator.BaseDirectory + path);

                // Every deck starts at page index 0.
                SlidesIndexDictionary.Add(name, 0);
            }

            //獲取簡報縮圖
            GetAllThumbnails();
        }

        /// <summary>
        /// Sets both vote counters to 1 without reading the database.
        /// </summary>
        public static void InitializeVoteInformations()
        {
            int voteTimes = 1;
            EditedVoteTimes = voteTimes;
            VoteTimes = voteTimes;
        }

        public static void InitializeAttendanceInformation()
        {
            DataTable tableAttendanceInfo = DatabaseData.SystemDatabase.SelectAllRecord(PresentConferenceName + SQL.Table_ConferenceAttendanceSuffix);
            // The settings are taken only when exactly one attendance row exists; otherwise the
            // current values stay, such as the default SignInTime of 10.
            if (tableAttendanceInfo != null && tableAttendanceInfo.Rows.Count == 1)
            {
                DataRow dr = tableAttendanceInfo.Rows[0];
                SignInTime = Convert.ToInt32(dr["SignInTime"]);
                SignInPreparationSlogan = dr["PreparationSlogan"].ToString();
                SignInStartSlogan = dr["StartSlogan"].ToString();
                SignInStopSlogan = dr["StopSlogan"].ToString();
            }
        }

        /// <summary>
        /// Uses the same insert-or-update pass as CreateConferenceExecute, so running it again
        /// refreshes the IDs without throwing on names already present.
        /// </summary>
        public static void InitializeAllConferenceDictionary()
        {
            DatabaseData.AllConferenceTable = DatabaseData.SystemDatabase.SelectAllRecord(SQL.Table_Conferences);
            foreach (DataRow dr in DatabaseData.AllConferenceTable.Rows)
            {
                if (ConferenceIndexDictinoary.ContainsKey(dr["Name"].ToString()))
                {
                    ConferenceIndexDictinoary[dr["Name"].ToString()] = Convert.ToInt32(dr["ConferenceID"]);
                }
                else
                {
                    ConferenceIndexDictinoary.Add(dr["Name"].ToString(), Convert.ToInt32(dr["ConferenceID"]));

                }
            }
        }

        public static void InitializePresentConferenceInformation()
        {
            DataTable dtConferenceInfo = DatabaseData.SystemDatabase.Select(SQL.Table_Conferences, "Name", PresentConferenceName);
            // Only one exact match for the name is used; no rows or several rows leave
            // PresentConferenceInfo unchanged.
            if (dtConferenceInfo != null && dtConferenceInfo.Rows.Count == 1)
            {
                DataRow dr = dtConferenceInfo.Rows[0];
                PresentConferenceInfo.ConferenceName = dr["Name"].ToString();
                PresentConferenceInfo.ConferenceOrder = dr["Order"].ToString();
                PresentConferenceInfo.ConferencePassword = dr["Password"].ToString();
                // The "d" format with a null provider expects the current culture's short date
                // pattern, and ParseExact throws FormatException on any other text.
                PresentConferenceInfo.ConferenceDate = DateTime.ParseExact(dr["Date"].ToString(), "d", null);
            }
        }

        //用於確保編輯簡報時，簡報是在更新狀態下，且在編輯完成時實施一次applySlides()
        static System.Timers.Timer _UpdateThumbnailTimer = new System.Timers.Timer(500);

        /// <summary>
        /// Set EditedSlidesName before starting; if it is empty, the first tick stops the timer.
        /// </summary>
        public static void UpdateTimerStart()
        {
            _UpdateThumbnailTimer.Start();
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, and it keeps firing until
        /// Stop is called.
        /// </summary>
        private static void _UpdateThumbnailTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(EditedSlidesName))
            {
                _UpdateThumbnailTimer.Stop();
                return;
            }
            string filePath;
            // Polls every 500 ms until the edited deck's path is known and
            // MyFileOperator.IsFileAvailable returns true. Only then does it stop, rebuild that deck's
            // thumbnails and raise FinishEdit on the UI thread.
            if (SlidesFileDictionary.TryGetValue(EditedSlidesName, out filePath) && MyFileOperator.IsFileAvailable(filePath))
            {
                //停止更新（使用中）
                _UpdateThumbnailTimer.Stop();
                // This refills the deck's existing thumbnail list in place.
                GetOneThumbnails(filePath, EditedSlidesName);
                // FinishEdit is sent through the Dispatcher because this handler is not on the UI
                // thread.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MyMessager.Notify(ViewModelCommunication.FinishEdit);
                });
            }
        }

        #region ---取得各種會議相關數據的Table--
        /// <summary>
        /// Headers come from LocalizationManager, so their text follows the current language. The
        /// four values are copied by position as strings. A null member table gives a table with
        /// headers and no rows.
        /// </summary>
        private static DataTable RefreshMemberTableView()
        {
            DataTable dtConference = new DataTable();
            dtConference.Columns.Add(LocalizationManager.GetString("Str_No"), typeof(string));
            dtConference.Columns.Add(LocalizationManager.GetString("Str_Name"), typeof(string));
            dtConference.Columns.Add(LocalizationManager.GetString("Str_SeatNumber"), typeof(string));
            dtConference.Columns.Add(LocalizationManager.GetString("Str_MemberType"), typeof(string));

            if (PresentMemberTable == null)
                return dtConference;
            foreach (DataRow dr in PresentMemberTable.Rows)
            {
                DataRow tempDr = dtConference.NewRow();
                tempDr[0] = dr["No"].ToString();
                tempDr[1] = dr["Name"].ToString();
                tempDr[2] = dr["SeatNumber"].ToString();
                tempDr[3] = dr["MemberType"].ToString();
                dtConference.Rows.Add(tempDr);
            }
            return dtConference;
        }
        #endregion

        #region ---幻燈片縮圖相關---
        /// <summary>
        /// 獲取單個簡報檔的縮圖
        /// </summary>
        /// <param name="filePath">簡報檔之檔案路徑</param>
        public static Dictionary<string, List<byte[]>> GetOneThumbnails(string filePath, string fileName)
        {
            if (string.IsNullOrWhiteSpace(PresentConferenceName))
                return null;

            // Thumbnails are built only when MyFileOperator.IsFileAvailable returns true; otherwise
            // the dictionary is returned unchanged.
            if (MyFileOperator.IsFileAvailable(filePath))
            {   //檔案是可以被使用的，使用LoadFromfile()
                Presentation pesentation = new Presentation();
                //讀取簡報檔
                pesentation.LoadFromFile(filePath);
                List<byte[]> listOfByteArray = new List<byte[]>();

                for (int i = 0; i < pesentation.Slides.Count; i++)
                {
                    Image bitmap;
                    bitmap = pesentation.Slides[i].SaveAsImage();
                    //存放為byte陣列
                    using (MemoryStream mstream = new MemoryStream())
                    {
                        bitmap.Save(mstream, ImageFormat.Bmp);
                        listOfByteArray.Add(mstream.ToArray());
                    }
                    bitmap.Dispose();
                }

                //驗證名稱是否於Dictionary中
                if (ThumbnailsDictionary.TryGetValue(fileName, out List<byte[]> temp) && temp != null)
                {
                    temp.Clear();
                    temp.AddRange(listOfByteArray);
                }
                else
                {
                    ThumbnailsDictionary.Add(fileName, listOfByteArray);
                }
            }
            return ThumbnailsDictionary;

        }

        /// <summary>
        /// 獲取所有簡報檔的縮圖
        /// </summary>
        public static Dictionary<string, List<byte[]>> GetAllThumbnails()
        {
            if (string.IsNullOrWhiteSpace(PresentConferenceName))
                return null;

            // Clearing first means a deck whose file is unavailable ends up missing from the
            // dictionary instead of keeping old thumbnails.
            ThumbnailsDictionary.Clear();
            foreach (var fileData in SlidesFileDictionary)
            {
                //確定檔案存在
                if (MyFileOperator.IsFileAvailable(fileData.Value))
                {   //檔案是可以被使用的
                    Presentation pesentation = new Presentation();
                    //讀取簡報檔
                    pesentation.LoadFromFile(fileData.Value);
                    List<byte[]> listOfByteArray = new List<byte[]>();
                    for (int i = 0; i < pesentation.Slides.Count; i++)
                    {
                        Image bitmap;
                        bitmap = pesentation.Slides[i].SaveAsImage();
                        //存放為byte陣列
                        using (MemoryStream mstream = new MemoryStream())
                        {
                            bitmap.Save(mstream, ImageFormat.Bmp);
                            listOfByteArray.Add(mstream.ToArray());
                        }
                        bitmap.Dispose();
                    }
                    ThumbnailsDictionary.Add(fileData.Key, listOfByteArray);
                }
            }

            return ThumbnailsDictionary;
        }
        #endregion

        #region ---讀取Slides Byte陣列---
        /// <summary>
        /// Writes each deck listed in SlidesFileName, found in the conference's "bin" data folder,
        /// as a serialized VersionInformation. Decks with no usable file there are skipped.
        /// </summary>
        public static void SaveSlidesAsBinary()
        {
            if (string.IsNullOrWhiteSpace(PresentConferenceName))
                return;

            string dir = MyDirectoryOperator.CreateDirOfData(PresentConferenceName, "bin");
            foreach (var i in SlidesFileName)
            {//逐一將*.pptx檔案壓縮為byte[]，並存為.bin檔(Binary)
                string filePath = dir + i;
                // The key is the file name split on dots, so "Budget.v2.pptx" becomes ["Budget",
                // "v2", "pptx"]. ReadSlides joins these parts back together.
                string[] temp = i.Split('.');
                if (MyFileOperator.IsFileAvailable(filePath))
                {
                    Presentation pesentation = new Presentation();
                    //讀取簡報檔
                    pesentation.LoadFromFile(filePath);
                    //儲存為記憶體資料流
                    MemoryStream mstream = new MemoryStream();
                    // The presentation is saved to memory in its detected format, and the bytes
                    // are kept in ByteArrayData.
                    pesentation.SaveToFile(mstream, FileFormat.Auto);
                    VersionInformation vi = new VersionInformation()
                    {
                        ByteArrayData = mstream.ToArray(),
                        Key = temp,
                    };

                    Serializer.SaveToBinary(vi, i, dir);
                }
            }
        }

        /// <summary>
        /// Reverses SaveSlidesAsBinary by turning each .bin file in the conference's "bin" folder
        /// back into a .pptx file in the same folder.
        /// </summary>
        public static void ReadSlides()
        {
            if (string.IsNullOrWhiteSpace(PresentConferenceName))
                return;

            //創建測試用文件夾
            string dir = MyDirectoryOperator.CreateDirOfData(PresentConferenceName, "bin");

            string[] fileNameIndir = MyDirectoryOperator.GetAllFileName(dir, ".bin");

            foreach (var i in fileNameIndir)
            {
                VersionInformation vi = Serializer.ReadFromBinary(i);
                Presentation presentation = new Presentation();
                presentation.LoadFromStream(new MemoryStream(vi.ByteArrayData), Spire.Presentation.FileFormat.Auto);
                string[] keyParts = vi.Key as string[];
                // Every key part except the last is joined with dots. ["Budget", "v2", "pptx"]
                // gives "Budget.v2", and a single part ["Deck"] gives "Deck" because Math.Max
                // keeps at least one part. A key that is not a string array falls back to its
                // ToString.
                string slideName = keyParts != null && keyParts.Length > 0
                    ? string.Join(".", keyParts, 0, Math.Max(1, keyParts.Length - 1))
                    : vi.Key.ToString();
                // The file is always written as Pptx2007 with a .pptx extension, whatever the
                // source format was.
                presentation.SaveToFile(dir + slideName + ".pptx", FileFormat.Pptx2007);
            }
        }
        #endregion

        //取得目前會議的與會者姓名一覽
        public static List<string> GetPresentMemberNameCollection()
        {
            List<string> table = new List<string>();
            foreach (DataRow dr in PresentMemberTable.Rows)
            {
                table.Add(dr["Name"].ToString());
            }
            return table;
        }

        /// <summary>
        /// Resets the conference state to empty. VoteSumCount, the phase flags, the vote counters
        /// and ConferenceIndexDictinoary are left as they are, and SignInTime becomes 1.
        /// </summary>
        public static void RefreshAllConferenceInformation()
        {
            SignInTime = 1; ConferenceAttendanceCount = 0; SignInStopSlogan = null; SignInStartSlogan = null; SignInPreparationSlogan = null; PresentSlidesName = null; MainSlidesName = null;
            SlidesFileDictionary.Clear(); SlidesFileName.Clear(); SlidesIndexDictionary.Clear(); ThumbnailsDictionary.Clear();
            AbandonCount = DisagreeCount = AgreeCount = 0;
            // The slots get new objects instead of being reset, so code still holding an old
            // VoteInformation keeps its values.
            for (int i = 0; i < 5; i++)
            {
                ConferenceVoteInformation[i] = new VoteInformation();
            }
            // DataTable.Clear removes the rows but keeps the columns.
            PresentMemberTable.Clear();
        }
    }
}
