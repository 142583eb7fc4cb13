/*
 * Read-write conference details; the date is held both as a DateTime and as a separate string.
 */
namespace DCS_100.MyInformations
{
	using System;

	public interface IConferenceInformation
	{
		string ConferenceName { get; set; }

		string ConferenceOrder { get; set; }

		string ConferenceDateString { get; set; }

		string ConferencePassword { get; set; }

		string ConferenceConfirmedPassword { get; set; }

		DateTime ConferenceDate { get; set; }
	}
}
