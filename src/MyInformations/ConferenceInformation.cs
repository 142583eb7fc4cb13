/*
 * Conference data holder. ConferenceDate and ConferenceDateString are separate properties, so
 * setting one leaves the other unchanged.
 */
namespace DCS_100.MyInformations
{
    using System;

    public class ConferenceInformation : IConferenceInformation
    {
        public string ConferenceName { get; set; }

        public string ConferenceOrder { get; set; }

        public string ConferenceDateString { get; set; }

        public string ConferencePassword { get; set; }

        public string ConferenceConfirmedPassword { get; set; }

        public DateTime ConferenceDate { get; set; }
    }
}
