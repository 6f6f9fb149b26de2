/*
 * Lists the technical indicators a TechRecord can select, with None first so that it is the enum's
 * default value 0.
 */
namespace BellaTix.Constant
{
    public partial class INBKLineConstant
    {
        public enum TechType
        {
            None,
            KDJ,
            RSI,
            MACD,
            Volume,
            BOLL,
            WR,
            PSY,
            BIAS,
            BRAR,
            CCI,
            DMI,
            CR,
            KD,
            DMA,
            TRIX,
            TREND_VOL,
        }
    }
}
