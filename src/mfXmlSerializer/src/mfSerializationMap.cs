/*
 * A serialization map pairs an XML element name and a target type with an ordered list of map
 * elements, one per property. SerializeMap wraps the elements' output in start and end tags named
 * after the map; DeserializeMap expects the reader on that start tag and lets each element, in
 * list order, consume the next child only if that child carries its name. XML children must
 * therefore come in list order; an absent child is skipped.
 */
using System;
using System.Ext.Xml;
using System.Xml;

namespace mfXmlSerializer {
  public class mfSerializationMap {

    private mfMapElementCollection mfMaElColl_SerializationElements;
    private Type mTyp_TargetType;
    private string mstr_SerializationName;

    public mfSerializationMap(string name, Type targetType) {

      SerializationElements = new mfMapElementCollection();
      TargetType = targetType;
      Name = name;
    }
    
    public mfMapElementCollection SerializationElements {
      get {
        return mfMaElColl_SerializationElements;
      }
      
      private set {
        mfMaElColl_SerializationElements = value;
      }
      
    }
    
    public Type TargetType {
      
      get {
        return mTyp_TargetType;
      }
      
      set {
        mTyp_TargetType = value;
      }
    }

    public string Name {
      
      get {
        return this.mstr_SerializationName;
      }
      
      set {
        this.mstr_SerializationName = value;
      }
    }
    
    public void SerializeMap( XmlWriter xmlWriter, object target, mfDelElementSerialized elementSerializedAction = null ) {
      
      xmlWriter.WriteStartElement( Name );
      
      // The callback runs right after the map's start tag is written; nested maps are called by
      // their elements without a callback.
      mfXmlTypedSerializer.OnElementSerialzed( elementSerializedAction, xmlWriter, Name );
      
      foreach ( mfMapBaseElement element in SerializationElements ) {
        
        element.Serialize( xmlWriter, target, elementSerializedAction );
        
      }
      
      xmlWriter.WriteEndElement();
    }
    
    public void DeserializeMap( XmlReader xmlReader, object target ) {
      
      xmlReader.AssertIfMapIsInvalid( this );
      
      // A self-closing tag has no children, so the reader is left on it.
      if ( xmlReader.IsEmptyElement )
        return;
      
      // Moves onto the first child node, where the first element checks for its name.
      xmlReader.Read();
      
      foreach ( mfMapBaseElement element in SerializationElements ) {
        
        element.Deserialize( xmlReader, target );
      }
    }
    

  }


  /// <summary>
  /// ArrayList of map elements whose typed members reject null with a plain Exception; calls
  /// through an ArrayList reference reach the base members and skip this check, since these members
  /// hide rather than override.
  /// </summary>
  public class mfMapElementCollection : System.Collections.ArrayList {
  
  public mfMapElementCollection() {}

	private mfMapBaseElement AssertIfTypeIsInvalid(mfMapBaseElement value) {
    if (value == null)
			throw new Exception(
				this.GetType().ToString()
				+ ": value '"
				+ value
				+ "' is no valid object from type '"
				+ this.GetType().ToString() + "'"
			);
			
    return value;
	}

	public new mfMapBaseElement this[int index] {
		// Any item that is not a map element comes back as null.
		get { return (base[index]) as mfMapBaseElement; }
		set { 
			base[ index ] = this.AssertIfTypeIsInvalid(value); 
		}
	}

	public new int Add(mfMapBaseElement value) {
		return base.Add(this.AssertIfTypeIsInvalid(value));
	}

	public new int BinarySearch(mfMapBaseElement value, System.Collections.IComparer comparer) {
		return base.BinarySearch(this.AssertIfTypeIsInvalid(value), comparer);
	}

	public new bool Contains(mfMapBaseElement value) {
		return base.Contains(this.AssertIfTypeIsInvalid(value));
	}

	public new int IndexOf(mfMapBaseElement value) {
		return base.IndexOf(this.AssertIfTypeIsInvalid(value));
	}

	public new int IndexOf(mfMapBaseElement value, int startIndex) {
		return base.IndexOf(this.AssertIfTypeIsInvalid(value), startIndex);
	}

	public new int IndexOf(mfMapBaseElement value, int startIndex, int count) {
		return base.IndexOf(this.AssertIfTypeIsInvalid(value), startIndex, count);
	}

	public new void Insert(int index, mfMapBaseElement value) {
		base.Insert(index, this.AssertIfTypeIsInvalid(value));
	}

	public new void Remove(mfMapBaseElement obj) {
		base.Remove(this.AssertIfTypeIsInvalid(obj));
	}
  
  }  

}
