/*
 * Unit tests of PELVONORDataSourceCenter that load bar history with AppendTrend, feed live and
 * repair quotes, and read bars back with GetTrend. Every test builds its own centre with the
 * trading sections from NewCenter, so no state passes between tests. The asserted times and
 * volumes are worked examples of how the centre rounds times to period starts, skips the break,
 * merges bars and turns cumulative quote quantities into per-bar volume.
 */
using System.Collections.Generic;
using BellaTix;
using BellaTix.DataSource;
using Xunit;

namespace TradeClient.Tests
{
    public class PELVONORDataSourceCenterTests
    {
        /// <summary>
        /// The intraday bars and every quote use this one day, so the live quotes land in the day
        /// bar loaded for period 1500.
        /// </summary>
        const uint Day = 20240105;

        // 9:30-11:30 and 13:00-15:00 with the lunch break listed between them.
        static PELVONORDataSourceCenter NewCenter()
        {
            PELVONORDataSourceCenter center = new PELVONORDataSourceCenter();
            // StartTime counts minutes from midnight and SectMin gives the length, so 570 =
            // 9×60+30 runs to 690, and 780 runs to 900.
            center.TradeSectionList.Add(new PELVONORTradeSection() { StartTime = 570, SectMin = 120, SectType = 2 });
            center.TradeSectionList.Add(new PELVONORTradeSection() { StartTime = 690, SectMin = 90, SectType = 1 });
            center.TradeSectionList.Add(new PELVONORTradeSection() { StartTime = 780, SectMin = 120, SectType = 2 });
            return center;
        }

        /// <summary>
        /// Volume defaults to 1; the live test passes 0 for its day bar, so the quotes alone make
        /// up that bar's asserted volume of 22.
        /// </summary>
        static INBKLineItemModel Bar(uint date, uint time, uint open, uint high, uint low, uint close, long volume = 1)
        {
            return new INBKLineItemModel() { Date = date, Time = time, Open = open, High = high, Low = low, Close = close, Volume = volume };
        }

        static PELVONORWareQuot Quote(int time, int price, long contQty)
        {
            // The ware id carries a trailing space, and Money is ContQty times price; ContQty is
            // cumulative, as the live test's volumes show.
            return new PELVONORWareQuot() { WareId = "AG100 ", Date = (int)Day, Time = time, NewPrice = price, ContQty = contQty, Money = contQty * price };
        }

        [Fact]
        public void HistoryIsFilteredAndOlderChunksArePrepended()
        {
            PELVONORDataSourceCenter center = NewCenter();
            // In this chunk the two bars at 101000 are merged into one and the all-zero bar at
            // 101500 is dropped, as the asserts below check.
            center.AppendTrend("AG100", 5, new List<INBKLineItemModel>
            {
                Bar(Day, 101000, 1000, 1010, 990, 1005),
                Bar(Day, 101000, 1005, 1020, 1000, 1015),
                Bar(Day, 101500, 0, 0, 0, 0),
                Bar(Day, 102000, 1015, 1030, 1010, 1025),
            });
            // A chunk that ends before the stored first bar goes in front of it.
            center.AppendTrend("AG100", 5, new List<INBKLineItemModel> { Bar(Day, 100000, 990, 1000, 980, 995), Bar(Day, 100500, 995, 1001, 990, 1000) });
            // A chunk later than the stored bars is not added: the expected times stop at 102000.
            center.AppendTrend("AG100", 5, new List<INBKLineItemModel> { Bar(Day, 103000, 1, 1, 1, 2) });

            // The id with a trailing space still finds the bars stored under "AG100".
            List<INBKLineItemModel> bars = center.GetTrend("AG100 ", 5);
            Assert.Equal(new uint[] { 100000, 100500, 101000, 102000 }, bars.ConvertAll(b => b.Time));
            // The merged 101000 bar: high max(1010, 1020) = 1020, low min(990, 1000) = 990, close
            // from the later bar, 1015.
            Assert.Equal(1020u, bars[2].High);
            Assert.Equal(990u, bars[2].Low);
            Assert.Equal(1015u, bars[2].Close);

            // A week chunk that ends on the stored first week widens that week and is not stored twice.
            center.AppendTrend("AG100", 1600, new List<INBKLineItemModel> { Bar(20240108, 0, 1000, 1050, 990, 1040) });
            // Its last week overlaps the stored one: high becomes max(1050, 1100) = 1100 and low
            // min(990, 960) = 960, while the stored close 1040 stays.
            center.AppendTrend("AG100", 1600, new List<INBKLineItemModel> { Bar(20240101, 0, 950, 980, 940, 970), Bar(20240108, 0, 970, 1100, 960, 1000) });
            List<INBKLineItemModel> weeks = center.GetTrend("AG100", 1600);
            Assert.Equal(new uint[] { 20240101, 20240108 }, weeks.ConvertAll(b => b.Date));
            Assert.Equal(1100u, weeks[1].High);
            Assert.Equal(960u, weeks[1].Low);
            Assert.Equal(1040u, weeks[1].Close);
        }

