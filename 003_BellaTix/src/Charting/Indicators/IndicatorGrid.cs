/*
 * Computes and draws a four-line ratio indicator over the bars in m_kData. Draw recomputes
 * everything through Calculate on each call, then fits the vertical range to all four series and
 * plots them. Calculate fills series 0 with a rolling up/down ratio from CalculateRatio. It then
 * derives series 1 to 3 from series 0 with the base class's Average, so series 0 must be filled
 * first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BellaTix;


namespace Charting.Indicators
{
    internal class IndicatorGrid : BellaTix.INBKLine.Views.PELVONORGrid
    {
		/// <summary>
		/// Index 0 is the ratio window. Indexes 1 to 3 are the averaging windows applied to the
		/// ratio, and each also sets the index where its line starts being drawn.
		/// </summary>
		private int[] periods;

		/// <summary>
		/// CR: period 26, three moving averages of 10, 20 and 40.
		/// </summary>
		public IndicatorGrid(BellaTix.INBKLineView view) : base(view)
		{
			periods = new int[] { 26, 10, 20, 40 };
		}

		/// <summary>
		/// Recomputes all series before scaling, so the drawn lines match the current bars; with no
		/// bar list nothing is drawn.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Draw(System.Drawing.Graphics g)
		{
			if (base.m_kData == null)
			{
				return;
			}

			CalculateGrid(this);
			// Starts with an inverted range so the GetValueMaxMin scans can widen it to the actual
			// data.
			base.m_max = -10000;
			base.m_min = 10000;
			GetValueMaxMin((float[])GetItem(m_data, 0), periods[0]);
			// Each average line starts at the sum of the ratio period and its own window, e.g. 26
			// + 10 = 36, so the scan and the line skip entries tied to the unfilled ratio values
			// before index 26.
			GetValueMaxMin((float[])GetItem(m_data, 1), periods[0] + periods[1]);
			GetValueMaxMin((float[])GetItem(m_data, 2), periods[0] + periods[2]);
			GetValueMaxMin((float[])GetItem(m_data, 3), periods[0] + periods[3]);
			DrawCoordinate(g, 2, 1);
			DrawLine(g, (float[])GetItem(m_data, 0), periods[0], rhColor.clIndicator[0]);
			DrawLine(g, (float[])GetItem(m_data, 1), periods[0] + periods[1], rhColor.clIndicator[1]);
			DrawLine(g, (float[])GetItem(m_data, 2), periods[0] + periods[2], rhColor.clIndicator[2]);
			DrawLine(g, (float[])GetItem(m_data, 3), periods[0] + periods[3], rhColor.clIndicator[3]);
			DrawUserAnalyTechLines(g);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawGrid(System.Drawing.Graphics g)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Calculate()
		{
			// All four arrays are sized to the bar count and zero-filled, so entries before each
			// series' start index stay 0.
			m_data = new ArrayList();
			for (int i = 0; i < 4; i++)
			{
				AddItem(m_data, new float[GetCount(m_kData)]);
			}

			if (base.m_kData == null)
			{
				return;
			}

			if (m_kData.Count() > 0)
			{
				int begin = periods[0];
				CalculateRatio(begin, (float[])GetItem(m_data, 0));
				// Averages series 0 with windows 10, 20 and 40 into series 1 to 3, starting at the
				// first ratio index, 26.
				AverageRange(periods[0], GetCount(m_kData), periods[1], GetItem(m_data, 0), GetItem(m_data, 1));
				AverageRange(periods[0], GetCount(m_kData), periods[2], GetItem(m_data, 0), GetItem(m_data, 2));
				AverageRange(periods[0], GetCount(m_kData), periods[3], GetItem(m_data, 0), GetItem(m_data, 3));
			}
		}

		/// <summary>
		/// Writes a rolling ratio of upward to downward reach into result, starting at index
		/// period. Each bar is measured against the previous bar's midpoint: upward reach is this
		/// high minus that midpoint, downward reach is the midpoint minus this low, and each is
		/// floored at 0. Example: a previous high of 12 and low of 8 give a midpoint of 10, and a
		/// bar with high 13 and low 9 adds 3 to up and 1 to down. With fewer bars than period,
		/// result stays all zero.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CalculateRatio(int period, float[] result)
		{
			if (GetCount(m_kData) < period)
			{
				return;
			}

			float up = 0, down = 0;
			float mid;
			// Pre-loads terms 1 to period-1, one short of a full window; bar 0 has no previous
			// bar, so it never contributes.
			for (int i = 1; i < period; i++)
			{
				mid = (float)(GetHigh(m_kData[i - 1]) + GetLow(m_kData[i - 1])) / 2f;
				up += (float)GetHigh(m_kData[i]) - mid <= 0f ? 0f : (float)GetHigh(m_kData[i]) - mid;
				down += mid - (float)GetLow(m_kData[i]) <= 0f ? 0f : mid - (float)GetLow(m_kData[i]);
			}

			float last = 0;
			// Each pass adds term i to complete a window of period terms (for i = 26, terms 1 to
			// 26), writes the ratio, then drops the oldest term x, so the next pass again starts
			// one term short.
			for (int i = period; i < GetCount(m_kData); i++)
			{
				mid = (float)(GetHigh(m_kData[i - 1]) + GetLow(m_kData[i - 1])) / 2f;
				up += (float)GetHigh(m_kData[i]) - mid <= 0f ? 0f : (float)GetHigh(m_kData[i]) - mid;
				down += mid - (float)GetLow(m_kData[i]) <= 0f ? 0f : mid - (float)GetLow(m_kData[i]);
				// When down is 0 the previous ratio is carried forward; before any ratio has been
				// computed that value is 0.
				result[i] = last;
				if (down != 0f)
				{
					result[i] = up / down * 100f;
				}

				last = result[i];
				int x = i - period + 1;
				mid = (float)(GetHigh(m_kData[x - 1]) + GetLow(m_kData[x - 1])) / 2f;
				up -= (float)GetHigh(m_kData[x]) - mid <= 0f ? 0f : (float)GetHigh(m_kData[x]) - mid;
				down -= mid - (float)GetLow(m_kData[x]) <= 0f ? 0f : mid - (float)GetLow(m_kData[x]);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void CalculateGrid(object grid)
		{
			((BellaTix.INBKLine.Views.PELVONORGrid)grid).Calculate();
		}

		/// <summary>
		/// These helpers cast the untyped arguments. m_data must be an ArrayList of float arrays
		/// and m_kData a List of INBKLineItemModel, or the casts throw InvalidCastException.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static object GetItem(object list, int index)
		{
			return ((System.Collections.ArrayList)list)[index];
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int GetCount(object items)
		{
			return ((System.Collections.Generic.List<BellaTix.INBKLineItemModel>)items).Count;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static int AddItem(object list, object item)
		{
			return ((System.Collections.ArrayList)list).Add(item);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AverageRange(int begin, int iCount, int n, object src, object dst)
		{
			BellaTix.INBKLine.Views.PELVONORGrid.Average(begin, iCount, n, (float[])src, (float[])dst);
		}

		/// <summary>
		/// High and Low are unsigned, so the subtractions in CalculateRatio cast each value to
		/// float first, letting differences go negative before the floor at 0.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static uint GetHigh(object item)
		{
			return ((BellaTix.INBKLineItemModel)item).High;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static uint GetLow(object item)
		{
			return ((BellaTix.INBKLineItemModel)item).Low;
		}
    }
}
