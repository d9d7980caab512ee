// Stand-in for superGraphicRaycast: the UI raycast switch (closed while any caller's key holds it) and the tag filter; headless nothing is hit.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace superGraphicRaycast
{
    public static class SuperGraphicRaycast
    {
        // Keys of the callers that have closed the raycast; it is open when none is left.
        private static readonly HashSet<string> _closedBy = new HashSet<string>();

        private static bool _filter;
        private static readonly List<string> _filterTags = new List<string>();

        public static void SetIsOpen(bool isOpen, string key)
        {
            if (isOpen)
            {
                _closedBy.Remove(key);
            }
            else
            {
                _closedBy.Add(key);
            }
        }

        public static void SetFilter(bool filter)
        {
            _filter = filter;
        }

        public static void AddFilterTag(string tag)
        {
            if (!_filterTags.Contains(tag))
            {
                _filterTags.Add(tag);
            }
        }

        public static void RemoveFilterTag(string tag)
        {
            _filterTags.Remove(tag);
        }
    }

    // Called on the object under the pointer each frame a raycast hits it.
    public interface IPointerHitHandler
    {
        void OnPointerHit(BaseEventData eventData);
    }
}
