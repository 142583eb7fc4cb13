/*
 * Drives a step-by-step conference creation guide by broadcasting navigation messages instead of
 * touching views directly. Each step command sends ModeSwitch with CreateConference, then
 * SectionChange with its step (first, second or third), then MoveToPage with its target:
 * ConferenceSetting, DisplayConference or MembersReport. ExitCommand instead switches the mode to
 * MainHomePage and moves to MainMenu, with no section message.
 */
using DCS_100.BasicClass;
using DCS_100.Model;
using static DCS_100.Model.ViewModelCommunication;
using System.Windows;
using System.Windows.Controls;

namespace DCS_100.ViewModel
{
    internal class CreateGuide : NotificationObject
    {
        /// <summary>
        /// 上一步Command
        /// </summary>
        public RelayCommand SwitchPage1Command { get; private set; }

        /// <summary>
        /// 下一步Command
        /// </summary>
        public RelayCommand SwitchPage2Command { get; private set; }

        /// <summary>
        /// 完成Command
        /// </summary>
        public RelayCommand SwitchPage3Command { get; private set; }

        /// <summary>
        /// 跳转主菜单
        /// </summary>
        public RelayCommand ExitCommand { get; private set; }

        /// <summary>
        /// None of the commands gets a can-execute predicate, so nothing here enforces an order
        /// between the steps.
        /// </summary>
        public CreateGuide()
        {
            SwitchPage1Command = new RelayCommand(SwitchPage1Execute);
            SwitchPage2Command = new RelayCommand(SwitchPage2Execute);
            SwitchPage3Command = new RelayCommand(SwitchPage3Execute);
            ExitCommand = new RelayCommand(ExitExecute);
        }

        #region ExitCommand
        /// <summary>
        /// 跳转主菜单
        /// </summary>
        private void ExitExecute()
        {
            // The mode message is sent before the page move, the same order the step commands use.
            MyMessager.Notify(ViewModelCommunication.ModeSwitch, SystemModeType.MainHomePage);
            MyMessager.Notify(ViewModelCommunication.MoveToPage, PageType.MainMenu);
        }
        #endregion

        #region SwitchPage3Command
        /// <summary>
        /// 跳转至MembersReport界面
        /// </summary>
        private void SwitchPage3Execute()
        {
            // All three step handlers send the same three messages in the same order and differ
            // only in the section and page values they carry.
            MyMessager.Notify(ViewModelCommunication.ModeSwitch, SystemModeType.CreateConference);
            MyMessager.Notify(ViewModelCommunication.SectionChange, OperationSection.third);
            MyMessager.Notify(ViewModelCommunication.MoveToPage, PageType.MembersReport);
        }
        #endregion

        #region SwitchPage2Command
        /// <summary>
        /// 跳转至DisplayConference界面
        /// </summary>
        private void SwitchPage2Execute()
        {
            MyMessager.Notify(ViewModelCommunication.ModeSwitch, SystemModeType.CreateConference);
            MyMessager.Notify(ViewModelCommunication.SectionChange, OperationSection.second);
            MyMessager.Notify(ViewModelCommunication.MoveToPage, PageType.DisplayConference);
        }
        #endregion

        #region SwitchPage1Command
        /// <summary>
        /// 跳转至Setting界面
        /// </summary>
        private void SwitchPage1Execute()
        {
            MyMessager.Notify(ViewModelCommunication.ModeSwitch, SystemModeType.CreateConference);
            MyMessager.Notify(ViewModelCommunication.SectionChange, OperationSection.first);
            MyMessager.Notify(ViewModelCommunication.MoveToPage, PageType.ConferenceSetting);
        }
        #endregion
    }
}
