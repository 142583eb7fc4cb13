/*
 * Read-write vote slogans, duration and member tallies, which CopyTo moves from one implementation
 * to another.
 */
namespace DCS_100.MyInformations
{
    public interface IVoteInformation
    {
        string PreparationSlogan { get; set; }

        string StartSlogan { get; set; }

        string StopSlogan { get; set; }

        int VoteTime { get; set; }

        int TotalMember { get; set; }

        int AgreeMember { get; set; }

        int DisagreeMember { get; set; }

        int AbandonMember { get; set; }

        /// <summary>
        /// Writes this instance's slogans, time and counts into the given object.
        /// </summary>
        void CopyTo(IVoteInformation voteInformation);
    }
}
