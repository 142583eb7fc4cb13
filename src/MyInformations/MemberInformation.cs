/*
 * Plain mutable record of one member's personal, seating and voting details, with CopyTo for
 * filling another instance field by field.
 */
using DCS_100.MyDatas;

namespace DCS_100.MyInformations
{
    public class MemberInformation
    {
        public int No { get; set; }
        public string Name { get; set; }
        public int Gender { get; set; }
        /// <summary>
        /// Birthdate is kept as text, not DateTime, so no date validation happens here.
        /// </summary>
        public string Birthdate { get; set; }
        public string Address { get; set; }
        public string EthnicGroup { get; set; }
        public string Department { get; set; }
        public string Position { get; set; }
        public string Contact { get; set; }
        public string PicturePath { get; set; }
        public string SeatNumber { get; set; }
        public string UnitID { get; set; }
        public string Attendance { get; set; }
        public string VoteID { get; set; }
        public string Notes { get; set; }
        public int MemberType { get; set; }
        
        /// <summary>
        /// Overwrites the target's properties with this instance's values, with strings copied by
        /// reference. Notes is not copied, so the target keeps its own Notes. A null target throws
        /// NullReferenceException on the first assignment.
        /// </summary>
        public void CopyTo(MemberInformation memberInformation)
        {
            memberInformation.No = this.No;
            memberInformation.Name = this.Name;
            memberInformation.Gender = this.Gender;
            memberInformation.Birthdate = this.Birthdate;
            memberInformation.Address = this.Address;
            memberInformation.EthnicGroup = this.EthnicGroup;
            memberInformation.Department = this.Department;
            memberInformation.Position = this.Position;
            memberInformation.Contact = this.Contact;
            memberInformation.PicturePath = this.PicturePath;
            memberInformation.SeatNumber = this.SeatNumber;
            memberInformation.UnitID = this.UnitID;
            memberInformation.Attendance = this.Attendance;
            memberInformation.VoteID = this.VoteID;
            memberInformation.MemberType = this.MemberType;
        }
    }
}
