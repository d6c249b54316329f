/*
 * Walks a map tree depth-first and lets a delegate replace each element: the delegate's return
 * value is stored back in the element's slot, and the child map of the original element is then
 * visited one level deeper. Depth starts at 0 for the top map's elements; e.g. the members of a
 * nested class property get 1.
 */
namespace mfXmlSerializer {
  internal class mfSerializationMapCreationIterator {
    
    public delegate mfMapBaseElement delCreateSpecificElement( mfMapBaseElement mapElement, int depth, InspectParameter para);

    public static void IterateThroughMap(mfSerializationMap map, delCreateSpecificElement inspectElementAction, InspectParameter para) {
      
      IterateThroughMapInternal( map, inspectElementAction, 0, para );
    }
      
    private static void IterateThroughMapInternal(mfSerializationMap map, delCreateSpecificElement inspectElementAction, int depth, InspectParameter para) {
      
      for ( int i = 0 ; i < map.SerializationElements.Count ; i++ ) {
        
        mfMapBaseElement element = map.SerializationElements[i];
        
        map.SerializationElements[i] = InspectElement( inspectElementAction, element, depth, para );
      }
    }
    
    private static mfMapBaseElement InspectElement(delCreateSpecificElement inspectElementAction, mfMapBaseElement element, int depth, InspectParameter para) {
      
      mfMapBaseElement inspectedElement = inspectElementAction.Invoke( element, depth, para );
      
      if ( element.HasChildMap ) {
        
        // depth is a copy local to this call, so siblings in the calling loop keep their own
        // depth.
        depth++;
        
        IterateThroughMapInternal( element.ChildMap, inspectElementAction, depth, para);
      }
      
      return inspectedElement;
    }
  }

}
