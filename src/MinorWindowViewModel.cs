/*
 * Switches what the secondary window shows when messenger signals arrive: sign-in and vote signals
 * show one shared conference-progress page, and play signals show one slide-player page. Two flags
 * record which mode is active, for binding.
 */
using DCS_100.BasicClass;
using DCS_100.MinorPage;
using DCS_100.Model;
using DCS_100.MyDatas;
using DCS_100.MyInformations;
using System.Windows.Controls;

namespace DCS_100
{
	class MinorWindowViewModel : NotificationObject
	{
		#region 字段
		private Page _FrameContent;
		private bool _DuringSlides;
		private bool _DuringProgress;
		/// <summary>
		/// Both pages are created once and reused by every switch, so each signal reuses the same
		/// page instance.
		/// </summary>
		private ConferenceProgress _ConferenceProgress = new ConferenceProgress();
		private SlidesPlayer _SliderPlayer = new SlidesPlayer();
		#endregion

		#region 属性

		public Page FrameContent
		{
			get { return _FrameContent; }
			set
			{
				_FrameContent = value;
				OnPropertyChanged(() => this.FrameContent);
			}
		}

		public bool DuringSlides
		{
			get { return _DuringSlides; }
			set
			{
				_DuringSlides = value;
				OnPropertyChanged(() => this.DuringSlides);
			}
		}

		public bool DuringProgress
		{
			get { return _DuringProgress; }
			set
			{
				_DuringProgress = value;
				OnPropertyChanged(() => this.DuringProgress);
			}
		}
		#endregion

		public MinorWindowViewModel()
		{
			// Preview and start signals for the same activity go to one handler, so both take the
			// identical path.
			ViewModelCommunication.MyMessager.Register(ViewModelCommunication.SignInPreview, SignInProgressExecute);
			ViewModelCommunication.MyMessager.Register(ViewModelCommunication.VotePreview, VoteProgressExecute);
			ViewModelCommunication.MyMessager.Register(ViewModelCommunication.StartVote, VoteProgressExecute);
			ViewModelCommunication.MyMessager.Register(ViewModelCommunication.StartSignIn, SignInProgressExecute);
			ViewModelCommunication.MyMessager.Register(ViewModelCommunication.PlayPPT, PlayPPTExecute);
		}

		#region 执行方法
		private void PlayPPTExecute()
		{
			// The DuringSlides check makes repeated play signals do nothing while slides already
			// run; unlike the progress handlers, this one hides the window instead of showing it.
			if(ScreenInformation.RefreshScreensInfo() && !DuringSlides)
			{
				SystemModel.GetInstance().HideMinorWindow();
				DuringSlides = true;
				DuringProgress = false;
				FrameContent = _SliderPlayer;
			}
		}
		private void SignInProgressExecute()
		{
			// The switch command is sent before the screen check, so it goes out even when the
			// window is not shown.
			MainData.DCS100data.Sendcmd_Switch(10);
			if(ScreenInformation.RefreshScreensInfo())
			{
				SystemModel.GetInstance().ShowMinorWindow();
				DuringSlides = false;
				DuringProgress = true;
				FrameContent = _ConferenceProgress;
			}
		}
		private void VoteProgressExecute()
		{
			// Same path as sign-in, only with argument 1.
			MainData.DCS100data.Sendcmd_Switch(1);
			if(ScreenInformation.RefreshScreensInfo())
			{
				SystemModel.GetInstance().ShowMinorWindow();
				DuringSlides = false;
				DuringProgress = true;
				FrameContent = _ConferenceProgress;
			}
		}
		#endregion
	}
}
