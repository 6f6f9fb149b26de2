/*
 * Holds one user-drawn shape: its line type, selection flag and ReferencePoint anchors.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace BellaTix.Constant
{
    /// <summary>
    /// 分析工具
    /// </summary>
   public partial class INBKLineConstant
   {
       public class UserDrawRecord
       {
           public DrawLineType type;//划线类型
           public bool isSelected;
           public List<ReferencePoint> points;
           [MethodImpl(MethodImplOptions.NoInlining)]
           public UserDrawRecord()
           {
               // Starting with an empty list lets callers add points without a null check.
               points = new List<ReferencePoint>();
           }
       }
    }
}
