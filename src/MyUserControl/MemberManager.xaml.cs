/*
 * Holds every Member tile and shows only those the device reports online, laid out in TalkID
 * order. It builds 128 hidden Members at start and keys them by TalkID in a static dictionary,
 * which MemberTalkRequest also uses. Messenger notifications drive the rest. A new ACK rebuilds
 * the grid from OnlineMembers and resets priority flags. A state update pushes speaking, forbidden
 * or mute into each Member, and "Clear" empties the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DCS_100.MyUserControl
{
    /// <summary>
    /// Interaction logic for MemberManager.xaml
    /// </summary>
    public partial class MemberManager : UserControl
    {
        List<int> _SpeakingMembers = new List<int>();
        List<int> _SilentMembers = new List<int>();

        /// <summary>
        /// Static, so the static MemberTalkRequest can look units up; keys are the TalkIDs of the
        /// Members made in the constructor.
        /// </summary>
        static Dictionary<int, Member> _MemberDictionary = new Dictionary<int, Member>();

        public MemberManager()
        {
            InitializeComponent();
            for (int i = 0; i < 128; i++)
            {
                // Assigning Mute changes the state from None, so each tile draws its muted icons
                // once; the tiles stay out of the grid until an ACK lists them.
                Member m = new Member { MemberState = MemberState.Mute };
                m.HorizontalAlignment = HorizontalAlignment.Left;
                m.VerticalAlignment = VerticalAlignment.Top;
                m.Visibility = Visibility.Hidden;
                _MemberDictionary.Add(m.TalkID, m);
            }
            Model.ViewModelCommunication.MyMessager.Register(Model.ViewModelCommunication.ReceiveNewACK, ReceiveNewACKExecute);
            Model.ViewModelCommunication.MyMessager.Register(Model.ViewModelCommunication.NewMembersState, SetMemberState);
            Model.ViewModelCommunication.MyMessager.Register("Clear", RemoveAllMember);

        }

        void ReceiveNewACKExecute()
        {
            this.Dispatcher.Invoke(() =>
            {
                // Clearing first makes the grid hold only the online units that have a Member; IDs
                // without one are skipped.
                memberGrid.Children.Clear();
                foreach (var item in MyDatas.DeviceData.OnlineMembers)
                {
                    Member m;
                    if (_MemberDictionary.TryGetValue(item, out m))
                    {
                        AddMember(m);
                        // 0 means no priority unit, and no TalkID is 0. Each shown unit's flag
                        // follows the latest PriorityDevice, so a former priority unit loses it.
                        m.Priority = m.TalkID == MyDatas.DeviceData.PriorityDevice;
                    }
                }
                SortingMember();

            });
        }

        private void AddMember(Member member)
        {
            this.memberGrid.Children.Add(member);
            member.Visibility = Visibility.Visible;
        }
        private void RemoveMember(Member member)
        {

            this.memberGrid.Children.Remove(member);
            member.Visibility = Visibility.Hidden;

        }

        private void RemoveAllMember()
        {
            // Members stay in the dictionary and keep their Visibility; the next ACK adds the
            // online ones back.
            memberGrid.Children.Clear();
        }

        private void SortingMember()
        {
            var members = new List<Member>();
            foreach (var child in memberGrid.Children)
                if (child is Member m)
                    members.Add(m);
            // Sort uses Member.CompareTo, so order follows TalkID, not arrival order.
            members.Sort();
             // Five tiles per row in 110 by 130 cells: the eighth tile (i = 7) goes to column 2,
             // row 1, with left margin 220 and top margin 130.
             for (int i = 0; i < members.Count; i++)
                members[i].Margin = new Thickness((i % 5) * 110, (i / 5) * 130, 5, 5);
        }

        /// <summary>
        /// 设置成员状态
        /// </summary>
        void SetMemberState()
        {
            // IDs in SpeakingMembers or SilentMembers with no unit here are skipped. Silent is
            // applied after speaking, so an ID in both ends forbidden; all others are muted.
            var members = _MemberDictionary.Keys.ToList();

            // 正在发言
            foreach (var id in MyDatas.DeviceData.SpeakingMembers)
            {
                // Removing listed IDs leaves in members only the units the last loop mutes;
                // removing an absent ID does nothing.
                members.Remove(id);
                if (_MemberDictionary.TryGetValue(id, out var m))
                    m.MemberState = MemberState.speaking;
            }

            // 禁言名单
            foreach (var id in MyDatas.DeviceData.SilentMembers)
            {
                members.Remove(id);
                if (_MemberDictionary.TryGetValue(id, out var m))
                    m.MemberState = MemberState.Forbidden;
            }

            // 类外成员
            foreach (var id in members)
            {
                // The setter ignores an unchanged state, so repeated state pushes do not move
                // SpeakingMemberNum twice.
                _MemberDictionary[id].MemberState = MemberState.Mute;
            }
        }

        public static void MemberTalkRequest(int memberID, bool talkRequest)
        {
            if (_MemberDictionary.TryGetValue(memberID, out var member))
            {
                // Requests for forbidden units are dropped and unknown IDs are ignored; the
                // member's Priority flag is sent with the request.
                if(member.MemberState!=MemberState.Forbidden)
                MyDatas.MainData.DCS100data.Sendcmd_TalkRequest(member.Priority, memberID, talkRequest);
            }
        }

    }
}
