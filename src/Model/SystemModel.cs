/*
 * Lazily created singleton holding application-wide state: the device ConnectionModel, the
 * PowerPoint operator, the main and secondary windows, and slide-playback flags. The constructor
 * builds that state and subscribes to the CloseSoftware message, so PowerPoint is closed when that
 * message arrives. Playback starts with PlaySlide, moves with NextSlide, PreviousSlide or
 * GotoSlide, and ends with ClosePPT; MinorWindow and MyPlayWindow must be assigned elsewhere
 * before the show, hide and play methods use them.
 */
using DCS_100.BasicClass;
using DCS_100.MyInformations;
using DCS_100.Service;
using LocalizationLib;


using System.Windows;
using System.Windows.Threading;

namespace DCS_100.Model
{
    public class SystemModel
    {
        /// <summary>
        /// Guards the check-and-create in GetInstance so concurrent first calls build only one
        /// instance.
        /// </summary>
        public static object _LockObject = new object();

        public static SystemModel _SystemModel = null;

        /// <summary>
        /// Captures the dispatcher of the thread that constructs the singleton, i.e. the first
        /// caller of GetInstance; HideMinorWindow posts its work there.
        /// </summary>
        private Dispatcher Dispatcher = Dispatcher.CurrentDispatcher;

        public string CustomPPTPath { get; set; }

        public VersionLib.VersionInformation MyVersionInformation { get; private set; }

        // 操作幻灯的控件
        public SlidesOperator PPTOperator { get; set; }

        // 播放窗口是否可见
        public bool PlayWindowVisible { get; set; }

        public Window MainWindow { get; set; }

        public MinorWindow MinorWindow { get; set; }


        public MinorWindow MyPlayWindow { get; set; }

        // 关于当前的控件是否有连接
        public bool OnConnected
        {
            // Delegates to ConnectionModel, which InitialProperty creates, so it fails only if
            // that property is later set to null.
            get { return ConnectionModel.OnConnected; }
        }

        public ConnectionModel ConnectionModel { get; set; }

        public string TempPPTPath { get; private set; }

        // 是播放自定义的文件还是播放会议资料里的幻灯片
        public bool IsPlayTempSlides { get; set; }

        // 表示自定义幻灯片的原来的页数
        public int CustomSlidesIndex { get; set; }

        public bool DuringPlayPPT { get; set; }

        // 缓存当前的正在播放的幻灯片的路径, 使用一个字符串就足够了
        public string PresentPPTPath { get; set; }

        /// <summary>
        /// Every call takes the lock, even after creation, and the field is assigned only once the
        /// constructor has finished.
        /// </summary>
        public static SystemModel GetInstance()
        {
            lock (_LockObject)
            {
                if (_SystemModel == null)
                {
                    _SystemModel = new SystemModel();
                }
                return _SystemModel;
            }
        }


        private SystemModel()
        {
            // State is built before the handler is registered, so a CloseSoftware message reaches
            // only an initialised instance.
            InitialProperty();

            ViewModelCommunication.MyMessager.Register(ViewModelCommunication.CloseSoftware, CloseSoftware);
        }


        private void InitialProperty()
        {
            ConnectionModel = new ConnectionModel();

            // PPTOperator ends up non-null only when Office is 2010 or later and PowerPoint COM is
            // usable; the second check clears it otherwise.
            if (DCS_100.MyDatas.OfficeData.OfficeVersion >= DCS_100.MyDatas.OfficeVersion.V2010)
            {
                PPTOperator = new SlidesOperator();
            }


            // 如果检查发现本机并未获取Office权限, 那么将PPT的控制赋值为null;
            if (!SlidesOperator.CanUsePowerPointCom)
            {
                PPTOperator = null;
            }

            // These VersionLib static switches are set before the version record below is built
            // and serialised.
            VersionLib.StaticConstructionController.FunctionEnabled = false;
            VersionLib.StaticConstructionController.AutomaticallyCreateIniFile = true;
            VersionLib.StaticConstructionController.AutomaticallySetReleaseDate = true;

            MyVersionInformation = new VersionLib.VersionInformation()
            {
                AppID = new byte[] { 0x0C, 0x0d, 0x0e },
                HardwareVersion = "HardwareVersion1.0",
                ReleaseVersion = "SoftwareVersion1.0",
            };

            // Serialises the version record to binary under the name Software.
            VersionLib.Serializer.SaveToBinary(MyVersionInformation, "Software");
        }

        private void CloseSoftware()
        {
            ClosePPT();
        }



        /// <summary>
        /// Marks playback as temporary slides, which stops PlaySlide from overwriting
        /// CustomSlidesIndex.
        /// </summary>
        public void OpenTempPPT()
        {
            IsPlayTempSlides = true;
        }


        public void OpenPreviousPPT()
        {
            IsPlayTempSlides = false;
        }



