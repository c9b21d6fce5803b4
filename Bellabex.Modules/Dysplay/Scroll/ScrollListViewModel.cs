/*
 * Holds only a constructor whose offset argument is ignored.
 */
namespace Bellabex.Modules.Dysplay.Scroll
{
    class ScrollListViewModel
    {
        public ScrollListViewModel(int offSet)
        {

        }
    }
}
