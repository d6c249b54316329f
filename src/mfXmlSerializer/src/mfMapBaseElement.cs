/*
 * Common base for all map elements: each one binds a property, by name, to its reflected getter
 * and setter and, for nested types, a child map. Serialize and Deserialize are the public entry
 * points; they call the type-specific SerializeElement and DeserializeElement, and subclasses that
 * read text finish through SetElement, which assigns the value and steps the reader past the end
 * tag. The copy constructors of subclasses take name, accessors and child map from the placeholder
 * they replace.
 */
using System;
using System.Reflection;
using System.Ext.Xml;
using System.Xml;

namespace mfXmlSerializer {

  public abstract class mfMapBaseElement {
    //===========================================================================

    /*
     *  ATTRIBUTES
     */
    private string mStr_Name;
    private MethodInfo mMeI_SetMethod;
    private MethodInfo mMeI_GetMethod;
    private mfSerializationMap mmfSeMa_ChildMap;

    //===========================================================================

    /*
     *  ABSTRACT BASE-CLASS IS ASSERTING
     */
    protected abstract void SerializeElement(XmlWriter xmlWriter, object source);

    protected abstract void DeserializeElement(XmlReader xmlReader, object target);

    //===========================================================================

    /*
     *  ONLY CTORS
     */
    public mfMapBaseElement() { }

    /// <summary>
    /// Rejects a null or empty name with mfXmlException, since the name becomes the XML element
    /// name.
    /// </summary>
    public mfMapBaseElement(string name) {
      
      this.InitializeName( name );
    }

    public mfMapBaseElement(string name, 
                            MethodInfo setMethod, 
                            MethodInfo getMethod,
                            mfSerializationMap childMap) : this( name ) {
      
      this.SetMethod = setMethod;
      this.GetMethod = getMethod;
      this.ChildMap = childMap;
    }

    //===========================================================================

    /*
     *  PROPERTIES
     */
    public string Name {
      
      get {
        return mStr_Name;
      }
      
      set {
        mStr_Name = value;
      }
    }

    public MethodInfo SetMethod {
      
      get {
        return mMeI_SetMethod;
      }
      
      set {
        mMeI_SetMethod = value;
      }
    }

    public MethodInfo GetMethod {
      
      get {
        return mMeI_GetMethod;
      }
      
      set {
        mMeI_GetMethod = value;
      }
    }

    /// <summary>
    /// Type of the bound property, taken from the getter's return type; throws mfXmlException if no
    /// getter is bound.
    /// </summary>
    public Type ElementType {
      
      get {
        
        if ( this.GetMethod == null )
          throw new mfXmlException("no get-method for elementtype in " + this);
          
        return this.GetMethod.ReturnType;
      }
    }

    public mfSerializationMap ChildMap {
      
      get {
        return mmfSeMa_ChildMap;
      }
      
      set {
        mmfSeMa_ChildMap = value;
      }
    }

    public bool HasChildMap {
      
      get {
        
        if (this.ChildMap == null)
          return false;        
        else
          return true;
      }
    }

    /// <summary>
    /// Complete only with both accessors; the map creator builds child maps only for complete
    /// elements, so a read-only nested property gets none.
    /// </summary>
    public bool IsComplete {
      
      get {
        
        if ( this.SetMethod == null || this.GetMethod == null )
          return false;
        else
          return true;
      }
    }

    private void InitializeName( string name ) {
      
      if ( name == null || (name != null && name == string.Empty) )
        throw new mfXmlException(GetType() + " needs a valid name");
        
      this.Name = name;
    }

    //===========================================================================

    /*
     *  METHODS
     */
    public void Serialize( XmlWriter xmlWriter, object target, mfDelElementSerialized elementSerializedAction = null ) {

      // The element is written first, then the callback runs with this element's name.
      this.SerializeElement( xmlWriter, target );
      
      mfXmlTypedSerializer.OnElementSerialzed( elementSerializedAction, xmlWriter, Name );
    }

    public void Deserialize(XmlReader xmlReader, object source) {
      
      // A reader that is not on a start tag with this name means the element is absent; the
      // property is left unchanged and nothing is consumed.
      if ( xmlReader.IsElementInvalid( this ) )
        return;

      this.DeserializeElement( xmlReader, source );
    }

    /// <summary>
    /// Expects the reader on the element's text node. Traced through &lt;Age&gt;42&lt;/Age&gt;: the
    /// setter receives 42, the first Read lands on the &lt;/Age&gt; end tag, which is checked by
    /// name, and the second Read moves to the next sibling.
    /// </summary>
    protected void SetElement(XmlReader xmlReader, object targetOfInvoke, object targetValue) {
      
      // Empty text returns before any Read, leaving the reader on this node.
      if ( xmlReader.Value.IsNullOrEmpty() )
        return;

      // Without a setter the value is dropped but the nodes are still consumed, keeping the reader
      // in step.
      if ( SetMethod != null )
        SetMethod.Invoke( targetOfInvoke , new object[]{ targetValue } );
      
      xmlReader.Read();
      xmlReader.AssertIfEndElementIsInvalid( this );
      xmlReader.Read();
    }
    
    public override string ToString() {
      
      return this.Name + " : " + GetType();
    }
  }
}
