/*
 * Wraps one technical indicator choice; every new record starts as TechType.None, meaning no
 * indicator, until a caller assigns Type.
 */
using System;
using System.Runtime.CompilerServices;

namespace BellaTix.Constant
{
    /// <summary>
    /// 技术指标
    /// </summary>
   public partial class INBKLineConstant
   {
       public class TechRecord
       {
           public TechType Type;
           [MethodImpl(MethodImplOptions.NoInlining)]
           public TechRecord()
           {
               Type = TechType.None;
           }
       }
    }
}
