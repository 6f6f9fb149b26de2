/*
 * Computes and plots a directional movement indicator over the bars in m_kData. Draw first calls
 * Calculate, which rebuilds m_data as five arrays holding +DI, -DI, ADX, ADXR and intermediate
 * values. It then scans each series from its first filled index for the value range and draws the
 * four lines. Some arrays are reused for several quantities, so the steps in Calculate must run in
 * their given order.
 */
namespace KLineIndicators
{
	using System;
	using System.Collections;
	using System.Windows.Forms;
	using BellaTix;
	using System.Drawing;
	
	class KLineIndicatorGrid: BellaTix.INBKLine.Views.PELVONORGrid
	{
		/// <summary>
		/// Holds an int[] of the DI, ADX and ADXR periods in that order, cast back on each use.
		/// </summary>
		private object m_periods;

		/// <summary>
		/// DMI: DI period 14, ADX 14, ADXR 6.
		/// </summary>
		public KLineIndicatorGrid(INBKLineView view) : base(view)
		{
			m_periods = new int[] { 14, 14, 6 };
		}

		override public void Draw(Graphics g)
		{
			if (m_kData == null)
			{
				return;
			}
			Calculate();
			m_max = -10000;
			m_min = 10000;
			// The start indices match where each series first gets values: with periods 14, 14 and
			// 6 these are 14, 14, 27 and 33.
			GetValueMaxMin((float[])m_data[0], ((int[])this.m_periods)[0]);
			GetValueMaxMin((float[])m_data[1], ((int[])this.m_periods)[0]);
			GetValueMaxMin((float[])m_data[2], ((int[])this.m_periods)[0] + ((int[])this.m_periods)[1] - 1);
			GetValueMaxMin((float[])m_data[3], ((int[])this.m_periods)[0] + ((int[])this.m_periods)[1] + ((int[])this.m_periods)[2] - 1);
			DrawCoordinate(g, 2, 1);
			DrawLine(g, (float[])m_data[0], ((int[])this.m_periods)[0], BellaTix.INBKLine.Views.PELVONORGrid.rhColor.clIndicator[0]);
			DrawLine(g, (float[])m_data[1], ((int[])this.m_periods)[0], BellaTix.INBKLine.Views.PELVONORGrid.rhColor.clIndicator[1]);
			DrawLine(g, (float[])m_data[2], ((int[])this.m_periods)[0] + ((int[])this.m_periods)[1] - 1, BellaTix.INBKLine.Views.PELVONORGrid.rhColor.clIndicator[2]);
			DrawLine(g, (float[])m_data[3], (((int[])this.m_periods)[0] + ((int[])this.m_periods)[1]) + ((int[])this.m_periods)[2] - 1, BellaTix.INBKLine.Views.PELVONORGrid.rhColor.clIndicator[3]);
			DrawUserAnalyTechLines(g);
		}
		/// <summary>
		/// The body is empty, so this class draws nothing in DrawGrid.
		/// </summary>
		override public void DrawGrid(Graphics g)
		{
		}
		override public void Calculate()
		{
			if (m_kData == null)
			{
				return;
			}
			m_data = new System.Collections.ArrayList();
			for (int i = 0; i < 5; i++)
			{
				m_data.Add(new float[m_kData.Count]);
			}
			if (m_kData == null || m_kData.Count <= 0)
			{
				return;
			}
			int period = ((int[])this.m_periods)[0];
			int adxPeriod = ((int[])this.m_periods)[1];
			int adxrPeriod = ((int[])this.m_periods)[2];
			for (int i = 0; i < 5; i++)
			{
				m_data[i] = new float[m_kData.Count];
			}
			float[] plusDi = (float[])m_data[0];
			float[] minusDi = (float[])m_data[1];
			float[] trueRange = (float[])m_data[2];
			// adx shares storage with trueRange, adxr with plusDm, and dx with minusDm. Each is
			// written only after its partner has been fully consumed, so moving the later loops
			// earlier would corrupt the inputs.
			float[] adx = (float[])m_data[2];
			float[] adxr = (float[])m_data[3];
			float[] plusDm = (float[])m_data[3];
			float[] minusDm = (float[])m_data[4];
			float[] dx = (float[])m_data[4];
			// With fewer bars than period, every series stays at zero.
			if (m_kData.Count < period)
			{
				return;
			}

			for (int i = 1; i < m_kData.Count; i++)
			{
				INBKLineItemModel item = m_kData[i];
				INBKLineItemModel prev = m_kData[i - 1];
				// The prices are unsigned, so they are cast to long for the differences to go
				// negative.
				float highLow = Math.Abs((long)item.High - (long)item.Low);
				float highClose = Math.Abs((long)item.High - (long)prev.Close);
				float lowClose = Math.Abs((long)item.Low - (long)prev.Close);
				trueRange[i] = Math.Max(highLow, Math.Max(highClose, lowClose));

				float upMove = (float)((long)item.High - (long)prev.High);
				float downMove = (float)((long)prev.Low - (long)item.Low);
				upMove = upMove > 0 ? upMove : 0;
				downMove = downMove > 0 ? downMove : 0;
				plusDm[i] = 0;
				minusDm[i] = 0;
				// When the up and down moves are equal, both directional movements stay at zero.
				if (upMove > downMove)
				{
					plusDm[i] = upMove;
				}
				else if (upMove < downMove)
				{
					minusDm[i] = downMove;
				}
			}

			float sumTr = 0;
			float sumPlusDm = 0;
			float sumMinusDm = 0;
			// Pre-sums bars 1 to period-1. The loop below adds bar i and then drops bar
			// i-period+1, so for period 14 the value at i=14 uses bars 1 to 14.
			for (int i = 1; i < period; i++)
			{
				sumTr += trueRange[i];
				sumPlusDm += plusDm[i];
				sumMinusDm += minusDm[i];
			}
			float lastPlusDi = 0;
			float lastMinusDi = 0;
			for (int i = period; i < m_kData.Count; i++)
			{
				sumTr += trueRange[i];
				sumPlusDm += plusDm[i];
				sumMinusDm += minusDm[i];
				plusDi[i] = lastPlusDi;
				minusDi[i] = lastMinusDi;
				// A zero true-range window keeps the previous DI values instead of dividing by
				// zero.
				if (sumTr != 0)
				{
					plusDi[i] = sumPlusDm / sumTr * 100;
					minusDi[i] = sumMinusDm / sumTr * 100;
				}
				lastPlusDi = plusDi[i];
				lastMinusDi = minusDi[i];
				int first = i - period + 1;
				sumTr -= trueRange[first];
				sumPlusDm -= plusDm[first];
				sumMinusDm -= minusDm[first];
			}

			for (int i = period; i < m_kData.Count; i++)
			{
				if (plusDi[i] + minusDi[i] == 0)
				{
					dx[i] = 0;
				}
				else
				{
					// For example, +DI 30 and -DI 10 give 20 / 40 * 100 = 50.
					dx[i] = Math.Abs(plusDi[i] - minusDi[i]) / Math.Abs(plusDi[i] + minusDi[i]) * 100;
				}
			}
			BellaTix.INBKLine.Views.PELVONORGrid.Average(period, m_kData.Count, adxPeriod, dx, adx);
			// ADXR averages the ADX with its value adxrPeriod bars earlier. With periods 14, 14
			// and 6 the first ADXR is at index 33 and looks back to index 27, the first index Draw
			// plots for ADX.
			for (int i = period + adxPeriod + adxrPeriod - 1; i < m_kData.Count; i++)
			{
				adxr[i] = (adx[i] + adx[i - adxrPeriod]) / 2;
			}
		}
	}
}