        [Fact]
        public void LiveQuotesBuildBarsForEveryLoadedPeriod()
        {
            PELVONORDataSourceCenter center = NewCenter();
            // Empty chunks are loaded so that the 1- and 5-minute periods exist for the quotes to
            // build bars in.
            center.AppendTrend("AG100", 1, new List<INBKLineItemModel>());
            center.AppendTrend("AG100", 5, new List<INBKLineItemModel>());
            center.AppendTrend("AG100", 1500, new List<INBKLineItemModel> { Bar(Day, 0, 1000, 1000, 1000, 1000, 0) });

            // ContQty rises cumulatively: 10, then 15, then 22.
            center.AppendWareQout(Quote(93100, 1000, 10));
            center.AppendWareQout(Quote(93130, 1010, 15));
            center.AppendWareQout(Quote(93500, 990, 22));

            List<INBKLineItemModel> m5 = center.GetTrend("AG100", 5);
            // Bars are stamped with the start of their period, so 93100 and 93130 fall into the
            // 93000 bar and 93500 opens the next.
            Assert.Equal(new uint[] { 93000, 93500 }, m5.ConvertAll(b => b.Time));
            Assert.Equal(new uint[] { 1000, 1010, 1000, 1010 }, new[] { m5[0].Open, m5[0].High, m5[0].Low, m5[0].Close });
            // Volume is the rise in cumulative ContQty: 15 - 0 = 15 for the first bar, 22 - 15 = 7
            // for the second.
            Assert.Equal(new long[] { 15, 7 }, m5.ConvertAll(b => b.Volume));

            List<INBKLineItemModel> m1 = center.GetTrend("AG100", 1);
            Assert.Equal(new uint[] { 93100, 93500 }, m1.ConvertAll(b => b.Time));
            Assert.Equal(new long[] { 15, 7 }, m1.ConvertAll(b => b.Volume));

            INBKLineItemModel day = center.GetTrend("AG100", 1500)[0];
            // The loaded day bar, 1000 all round, takes the quotes' high 1010, low 990 and last
            // price 990 as its close.
            Assert.Equal(new uint[] { 1010, 990, 990 }, new[] { day.High, day.Low, day.Close });
            Assert.Equal(22, day.Volume);
        }

        [Fact]
        public void RepairQuoteIsSnappedIntoTheTradingSections()
        {
            PELVONORDataSourceCenter center = NewCenter();
            center.AppendTrend("AG100", 5, new List<INBKLineItemModel> { Bar(Day, 112000, 1000, 1000, 1000, 1001) });

            PELVONORWareQuot lunch = Quote(120000, 1002, 0);
            center.AppendRepairWareQout(lunch);
            // The quote at 120000 lies in the break and is rewritten in place to 112900, the last
            // minute of the morning section.
            Assert.Equal(112900, lunch.Time);
            // The snapped quote adds a second 5-minute bar at 112500, after the loaded 112000 bar.
            Assert.Equal(112500u, center.GetTrend("AG100", 5)[1].Time);

            PELVONORWareQuot early = Quote(90000, 1002, 0);
            center.AppendRepairWareQout(early);
            // A time before the first section moves up to that section's start, 93000.
            Assert.Equal(93000, early.Time);

            PELVONORWareQuot inside = Quote(100000, 1002, 0);
            center.AppendRepairWareQout(inside);
            // A time inside a section is left as it is.
            Assert.Equal(100000, inside.Time);
        }

        [Fact]
        public void SessionTimeMathSkipsTheBreak()
        {
            PELVONORDataSourceCenter center = NewCenter();

            // 94312 rounds down to the 5-minute start 94000; 113200, in the break, comes back as
            // 113000.
            Assert.Equal(94000, center.GetPriodTime(94312, 5));
            Assert.Equal(113000, center.GetPriodTime(113200, 5));
            Assert.Equal(93500, center.GetNextPriodTime(93000, 5));
            // From 112500 the next bar skips the break and lands on 130000 rather than 113000.
            Assert.Equal(130000, center.GetNextPriodTime(112500, 5));

            // The index is the trading minutes up to the time, divided by the period, plus one:
            // 94000 is 10 minutes in, so 10/5+1 = 3; 113000 gives 120/5+1 = 25; 130500 counts the
            // 120 morning minutes plus 5, so 125/5+1 = 26; 90000 is before the open and gives 0.
            Assert.Equal(0, center.GetIndexByTime(90000, 5));
            Assert.Equal(3, center.GetIndexByTime(94000, 5));
            Assert.Equal(25, center.GetIndexByTime(113000, 5));
            Assert.Equal(26, center.GetIndexByTime(130500, 5));
        }
    }
}
