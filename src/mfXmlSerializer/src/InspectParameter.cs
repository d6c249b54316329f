/*
 * Bundles a map element and a depth into one object that the map iterator passes unchanged to
 * every delegate call; CreateMapForType passes null here.
 */
namespace mfXmlSerializer {
  public class InspectParameter {
    
    private mfMapBaseElement mmfMaBaEl_MapElement;
    private int mi_Depth;

    public mfMapBaseElement MapElement {
      
      get {
        return mmfMaBaEl_MapElement;
      }
      
      set {
        mmfMaBaEl_MapElement = value;
      }
    }

    public int Depth {
      
      get {
        return mi_Depth;
      }
      
      set {
        mi_Depth = value;
      }
    }

    public InspectParameter() {}
  }
}
