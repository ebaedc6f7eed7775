// Stand-in for UnityEngine.UI.Extensions.HorizontalScrollSnap (Unity UI Extensions library).
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
    /// <summary>
    /// Pages side by side in a ScrollRect: the children of the ScrollRect's content are the pages and
    /// the current page is a number. Going to a page sets the ScrollRect's horizontal position and
    /// turns on the Toggle of the Pagination child with the page's index. A horizontal swipe of at
    /// least FastSwipeThreshold pixels goes to the next page (finger moving left) or the previous one.
    /// </summary>
    public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public GameObject Pagination;
        public int FastSwipeThreshold = 100;

        [System.NonSerialized]
        private int _currentPage;

        public int CurrentPage
        {
            get { return _currentPage; }
        }

        /// <summary>The number of pages: the children of the content.</summary>
        private int PageCount
        {
            get
            {
                Transform content = Content;
                return content == null ? 0 : content.childCount;
            }
        }

        private Transform Content
        {
            get
            {
                ScrollRect scrollRect = GetComponent<ScrollRect>();
                if (scrollRect != null && scrollRect.content != null && IsUnderThis(scrollRect.content))
                {
                    return scrollRect.content;
                }

                Transform named = transform.Find("Content");
                if (named != null)
                {
                    return named;
                }

                return transform.childCount > 0 ? transform.GetChild(0) : null;
            }
        }

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= PageCount)
            {
                return;
            }

            _currentPage = screenIndex;
            ScrollRect scrollRect = GetComponent<ScrollRect>();
            if (scrollRect != null)
            {
                int pages = PageCount;
                scrollRect.horizontalNormalizedPosition = pages > 1 ? (float)screenIndex / (pages - 1) : 0f;
            }

            UpdatePagination();
        }

        public void NextScreen()
        {
            GoToScreen(_currentPage + 1);
        }

        public void PreviousScreen()
        {
            GoToScreen(_currentPage - 1);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            float moved = eventData.position.x - eventData.pressPosition.x;
            if (moved <= -FastSwipeThreshold)
            {
                NextScreen();
            }
            else if (moved >= FastSwipeThreshold)
            {
                PreviousScreen();
            }
        }

        private void UpdatePagination()
        {
            if (Pagination == null || _currentPage >= Pagination.transform.childCount)
            {
                return;
            }

            Toggle toggle = Pagination.transform.GetChild(_currentPage).GetComponent<Toggle>();
            if (toggle != null)
            {
                toggle.isOn = true;
            }
        }

        private bool IsUnderThis(Transform t)
        {
            for (Transform p = t; p != null; p = p.parent)
            {
                if (p == transform)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
