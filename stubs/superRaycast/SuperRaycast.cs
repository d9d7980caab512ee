// Stand-in for superRaycast: the physics raycast switch, closed while any caller's key holds it; headless nothing is hit.
using System.Collections.Generic;

namespace superRaycast
{
    public static class SuperRaycast
    {
        // Keys of the callers that have closed the raycast; it is open when none is left.
        private static readonly HashSet<string> _closedBy = new HashSet<string>();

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
    }
}
