/*
 * Extension methods that climb a WPF element tree: GetParent chooses the parent for visual and
 * content elements, and FindAncestororSelf repeats it until an element of the requested type turns
 * up.
 */
namespace TalreNor.Libs.BellaTix.Constant
{
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    /// <summary>
    /// ancestor 扩展
    /// </summary>
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// 查找祖先节点
        /// </summary>
        /// <typeparam name="T">类型参数</typeparam>
        /// <param name="dep">依赖节点</param>
        /// <returns>反馈值</returns>
        public static T FindAncestororSelf<T>(this DependencyObject dep) where T : DependencyObject
        {
            // The starting element is tested before any parent, so it is returned if it already
            // matches; reaching the root without a match returns null.
            while (dep != null)
            {
                T ancestor = dep as T;
                if (ancestor != null)
                {
                    return ancestor;
                }

                dep = dep.GetParent();
            }

            return null;
        }

        /// <summary>
        /// 获取父节点
        /// </summary>
        /// <param name="dep">依赖节点</param>
        /// <returns>父节点</returns>
        public static DependencyObject GetParent(this DependencyObject dep)
        {
            if (dep == null)
            {
                return null;
            }

            ContentElement ce = dep as ContentElement;
            // Elements that are not ContentElement go through the visual tree.
            if (ce == null)
            {
                return VisualTreeHelper.GetParent(dep);
            }

            // Content elements try their content parent first, then the logical Parent; a plain
            // ContentElement with neither returns null.
            DependencyObject parentDO = ContentOperations.GetParent(ce);
            if (parentDO != null)
            {
                return parentDO;
            }

            FrameworkContentElement fce = ce as FrameworkContentElement;
            if (fce != null)
            {
                return fce.Parent;
            }

            return null;
        }
    }
}
