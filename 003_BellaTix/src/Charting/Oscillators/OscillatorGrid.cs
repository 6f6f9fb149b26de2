/*
 * Computes and draws a two-line oscillator from two close-price averages over the bars in m_kData.
 * Draw recomputes through Calculate, fits the range to both series and plots each from the index
 * where it is filled. Calculate turns the short and long averages from the base class into their
 * difference in series 0, then averages that difference into series 1. With fewer bars than the
 * long period, both series stay all zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BellaTix;


namespace Charting.Oscillators
{
    internal class OscillatorGrid : BellaTix.INBKLine.Views.PELVONORGrid
    {
		/// <summary>
		/// Index 0 is both the short average window and the signal window; index 1 is the long
		/// average window.
		/// </summary>
		private int[] periods;

		/// <summary>
		/// DMA: short period 10 (also the signal line's period), long period 50.
		/// </summary>
		public OscillatorGrid(BellaTix.INBKLineView view) : base(view)
		{
			periods = new int[] { 10, 50 };
		}

		/// <summary>
		/// Recomputes both series before scaling on each call, and draws nothing without a bar
		/// list.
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
			// The difference starts at index 49, where the subtraction in Calculate begins. The
			// signal starts 9 later at 58, the tenth difference value.
			GetValueMaxMin((float[])GetItem(m_data, 0), periods[1] - 1);
			GetValueMaxMin((float[])GetItem(m_data, 1), periods[0] + periods[1] - 2);
			DrawCoordinate(g, 2, 1);
			DrawLine(g, (float[])GetItem(m_data, 0), periods[1] - 1, rhColor.clIndicator[0]);
			DrawLine(g, (float[])GetItem(m_data, 1), periods[0] + periods[1] - 2, rhColor.clIndicator[1]);
			DrawUserAnalyTechLines(g);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void DrawGrid(System.Drawing.Graphics g)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void Calculate()
		{
			// Both series are zero-filled at bar count length, so Draw gets usable arrays even
			// when Calculate returns early.
			m_data = new ArrayList();
			for (int i = 0; i < 2; i++)
			{
				AddItem(m_data, new float[GetCount(m_kData)]);
			}

			if (base.m_kData == null)
			{
				return;
			}

			if (!(m_kData.Count() > 0))
			{
				return;
			}

			int shortPeriod = periods[0];
			int longPeriod = periods[1];
			// MaxOf(10, 50) is 50, so with 49 bars or fewer both series stay all zero.
			if (GetCount(m_kData) < MaxOf(shortPeriod, longPeriod))
			{
				return;
			}

			for (int i = 0; i < 2; i++)
			{
				// Replaces both series with fresh zeroed arrays before they are filled.
				SetItem(m_data, i, new float[GetCount(m_kData)]);
			}

			// difference first holds the periods[0] close average and signal the periods[1] one.
			// After the loop, difference holds their difference and signal is overwritten with the signal.
			float[] difference = (float[])GetItem(m_data, 0);
			float[] signal = (float[])GetItem(m_data, 1);
			AverageClose(periods[0], difference);
			AverageClose(periods[1], signal);
			// Only entries from index 49 on are turned into short minus long; earlier entries are
			// left as AverageClose wrote them.
			for (int n = periods[1] - 1; n < GetCount(m_kData); n++)
			{
				difference[n] -= signal[n];
			}

			// The averaging starts at 49, so it reads only entries that already hold the
			// difference.
			AverageRange(periods[1] - 1, GetCount(m_kData), periods[0], difference, signal);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void CalculateGrid(object grid)
		{
			((BellaTix.INBKLine.Views.PELVONORGrid)grid).Calculate();
		}

		/// <summary>
		/// These helpers cast the untyped arguments: m_data must be an ArrayList of float arrays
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
		internal static int MaxOf(int a, int b)
		{
			return System.Math.Max(a, b);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void SetItem(object list, int index, object item)
		{
			((System.Collections.ArrayList)list)[index] = item;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal static void AverageRange(int begin, int iCount, int n, object src, object dst)
		{
			BellaTix.INBKLine.Views.PELVONORGrid.Average(begin, iCount, n, (float[])src, (float[])dst);
		}
    }
}
