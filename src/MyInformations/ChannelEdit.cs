namespace DCS_100.MyInformations
{
    /// <summary>
    /// 可以保存到文件的通道 EQ 设置, 每段一个 <see cref="EqualizerEdit"/>
    /// </summary>
    public class ChannelEdit
    {
        public EqualizerEdit[] EqualizerEdits { get; set; }

        public ChannelEdit()
        {
        }

        public ChannelEdit(int count)
        {
            EqualizerEdits = new EqualizerEdit[count];
        }
    }

    /// <summary>
    /// 一段 EQ 的滤波器, 频率, Q 值, 增益 (都是表中的序号) 和直通
    /// </summary>
    public class EqualizerEdit
    {
        public byte FilterIndex { get; set; }

        public int FreqIndex { get; set; }

        public byte QFactorIndex { get; set; }

        public int GainIndex { get; set; }

        public byte Bypass { get; set; }
    }

    /// <summary>
    /// 可以保存到文件的压缩器设置
    /// </summary>
    public class LimitEdit
    {
        public byte Bypass { get; set; }

        public int Attack { get; set; }

        public int Release { get; set; }

        public byte Threshold { get; set; }

        public byte Ratio { get; set; }

        public byte Gain { get; set; }
    }
}
