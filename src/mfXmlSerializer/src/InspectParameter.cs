namespace mfXmlSerializer {
  public class InspectParameter {
    
    private mfMapBaseElement mmfMaXMlDev_MapElement;
    private int mi_Depth;

    public mfMapBaseElement MapElement {
      
      get {
        return mmfMaXMlDev_MapElement;
      }
      
      set {
        mmfMaXMlDev_MapElement = value;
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
