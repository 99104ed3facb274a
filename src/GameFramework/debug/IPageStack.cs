/*
 * Page stack operations: set the top page, push a page, or pop.
 */
using GameFramework.debug.control;

namespace GameFramework.debug
{
    public interface IPageStack
    {
        void SetTop(Page page);
        void Push(Page page);
        void Pop();
    }
} // GameFramework.debug
