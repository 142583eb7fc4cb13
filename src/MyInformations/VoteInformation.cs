/*
 * Holds one vote's slogans, duration and tallies. CopyTo writes all eight values onto another
 * IVoteInformation, so a caller can fill an existing object instead of replacing it.
 */
namespace DCS_100.MyInformations
{
    /// <summary>
    /// 一次表决的标语, 时间和票数
    /// </summary>
    public class VoteInformation : IVoteInformation
    {
        public string PreparationSlogan { get; set; }

        public string StartSlogan { get; set; }

        public string StopSlogan { get; set; }

        public int VoteTime { get; set; }

        public int TotalMember { get; set; }

        public int AgreeMember { get; set; }

        public int DisagreeMember { get; set; }

        public int AbandonMember { get; set; }

        public void CopyTo(IVoteInformation voteInformation)
        {
            // The copy goes one way, from this object to the argument. A null argument throws at
            // this first assignment.
            voteInformation.PreparationSlogan = this.PreparationSlogan;
            voteInformation.StartSlogan = this.StartSlogan;
            voteInformation.StopSlogan = this.StopSlogan;
            voteInformation.VoteTime = this.VoteTime;
            voteInformation.TotalMember = this.TotalMember;
            voteInformation.AgreeMember = this.AgreeMember;
            voteInformation.DisagreeMember = this.DisagreeMember;
            voteInformation.AbandonMember = this.AbandonMember;
        }
    }
}
