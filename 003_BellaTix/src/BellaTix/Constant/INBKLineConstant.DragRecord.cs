/*
 * Holds one drag selection: the line type being drawn, the dragged point's index, and its control
 * point's list index.
 */
using System.Runtime.InteropServices;
namespace BellaTix.Constant
{
   public partial class INBKLineConstant
     {
       [StructLayout(LayoutKind.Sequential)]
       public struct DragRecord
       {
           public DrawLineType Type;        //绘制线段类型
           public int InBufIndex;      //拖动选择中点的编号
           public int ControlPointInListIndex;
       }
      }
}
