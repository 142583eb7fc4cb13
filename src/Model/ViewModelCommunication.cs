/*
 * Central registry of message keys for one shared messenger: components register handlers and send
 * messages by these strings, as SystemModel does with CloseSoftware. Every key is a read-only
 * property returning a fixed literal, and all the literals differ from one another, so a new key
 * needs a new, unused string.
 */
using DCS_100.BasicClass;

namespace DCS_100.Model
{
    /// <summary>
    /// 为了提高扩展性, 减小耦合度, 特增加这个类
    /// </summary>
    public class ViewModelCommunication
    {
        /// <summary>
        /// The static constructor creates the messenger before any member of the class is first
        /// used, so MyMessager is never null when read.
        /// </summary>
        static ViewModelCommunication()
        {
            MyMessager = new MyMesseager();
        }

        /// <summary>
        /// The private setter keeps a single messenger, so all users of this property share one
        /// instance.
        /// </summary>
        public static MyMesseager MyMessager { get; private set; }

        public static string RefreshDataTable { get { return "RefreshDataTable"; } }

        public static string ReceiveNewACK { get { return "ReceiveNewACK"; } }

        /// <summary>
        /// The literal "NewPEQValue" differs from the property name, so senders and receivers must
        /// use the property rather than a typed string.
        /// </summary>
        public static string ReceiveNewPEQValue { get { return "NewPEQValue"; } }

        public static string ReceiveCOMPRecall { get { return "ReceiveCOMPRecall"; } }

        /// <summary>
        /// SystemModel registers its close handler under this key, whose literal is "Close".
        /// </summary>
        public static string CloseSoftware { get { return "Close"; } }

        public static string PlayPPT { get { return "PlayPPT"; } }

        public static string StartVote { get { return "StartVote"; } }

        public static string StartSignIn { get { return "StartSignIn"; } }

        public static string UpdateVote { get { return "UpdateVote"; } }

        public static string UpdateSignIn { get { return "UpdateSignIn"; } }

        public static string EndSignIn { get { return "EndSignIn"; } }

        public static string EndVote { get { return "EndVote"; } }

        public static string SoftwareInitial { get { return "SoftwareInitial"; } }

        public static string StartScanDevice { get { return "StartScanDevice"; } }

        public static string StopScanDevice { get { return "StopScanDevice"; } }




        public static string ModeSwitch
        {
            get { return "ModeSwitch"; }
        }

        public static string TimeTicking { get { return "TimeTicking"; } }

        /// <summary>
        /// Returns "RecevieCameraPreset", not the property name, so a literal written from the
        /// property name would miss it.
        /// </summary>
        public static string CameraPreset { get { return "RecevieCameraPreset"; } }

        public static string SaveEditedSlide
        {
            get { return "SaveEditedSlide"; }
        }

        public static string CreateConference
        {
            // Returns "CreateNewConference", which differs from the property name.
            get { return "CreateNewConference"; }
        }

        public static string LoadConference { get { return "LoadConference"; } }

        public static string SectionChange
        {
            get { return "SectionChange"; }
        }



        public static string ReturnToPreviousPage
        {
            get { return "ReturnToPreviousPage"; }
        }

        public static string AllMemberTableUpdate
        {
            get { return "AllMemberTableUpdate"; }
        }

        public static string NewControlKeyboardGetFocus
        {
            // Returns "NewControlKeyboardGerFocus", spelled differently from the property name;
            // only the property gives the right key.
            get { return "NewControlKeyboardGerFocus"; }
        }


        public static string CreateNewMember
        {
            get { return "CreateNewMember"; }
        }

        public static string OnConnected
        {
            get { return "OnConnected"; }
        }

        public static string MoveToPage
        {
            get { return "MoveToPage"; }
        }

        public static string IsBusy
        {
            get { return "IsBusy"; }
        }

        // 删除会议
        public static string DeleteConference { get { return "DeleteConference"; } }

        // 显示签到预览
        public static string SignInPreview { get { return "SignInPreview"; } }

        // 显示表决预览
        public static string VotePreview { get { return "VotePreview"; } }

        // 更改了幻灯片
        public static string MainSlidesChanged { get { return "MainSlidesChanged"; } }

        // 结束编辑接收消息
        public static string FinishEdit { get { return "FinishEdit"; } }

        // 查看会议表决结果的成员
        public static string ShowMembers { get { return "ShowMembers"; } }

        // 优先权切换
        public static string PriorityChanged { get { return "PriorityChanged"; } }

        // 代表改变了会议成员
        public static string NewMembersState { get { return "NewMembersState"; } }

        // 副机音量调节
        public static string NewMinorVolume { get { return "NewMinorVolume"; } }

        // 表决结果
        public static string VoteEndDataReceive { get { return "VoteEndDataReceive"; } }
    }
}
