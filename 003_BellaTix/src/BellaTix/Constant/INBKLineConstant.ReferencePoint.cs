/*
 * Stores one chart anchor point as a bar index, a price and a screen-height ratio, behind
 * non-inlined property accessors.
 */
using System.Runtime.CompilerServices;
namespace BellaTix.Constant
{
   public partial class INBKLineConstant
   {
   public class ReferencePoint
      {
          private int index;
          private float price;
          private float scale;//保存屏幕高度的比率 用于切换k线类型时坐标调整
          public int Index { [MethodImpl(MethodImplOptions.NoInlining)]get { return index; } [MethodImpl(MethodImplOptions.NoInlining)]set { index = value; } }
          public float Price { [MethodImpl(MethodImplOptions.NoInlining)]get { return price; } [MethodImpl(MethodImplOptions.NoInlining)]set { price = value; } }
          public float Scale { [MethodImpl(MethodImplOptions.NoInlining)]get { return scale; } [MethodImpl(MethodImplOptions.NoInlining)]set { scale = value; } }

          /// <summary>
          /// Empty means index and price are both zero; scale is ignored, so a real point at index
          /// 0 and price 0 also reads as empty.
          /// </summary>
          public bool IsEmpty { [MethodImpl(MethodImplOptions.NoInlining)] get { return index == 0 && price == 0; } }
          }
      }
}
