/*
 * Copies EQ settings field by field between the control library's CHEdit and the saveable
 * ChannelEdit, one EqualizerEdit per m_eqEdit entry, so a channel can be written to a file and
 * restored later.
 */
using DCS_100.MyInformations;
using Lib.Controls;

namespace DCS_100.Model
{
    /// <summary>
    /// 在控件库的 CHEdit 和可保存的 ChannelEdit 之间转换
    /// </summary>
    public static class ExtendedConvert
    {
        public static ChannelEdit ToNewChannelEdit(CHEdit chEdit)
        {
            // The new ChannelEdit gets as many bands as the source, and each slot is filled with a
            // new EqualizerEdit object.
            ChannelEdit channelEdit = new ChannelEdit(chEdit.m_eqEdit.Length);
            for (int i = 0; i < chEdit.m_eqEdit.Length; i++)
            {
                channelEdit.EqualizerEdits[i] = new EqualizerEdit()
                {
                    FilterIndex = chEdit.m_eqEdit[i].eq_Filterindex,
                    FreqIndex = chEdit.m_eqEdit[i].eq_freqindex,
                    QFactorIndex = chEdit.m_eqEdit[i].eq_qfactorindex,
                    GainIndex = chEdit.m_eqEdit[i].eq_gainindex,
                    Bypass = chEdit.m_eqEdit[i].eq_byPass
                };
            }
            return channelEdit;
        }

        public static CHEdit ToOldChannelEdit(ChannelEdit channelEdit)
        {
            CHEdit chEdit = new CHEdit(channelEdit.EqualizerEdits.Length);
            // Index i of the saved array maps to index i of m_eqEdit, so band order is kept in
            // both directions.
            for (int i = 0; i < channelEdit.EqualizerEdits.Length; i++)
            {
                chEdit.m_eqEdit[i].eq_Filterindex = channelEdit.EqualizerEdits[i].FilterIndex;
                chEdit.m_eqEdit[i].eq_freqindex = channelEdit.EqualizerEdits[i].FreqIndex;
                chEdit.m_eqEdit[i].eq_qfactorindex = channelEdit.EqualizerEdits[i].QFactorIndex;
                chEdit.m_eqEdit[i].eq_gainindex = channelEdit.EqualizerEdits[i].GainIndex;
                chEdit.m_eqEdit[i].eq_byPass = channelEdit.EqualizerEdits[i].Bypass;
            }
            return chEdit;
        }
    }
}