        // 播放幻灯片
        public void PlaySlide(string path, int startIndex = 1)
        {
            // Office older than 2010 shows a localised message and ends the call.
            if (DCS_100.MyDatas.OfficeData.OfficeVersion < DCS_100.MyDatas.OfficeVersion.V2010)
            {
                System.Windows.MessageBox.Show(LocalizationManager.GetString("Str_LackOfOffice"));
                return;
            }

            ScreenInformation.RefreshScreensInfo();

            // Fewer than two screens ends the call with no message.
            if (ScreenInformation.ScreenCount < 2)
            {
                return;
            }

          

            // The file must exist and open for read-write; a file held by another process is
            // skipped with no message.
            if (MyFileOperator.IsFileAvailable(path))
            {
                // Recreates the operator whenever it is null or its HasInitialPPT is false,
                // provided PowerPoint COM is usable.
                if ((PPTOperator == null || !PPTOperator.HasInitialPPT) && SlidesOperator.CanUsePowerPointCom)
                {
                    PPTOperator = new SlidesOperator();
                }


                if (PPTOperator != null && PPTOperator.HasInitialPPT && SlidesOperator.CanUsePowerPointCom)
                {
                    // The flag and path are set before OpenPPT, so they already name the new file
                    // even if opening or playing it fails.
                    DuringPlayPPT = true;

                    PresentPPTPath = path;

                    PPTOperator.OpenPPT(PresentPPTPath);
                  
                    // MyPlayWindow must be assigned before this call; the default startIndex 1 is
                    // passed as (uint)1.
                    PPTOperator.PlayPPT(MyPlayWindow.SlideGrid, (uint)startIndex);

                    // 如果不是播放临时幻灯片, 那么就是播放自定义的幻灯片. 因此此时是需要将CustomSlidesIndex時行更新的.
                    if (!IsPlayTempSlides)
                    {
                        CustomSlidesIndex = startIndex;
                    }
                }
            }
        }


        public void ClosePPT()
        {
            // The null-conditional call lets this run with no operator; the flag and
            // displayed-slide value are reset either way.
            PPTOperator?.PPTClose();

            DuringPlayPPT = false;

            DCS_100.MyDatas.ConferenceData.PresentDispalyingSlide = string.Empty;
        }


        // 隐藏副屏, 为的是操作主屏幕
        public void HidePPTView()
        {
            // Runs on the caller's thread, unlike HideMinorWindow, so it must be called from the
            // UI thread that owns MinorWindow.
            if (PlayWindowVisible)
            {
                MinorWindow.Hide();
                PlayWindowVisible = false;
            }
        }


        public void ShowPPTView()
        {
            // Nothing is shown when RefreshScreensInfo reports false; the flag makes repeated
            // calls no-ops while the window is visible.
            if (!DCS_100.MyInformations.ScreenInformation.RefreshScreensInfo())
            {
                return;
            }

            if (!PlayWindowVisible)
            {
                MinorWindow.Show();
                PlayWindowVisible = true;
            }
        }


        public void ShowMinorWindow()
        {
            // Same checks and effect as ShowPPTView.
            if (!MyInformations.ScreenInformation.RefreshScreensInfo())
            {
                return;
            }

            if (!PlayWindowVisible)
            {
                MinorWindow.Show();
                PlayWindowVisible = true;
            }
        }

        public void HideMinorWindow()
        {
            // Queued asynchronously on the captured dispatcher, so it can be called from
            // background threads, but PlayWindowVisible changes only after this method returns.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new System.Threading.ThreadStart(() =>
                {
                    if (PlayWindowVisible)
                    {
                        MinorWindow.Hide();
                        PlayWindowVisible = false;
                    }
                }));
        }


        // 播放下一张幻灯片
        public int NextSlide()
        {
            // Returns 0 without an operator; otherwise stores the operator's new index, even while
            // temporary slides play, unlike PlaySlide.
            if (PPTOperator != null)
            {
                CustomSlidesIndex = PPTOperator.NextSlide();
                return CustomSlidesIndex;
            }
            return 0;
        }


        // 播放前一张幻灯片
        public int PreviousSlide()
        {
            if (PPTOperator != null)
            {
                // Same rule as NextSlide: CustomSlidesIndex is overwritten regardless of
                // IsPlayTempSlides.
                CustomSlidesIndex = PPTOperator.PreviousSlide();
                return CustomSlidesIndex;
            }
            return 0;
        }

        // 切换到指定位置的幻灯片
        public int GotoSlide(int index)
        {
            if (PPTOperator != null)
            {
                // The stored and returned value is the index the operator reports, which may
                // differ from the requested index.
                CustomSlidesIndex = PPTOperator.GotoSlide(index);
                return CustomSlidesIndex;
            }
            return 0;
        }

        public void SaveToPicture()
        {

        }





    }
}
