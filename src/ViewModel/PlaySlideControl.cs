/*
 * Lets the user pick a conference slide deck, page through its stored thumbnails and play it
 * through SystemModel. LoadConference resets a per-deck page index to 0 for every file in the
 * current conference's files table, and PageLoad rebuilds the list of deck names from
 * ConferenceData. Selecting a deck shows the thumbnail at its saved index and, when the file path
 * is known and available, plays it from that page. The next and previous commands move the saved
 * index and redraw the thumbnail. Exit closes the presentation before asking to return to the
 * previous page, while PageSwitch only asks to return.
 */
using DCS_100.BasicClass;
using DCS_100.Model;
using static DCS_100.Model.ViewModelCommunication;
using DCS_100.MyDatas;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DCS_100.ViewModel
{
    class PlaySlideControl : NotificationObject
    {
        #region CanMove
        /// <summary>
        /// 是否可以移动，作为 <see cref="_CanMove"/> 的包装器
        /// </summary>
        public bool CanMove
        {
            get
            {
                return _CanMove;
            }
            set
            {
                _CanMove = value;
                OnPropertyChanged(() => CanMove);
            }
        }
        private bool _CanMove;
        #endregion

        #region SlidesCollection
        /// <summary>
        /// 会议PPT集，作为 <see cref="_PPTCollection"/> 的包装器
        /// </summary>
        public ObservableCollection<string> PPTCollection
        {
            get
            {
                return _PPTCollection;
            }
            set
            {
                _PPTCollection = value;
                OnPropertyChanged(() => PPTCollection);
            }
        }
        private ObservableCollection<string> _PPTCollection;
        #endregion

        #region Thumbnail
        /// <summary>
        /// 当前PPT显示位置，作为 <see cref="_Thumbnail"/> 的包装器
        /// </summary>
        public BitmapImage Thumbnail
        {
            get
            {
                return _Thumbnail;
            }
            set
            {
                _Thumbnail = value;
                OnPropertyChanged(() => Thumbnail);
            }
        }
        private BitmapImage _Thumbnail;
        #endregion

        #region SelectedSlide
        /// <summary>
        /// 选中的PPT，作为 <see cref="_SelectedSlide"/> 的包装器
        /// </summary>
        public string SelectedSlide
        {
            get
            {
                return _SelectedSlide;
            }
            set
            {
                _SelectedSlide = value;
                OnPropertyChanged(() => SelectedSlide);

                List<byte[]> coverImages;

                // The checks short-circuit in order, so a blank name, a deck with no thumbnail
                // entry or an empty list leaves Thumbnail and playback unchanged. Once they pass,
                // SelectedSlide must also be a key in _SlidesIndexDictionary, or the indexer
                // throws KeyNotFoundException.
                if (!string.IsNullOrWhiteSpace(SelectedSlide) && ConferenceData.ThumbnailsDictionary.TryGetValue(SelectedSlide, out coverImages) && coverImages != null && coverImages.Count > 0)
                {
                    // The saved zero-based page index picks the thumbnail.
                    var temp = coverImages[_SlidesIndexDictionary[SelectedSlide]];
                    // The image is decoded from a MemoryStream over the stored bytes between
                    // BeginInit and EndInit; both paging commands repeat the same steps.
                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = new MemoryStream(temp);
                    image.EndInit();
                    Thumbnail = image;

                    string filePath;
                    if (ConferenceData.SlidesFileDictionary.TryGetValue(SelectedSlide, out filePath))
                    {
                        if (MyFileOperator.IsFileAvailable(filePath))
                        {
                            // PlaySlide receives a one-based page: saved index 0 plays page 1, and
                            // index 2 plays page 3.
                            SystemModel.GetInstance().PlaySlide(filePath, _SlidesIndexDictionary[SelectedSlide] + 1);
                        }
                    }
                }
            }
        }
        private string _SelectedSlide;
        #endregion

        #region Variable
        /// <summary>
        /// 下一页命令，作为命令变量 <see cref="NextSlideCommand"/> 的包装器
        /// </summary>
        public RelayCommand NextSlideCommand { get; private set; }

        /// <summary>
        ///  上一页命令，作为命令变量 <see cref="PreviousSlideCommand"/> 的包装器
        /// </summary>
        public RelayCommand PreviousSlideCommand { get; private set; }

        /// <summary>
        /// 退出命令，作为命令变量 <see cref="ExitCommand"/> 的包装器
        /// </summary>
        public RelayCommand ExitCommand { get; private set; }

        /// <summary>
        /// 播放会议PPT命令，作为命令变量 <see cref="PlaySlideCommand"/> 的包装器
        /// </summary>
        public RelayCommand PlaySlideCommand { get; private set; }

        /// <summary>
        /// 跳转页面命令，作为命令变量 <see cref="PageSwitchCommand"/> 的包装器
        /// </summary>
        public RelayCommand PageSwitchCommand { get; private set; }

        /// <summary>
        /// 切换PPT命令，作为命令变量 <see cref="SwitchSlideCommand"/> 的包装器
        /// </summary>
        public RelayCommand SwitchSlideCommand { get; private set; }

        /// <summary>
        /// 跳转时的初始化命令，作为命令变量 <see cref="PageLoadCommand"/> 的包装器
        /// </summary>
        public RelayCommand PageLoadCommand { get; private set; }
        #endregion

        public PlaySlideControl()
        {
            PPTCollection = new ObservableCollection<string>();
            // Both paging commands use CanClick and playing uses CanPlay. All three only test that
            // SelectedSlide is non-blank, which also keeps a null key away from the dictionary
            // lookups, since TryGetValue throws on null.
            NextSlideCommand = new RelayCommand(NextSlideExecute, CanClick);
            PreviousSlideCommand = new RelayCommand(PreviousSlideExecute, CanClick);
            PlaySlideCommand = new RelayCommand(PlaySlideExecute, CanPlay);
            ExitCommand = new RelayCommand(ExitExecute);
            PageSwitchCommand = new RelayCommand(PageSwitchExecute);
            SwitchSlideCommand = new RelayCommand(SwitchSlideExecute);
            PageLoadCommand = new RelayCommand(PageLoadExecute);
            MyMessager.Register(ViewModelCommunication.LoadConference, LoadConferenceExecute);
            // Thumbnail starts null, so nothing is shown until a deck is selected or paged.
            Thumbnail = null;
        }

        /// <summary>
        /// Maps a deck's file name to its current zero-based page; entries exist only after
        /// LoadConferenceExecute has run for the present conference.
        /// </summary>
        private Dictionary<String, int> _SlidesIndexDictionary = new Dictionary<String, int>();
        #region MyRegion

        private void LoadConferenceExecute()
        {
            // Every load starts from an empty map, so all decks reopen at page index 0. A FileName
            // that appears twice in the table makes Add throw ArgumentException.
            _SlidesIndexDictionary.Clear();
            // The table name is the present conference name followed by
            // SQL.Table_ConferenceFilesSuffix.
            DataTable temp = DatabaseData.SystemDatabase.SelectAllRecord(ConferenceData.PresentConferenceName + SQL.Table_ConferenceFilesSuffix);
            foreach (DataRow row in temp.Rows)
            {
                _SlidesIndexDictionary.Add(row["FileName"].ToString(), 0);
            }
        }

        private void PageLoadExecute()
        {
            // The main deck goes in first when its name is non-blank, and the Contains check keeps
            // it from being added twice. For example, main "A" with files ["B", "A", "C"] gives
            // ["A", "B", "C"].
            PPTCollection.Clear();

            if (!string.IsNullOrWhiteSpace(ConferenceData.MainSlidesName))
            {
                PPTCollection.Add(ConferenceData.MainSlidesName);
            }

            foreach (var pptName in ConferenceData.SlidesFileName)
            {
                if (!PPTCollection.Contains(pptName))
                {
                    PPTCollection.Add(pptName);
                }
            }
        }

        private bool CanPlay()
        {
            return !string.IsNullOrWhiteSpace(SelectedSlide);
        }

        private bool CanClick()
        {
            return !string.IsNullOrWhiteSpace(SelectedSlide);
        }
        /// <summary>
        /// 播放会议PPT
        /// </summary>
        private void PlaySlideExecute()
        {
            string filePath;
            // Unlike selecting a deck, this path neither checks for thumbnails nor redraws
            // Thumbnail. The page it plays is the saved index plus one.
            if (ConferenceData.SlidesFileDictionary.TryGetValue(SelectedSlide, out filePath))
            {
                if (MyFileOperator.IsFileAvailable(filePath))
                {
                    // PlayPPT is broadcast before playback starts, and only when the path is known
                    // and IsFileAvailable returns true.
                    MyMessager.Notify(ViewModelCommunication.PlayPPT);

                    SystemModel.GetInstance().PlaySlide(filePath, _SlidesIndexDictionary[SelectedSlide] + 1);
                }
            }
        }

        private void SwitchSlideExecute()
        {
        }

        private void PageSwitchExecute()
        {
            MyMessager.Notify(ViewModelCommunication.ReturnToPreviousPage);
        }

        private void ExitExecute()
        {
            // The presentation is closed before the page change is requested; PageSwitchExecute
            // sends the same message without closing it.
            SystemModel.GetInstance().ClosePPT();
            MyMessager.Notify(ViewModelCommunication.ReturnToPreviousPage);
        }

        private void PreviousSlideExecute()
        {
            int index;
            List<byte[]> coverImages;
            // Runs only when the deck has a saved index of 0 or more and a thumbnail list;
            // otherwise nothing changes.
            if (_SlidesIndexDictionary.TryGetValue(SelectedSlide, out index) && index >= 0 && ConferenceData.ThumbnailsDictionary.TryGetValue(SelectedSlide, out coverImages) && coverImages != null)
            {
                // The index moves only when no PPT is playing or the index is already at or past
                // the last thumbnail. With no playback, index 3 becomes 2, while index 0 stays 0.
                if (!SystemModel.GetInstance().DuringPlayPPT || index < 0 || index >= coverImages.Count - 1)
                {
                    if (index > 0)
                    {
                        _SlidesIndexDictionary[SelectedSlide] = index - 1;
                    }
                }

                // The thumbnail is redrawn from the saved index whether or not it moved.
                var temp = coverImages[_SlidesIndexDictionary[SelectedSlide]];
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = new MemoryStream(temp);
                image.EndInit();
                Thumbnail = image;
            }
        }

        private void NextSlideExecute()
        {
            int index;
            List<byte[]> coverImages;
            if (_SlidesIndexDictionary.TryGetValue(SelectedSlide, out index)&& index>=0 && ConferenceData.ThumbnailsDictionary.TryGetValue(SelectedSlide, out coverImages) && coverImages!=null)
            {
                // Same gate as PreviousSlideExecute; the inner test then stops at the last
                // thumbnail. With 3 thumbnails and no playback, index 1 becomes 2, while index 2
                // stays 2.
                if (!SystemModel.GetInstance().DuringPlayPPT || index < 0 || index >= coverImages.Count - 1)
                {
                    if (index >= 0 && index < coverImages.Count - 1)
                    {
                        _SlidesIndexDictionary[SelectedSlide] = index + 1;
                    }
                }

                var temp = coverImages[_SlidesIndexDictionary[SelectedSlide]];
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.StreamSource = new MemoryStream(temp);
                image.EndInit();
                Thumbnail = image;
            }
        }
        #endregion
    }
}
