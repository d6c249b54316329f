/*
 * Walks a serialization map depth-first, calling the supplied delegate on each element before
 * descending into that element's child map, and passes the same parameter object to every call.
 */
namespace mfXmlSerializer
{
    internal class mfSerializationMapIterator
    {
        public delegate void delInspectElement(mfMapElement mapElement, int depth, InspectParameter para);

        public static void IterateThroughMap(mfSerializationMap map, delInspectElement inspectElementAction,InspectParameter para)
        {
            // Top-level elements are reported at depth 0.
            IterateThroughMapInternal(map, inspectElementAction, 0,para);
        }

        private static void IterateThroughMapInternal(mfSerializationMap map, delInspectElement inspectElementAction, 
            int depth, InspectParameter para)
        {
            foreach (mfMapElement element in map.SerializationElements)
            {
                InspectElement(inspectElementAction, element, depth,para);
            }
        }

        private static void InspectElement(delInspectElement inspectElementAction, mfMapElement element, int depth,InspectParameter para)
        {
            inspectElementAction(element, depth, para);

            if (element.HasChildMap)
            {
                // The depth is a per-call copy, so incrementing it affects only this element's
                // children, not its siblings: a child map under a depth-0 element reports its
                // elements at depth 1.
                depth++;
                IterateThroughMapInternal(element.ChildMap, inspectElementAction, depth,para);
            }
        }
    }
}
