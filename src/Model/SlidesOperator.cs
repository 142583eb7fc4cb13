/*
 * Drives a PowerPoint instance through COM interop. The constructor starts PowerPoint, and OpenPPT
 * opens a file read-only without a window, caching its slides, slide count and slide-show
 * settings. The PlayPPT overloads run that presentation as a kiosk slide show, and the navigation
 * methods move the running show and copy its reported position into PresentSlideIndex, so they
 * need OpenPPT and then PlayPPT first. Thumbnails are exported per slide to bitmap files and
 * cached until the next OpenPPT. PPTClose quits PowerPoint and releases its COM objects, and only
 * the constructor creates the application again.
 */
using DCS_100.MyDatas;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Media;
using MC = Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace DCS_100.Model
{
    public class SlidesOperator
    {
        private PowerPoint.Application _objApp;
        private PowerPoint.Presentation _objPresentation;
        private PowerPoint.Presentations _objPresentations;
        private PowerPoint.Slide _objSlide;
        private PowerPoint.Slides _objSlides;
        /// <summary>
        /// Slides of the open presentation by 0-based position, filled by SplitSlides: entry i is
        /// slide number i + 1, and GetSingleThumbnail indexes it directly.
        /// </summary>
        private PowerPoint.Slide[] _objSlideArray;
        private PowerPoint.SlideShowWindows _objSildeShowWindows;
        private PowerPoint.SlideShowTransition _objSildeShowTransition;
        private PowerPoint.SlideShowSettings _objSlideShowSettings;
        private PowerPoint.SlideRange _objSlideRange;
        private Boolean _bAssistantOn;
        /// <summary>
        /// Slide count read when OpenPPT opens a file. It bounds GotoSlide and sizes the slide
        /// array and the thumbnail array.
        /// </summary>
        private int _SlideCount;
        /// <summary>
        /// Exported thumbnails keyed by 0-based slide index, of the presentation OpenPPT opened
        /// last. OpenPPT disposes and empties them.
        /// </summary>
        private Dictionary<int, System.Drawing.Bitmap> _Thumbnail = new Dictionary<int, System.Drawing.Bitmap>();
        /// <summary>
        /// 当前放映幻灯片索引
        /// </summary>
        public int PresentSlideIndex { get; private set; }

        /// <summary>
        /// True once PowerPoint has started. A failed OpenPPT and PPTClose set it false, and
        /// PPTClose does nothing while it is false.
        /// </summary>
        public bool HasInitialPPT { get; set; }

        /// <summary>
        /// Static, so each constructed SlidesOperator overwrites it with whether its own PowerPoint
        /// start worked, and the last one constructed decides the value.
        /// </summary>
        public static bool CanUsePowerPointCom { get; set; } = false;

        private double _pixperPoint;
        private double _offsetX;
        private double _offsetY;

        /// <summary>
        /// Presentations opened by OpenPPT, keyed by the file path exactly as passed in, while they
        /// are open.
        /// </summary>
        private Dictionary<string, PowerPoint.Presentation> _PresentationsDictionary = new Dictionary<string, PowerPoint.Presentation>();
        private Dictionary<string, PowerPoint.Application> _ApplicationsDictionary = new Dictionary<string, PowerPoint.Application>();


        /// <summary>
        /// Win32 SetParent, used by the sized PlayPPT overload to make the slide-show window a
        /// child of the WPF panel's host window.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        private static extern IntPtr SetParent(IntPtr childIntPtr, IntPtr parentIntPtr);

        public SlidesOperator()
        {
            try
            {
                // Starting PowerPoint can throw. The catch then sets both flags false instead of
                // failing construction, and _objApp and _objPresentations stay null.
                _objApp = new PowerPoint.Application();
                _objPresentations = _objApp.Presentations;
                
                HasInitialPPT = true;
                CanUsePowerPointCom = true;

            }
            catch (Exception ex)
            {
                HasInitialPPT = false;
                CanUsePowerPointCom = false;
            }
        }

        private bool CK()
        {
            try
            {
                System.Runtime.InteropServices.COMException ActiveObject = (System.Runtime.InteropServices.COMException)(object)_objApp.ActivePresentation;
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// 打开指定路径的幻灯片
        /// </summary>
        /// <param name="filepath">幻灯片路径</param>
        public void OpenPPT(string filepath)
        {
            try
            {
                // Closes the presentation this instance opened last before it switches files.
                if (_objPresentation != null)
                {
                    _objPresentation.Close();
                }
                // A presentation recorded for this exact path string is reused. Otherwise the file
                // is opened read-only (first flag), as an untitled copy (second) and without a
                // window (third), and then recorded.
                if (_PresentationsDictionary.TryGetValue(filepath, out PowerPoint.Presentation value) && value != null)
                {
                    _objPresentation = value;
                }
                else
                {
                    _objPresentation = _objPresentations.Open(
                    filepath,
                    MC.MsoTriState.msoTrue,
                    MC.MsoTriState.msoTrue,
                    MC.MsoTriState.msoFalse
                    );
                    _PresentationsDictionary[filepath] = _objPresentation;
                }
                if (_objPresentation != null)
                {
                    // The closed presentation leaves the dictionary, so a later call for the same
                    // path opens the file again instead of closing it a second time.
                    _objPresentation.Close();
                    _PresentationsDictionary.Remove(filepath);
                }
                // The final open uses the same flags, so the file on disk is not written through
                // this presentation and no document window appears.
                _objPresentation = _objPresentations.Open(
                filepath,
                MC.MsoTriState.msoTrue,
                MC.MsoTriState.msoTrue,
                MC.MsoTriState.msoFalse
                );
                _objSlides = _objPresentation.Slides;
                _SlideCount = _objSlides.Count;
                // The tracked position is reset to slide 1 for the new file. PlayPPT does not
                // update it, so after a show started at slide 3 it still reads 1 until a
                // navigation call.
                PresentSlideIndex = 1;
                // SplitSlides depends on _SlideCount having been set on the line above.
                _objSlideArray = SplitSlides();
                // A bitmap keeps its page file locked, so the old ones are disposed before the new
                // slides are exported under the same names.
                foreach (System.Drawing.Bitmap thumbnail in _Thumbnail.Values)
                {
                    thumbnail.Dispose();
                }
                _Thumbnail.Clear();
                _objSlideShowSettings = _objPresentation.SlideShowSettings;
                // PlayPPT overwrites this setting on each run: the panel overload keeps looping
                // off, and the other two turn it on.
                _objSlideShowSettings.LoopUntilStopped = MC.MsoTriState.msoFalse;
            }
            catch (Exception ex)
            {
                // Any failure while opening quits the whole PowerPoint instance, not only the
                // presentation, and clears HasInitialPPT.
                _objApp.Quit();
                HasInitialPPT = false;
            }
        }

        /// <summary>
        /// 打开指定路径的ppt以供编辑
        /// </summary>
        /// <param name="filePath"></param>
        public void EditSlides(string filePath)
        {
            // Starts a separate PowerPoint instance that no field keeps, so PPTClose neither
            // closes nor quits it. The file opens writable, titled and with a window, and only the
            // 2007 version is made visible explicitly.
            PowerPoint.Application application = new PowerPoint.Application();
            if (OfficeData.OfficeVersion == OfficeVersion.V2007)
            {
                application.Visible = MC.MsoTriState.msoTrue;
            }
            application.Presentations.Open(
                filePath,
                MC.MsoTriState.msoFalse,
                MC.MsoTriState.msoFalse,
                MC.MsoTriState.msoTrue
                );
        }

        /// <summary>
        /// 跳转到指定页
        /// </summary>
        /// <param name="index">索引，从1开始</param>
        /// <returns></returns>
        public int GotoSlide(int index)
        {
            // The index is 1-based and checked against the count from OpenPPT. An out-of-range
            // index, for example 6 in a 5-slide file, returns -1 without touching the show.
            // Otherwise the method returns the position the running show reports.
            if (_objApp != null && index > 0 && index <= _SlideCount)
            {
                _objPresentation.SlideShowWindow.View.GotoSlide(index, Microsoft.Office.Core.MsoTriState.msoTrue);
                PresentSlideIndex = _objPresentation.SlideShowWindow.View.CurrentShowPosition;
                return PresentSlideIndex;
            }
            return -1;
        }

        /// <summary>
        /// 跳至下一页
        /// </summary>
        /// <returns></returns>
        public int NextSlide()
        {
            // At the last slide, where PresentSlideIndex equals the slide count, it returns 0
            // instead of advancing. It reads the running show's window, so PlayPPT must have
            // started a show.
            if (_objApp != null && PresentSlideIndex < _objPresentation.Slides.Count)
            {
                _objPresentation.SlideShowWindow.View.Next();
                PresentSlideIndex = _objPresentation.SlideShowWindow.View.CurrentShowPosition;
                return PresentSlideIndex;
            }
            return 0;
        }

        /// <summary>
        /// 跳至上一页
        /// </summary>
        /// <returns></returns>
        public int PreviousSlide()
        {
            // On slide 1 it returns 0 without moving. Otherwise it steps back and returns the
            // show's new position.
            if (_objApp != null && PresentSlideIndex > 1)
            {
                _objPresentation.SlideShowWindow.View.Previous();
                PresentSlideIndex = _objPresentation.SlideShowWindow.View.CurrentShowPosition;
                return PresentSlideIndex;
            }
            return 0;
        }

        /// <summary>
        /// 关闭cs8m已打开的ppt
        /// </summary>
        public void PPTClose()
        {
            if (HasInitialPPT == true)
            {
                // Close and Quit failures are swallowed so that the COM references below are still
                // released. Quit runs even when Close fails.
                try
                {
                    try
                    {
                        _objPresentation.Close();
                    }
                    finally
                    {
                        _objApp.Quit();
                    }
                }
                catch (Exception ex)
                {
                    //do nothing
                }
                // References are released even when Close or Quit threw. They are then nulled, so
                // the _objApp checks in the navigation methods fail and those methods return -1 or
                // 0.
                if (_objPresentation != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_objPresentation);
                    _objPresentation = null;
                }
                if (_objPresentations != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_objPresentations);
                    _objPresentations = null;
                }
                if (_objApp != null)
                {
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(_objApp);
                    _objApp = null;
                }
                // Forces a collection so that any remaining runtime wrappers for PowerPoint
                // objects are finalized.
                GC.Collect();
                HasInitialPPT = false;

                // Resets the shared ConferenceData value to empty once PowerPoint is closed.
                ConferenceData.PresentDispalyingSlide = string.Empty;
            }
        }

        /// <summary>
        /// 放映PPT
        /// </summary>
        /// <param name="panel"></param>
        public void PlayPPT(System.Windows.Controls.Panel panel, uint startIndex = 1)
        {
            // Runs slides startIndex through the last slide once, without looping, as a kiosk
            // show. This needs the settings and slides that OpenPPT cached.
            _objSlideShowSettings.LoopUntilStopped = Microsoft.Office.Core.MsoTriState.msoFalse;
            _objSlideShowSettings.StartingSlide = (int)startIndex;
            _objSlideShowSettings.EndingSlide = _objSlides.Count;
            _objSlideShowSettings.ShowType = PowerPoint.PpSlideShowType.ppShowTypeKiosk;

            PowerPoint.SlideShowWindow myWindow = _objSlideShowSettings.Run();
            
            switch (OfficeData.OfficeVersion)
            {
                // For VNone and V2003 the method returns right after starting the show. It leaves
                // PowerPoint's own window placement and skips the GotoSlide at the end.
                case OfficeVersion.VNone:
                    return;

                case OfficeVersion.V2003:
                    
                    return;

                case OfficeVersion.V2007:
                    // Each remaining version uses the same placement, which indexes the second
                    // screen and so needs at least two screens. For example, a 1920x1080 second
                    // screen and a 1920-wide first screen give a 1440x810 window at Left 1440, Top
                    // 0.
                    myWindow.Width = (float)(Screen.AllScreens[1].Bounds.Width * 0.75);
                    myWindow.Height = (float)(Screen.AllScreens[1].Bounds.Height * 0.75);
                    myWindow.Left = (float)(Screen.AllScreens[0].Bounds.Width * 0.75);
                    myWindow.Top = 0;
                    
                    break;

                case OfficeVersion.V2010:
                    myWindow.Width = (float)(Screen.AllScreens[1].Bounds.Width * 0.75);
                    myWindow.Height = (float)(Screen.AllScreens[1].Bounds.Height * 0.75);
                    myWindow.Left = (float)(Screen.AllScreens[0].Bounds.Width * 0.75);
                    myWindow.Top = 0;

                    break;

                case OfficeVersion.V2013:
                    myWindow.Width = (float)(Screen.AllScreens[1].Bounds.Width * 0.75);
                    myWindow.Height = (float)(Screen.AllScreens[1].Bounds.Height * 0.75);
                    myWindow.Left = (float)(Screen.AllScreens[0].Bounds.Width * 0.75);
                    myWindow.Top = 0;
                    break;

                case OfficeVersion.V2016:
                    myWindow.Width = (float)(Screen.AllScreens[1].Bounds.Width * 0.75);
                    myWindow.Height = (float)(Screen.AllScreens[1].Bounds.Height * 0.75);
                    myWindow.Left = (float)(Screen.AllScreens[0].Bounds.Width * 0.75);
                    myWindow.Top = 0;

                    break;

                default:
                    myWindow.Width = (float)(Screen.AllScreens[1].Bounds.Width * 0.75);
                    myWindow.Height = (float)(Screen.AllScreens[1].Bounds.Height * 0.75);
                    myWindow.Left = (float)(Screen.AllScreens[0].Bounds.Width * 0.75);
                    myWindow.Top = 0;
                    break;
            }
            // Jumps to startIndex once the window has been placed.
            _objPresentation.SlideShowWindow.View.GotoSlide((int)startIndex, Microsoft.Office.Core.MsoTriState.msoTrue);
        }

        public void PlayPPT(System.Windows.Controls.Panel panel, int width, int height, uint startIndex = 1)
        {
            // This overload loops until stopped and reparents the show into the WPF panel instead
            // of placing it on a second screen.
            _objSlideShowSettings.LoopUntilStopped = Microsoft.Office.Core.MsoTriState.msoCTrue;
            _objSlideShowSettings.StartingSlide = (int)startIndex;
            _objSlideShowSettings.EndingSlide = _objSlides.Count;
            _objSlideShowSettings.ShowType = PowerPoint.PpSlideShowType.ppShowTypeKiosk;
            PowerPoint.SlideShowWindow myWindow = _objSlideShowSettings.Run();
            // The width and height are applied as given, and the window is placed at 0,0.
            myWindow.Width = width;
            myWindow.Height = height;
            myWindow.Left = 0;
            myWindow.Top = 0;
            PowerPoint.SlideShowView view = _objPresentation.SlideShowWindow.View;
            IntPtr intPtr1 = (IntPtr)(myWindow.HWND);
            System.Windows.Interop.HwndSource hs = System.Windows.PresentationSource.FromVisual(panel) as System.Windows.Interop.HwndSource;
            // The panel has no HwndSource when it is not yet shown in a window. The show then
            // keeps running as its own top-level window.
            if (hs == null)
            {
                return;
            }
            IntPtr intPtr2 = hs.Handle;
            // Makes the PowerPoint show window a child of the panel's host window.
            SetParent(intPtr1, intPtr2);
        }

        public void PlayPPT(uint startIndex = 1)
        {
            // Starts a looping kiosk show from startIndex and leaves the window where PowerPoint
            // places it.
            _objSlideShowSettings.LoopUntilStopped = Microsoft.Office.Core.MsoTriState.msoCTrue;
            _objSlideShowSettings.StartingSlide = (int)startIndex;
            _objSlideShowSettings.EndingSlide = _objSlides.Count;
            _objSlideShowSettings.ShowType = PowerPoint.PpSlideShowType.ppShowTypeKiosk;
            PowerPoint.SlideShowWindow myWindow = _objSlideShowSettings.Run();
        }

        private PowerPoint.Slide[] SplitSlides()
        {
            // Copies the Slides collection into an array sized by _SlideCount, in collection
            // order, so index 0 holds slide 1.
            PowerPoint.Slide[] arr = new PowerPoint.Slide[_SlideCount];
            int i = 0;
            foreach (PowerPoint.Slide s in _objSlides)
            {
                arr[i] = s;
                i++;
            }
            return arr;
        }

        /// <summary>
        /// 获取指定索引页幻灯片的快照
        /// </summary>
        /// <param name="index">目标索引，从0开始</param>
        /// <returns></returns>
        public System.Drawing.Bitmap GetSingleThumbnail(int index)
        {
            // The index is 0-based, unlike the navigation methods: index 2 exports slide 3 as
            // page2.bmp. A cached bitmap is returned as is, so all callers share one instance, and
            // OpenPPT disposes it.
            if (_Thumbnail.TryGetValue(index, out System.Drawing.Bitmap value))
            {
                return value;
            }
            var name = string.Format("page{0}.bmp", index.ToString());
            // Exports at 1200x900 into the application base directory. The file name depends only
            // on the index, so each presentation reuses the same files.
            _objSlideArray[index].Export(AppDomain.CurrentDomain.BaseDirectory + name, "bmp", 1200, 900);
            System.Drawing.Bitmap returnValue = new System.Drawing.Bitmap(AppDomain.CurrentDomain.BaseDirectory + name);
            _Thumbnail.Add(index, returnValue);
            return returnValue;
        }

        /// <summary>
        /// 导出首页快照到指定路径
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public System.Drawing.Bitmap GetSingleThumbnail(string name, string path)
        {
            var fname = string.Format("{0}.bmp", name.ToString());
            // Exports only slide 1, and the result is not cached. The path is joined to the name
            // without a separator, so it must end with one: a folder path ending in a backslash
            // plus the name cover gives cover.bmp in that folder.
            _objSlideArray[0].Export(path + fname, "bmp", 1200, 900);
            return new System.Drawing.Bitmap(path + fname);
        }


        /// <summary>
        /// 获取所有页面的快照
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap[] GetAllThumbnail()
        {
            System.Drawing.Bitmap[] arr = new System.Drawing.Bitmap[_SlideCount];
            // Fills the thumbnail cache for every slide. Slides already cached are not exported
            // again.
            for (int i = 0; i < _SlideCount; ++i)
            {
                arr[i] = GetSingleThumbnail(i);
            }
            return arr;
        }
    }
}
