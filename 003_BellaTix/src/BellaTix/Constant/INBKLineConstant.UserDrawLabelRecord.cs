/*
 * Adds text, font size and font color to a drawn-shape record, which supplies the type, selection
 * flag and anchor points.
 */
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace BellaTix.Constant
{
    /// <summary>
    /// 分析工具
    /// </summary>
   public partial class INBKLineConstant
   {
       //文字类型
       public class UserDrawLabelRecord : UserDrawRecord
       {
           public string Content;
           public float FontSize;
           public Color FontColor;
       }
    }
}
