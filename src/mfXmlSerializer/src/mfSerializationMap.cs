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
      
      mfXmlTypedSerializer.OnElementSerialzed( elementSerializedAction, xmlWriter, Name );
      
      foreach ( mfMapBaseElement element in SerializationElements ) {
        
        element.Serialize( xmlWriter, target, elementSerializedAction );
        
      }
      
      xmlWriter.WriteEndElement();
    }
    
    public void DeserializeMap( XmlReader xmlReader, object target ) {
      
      xmlReader.AssertIfMapIsInvalid( this );
      
      if ( xmlReader.IsEmptyElement )
        return;
      
      xmlReader.Read();
      
      foreach ( mfMapBaseElement element in SerializationElements ) {
        
        element.Deserialize( xmlReader, target );
      }
    }
    

  }


  public class mfMapElementCollection : System.Collections.ArrayList {
  
  public mfMapElementCollection() {}

	private mfMapBaseElement AssertIfTypeIsInvalid(mfMapBaseElement value) {
		mfMapBaseElement casted = value;

    if (casted == null)
			throw new Exception(
				this.GetType().ToString()
				+ ": value '"
				+ value
				+ "' is no valid object from type '"
				+ this.GetType().ToString() + "'"
			);
			
    return casted;
	}

	public new mfMapBaseElement this[int index] {
		get { return (base[index]) as mfMapBaseElement; }
		set { 
			mfMapBaseElement casted = this.AssertIfTypeIsInvalid(value);
			base[ index ] = casted; 
		}
	}

	public new int Add(mfMapBaseElement value) {
		mfMapBaseElement casted = this.AssertIfTypeIsInvalid(value);
		return base.Add(casted);
	}

	public new int BinarySearch(mfMapBaseElement value, System.Collections.IComparer comparer) {
		mfMapBaseElement casted = this.AssertIfTypeIsInvalid(value);
		return base.BinarySearch(casted, comparer);
	}

	public new bool Contains(mfMapBaseElement value) {
		mfMapBaseElement casted = this.AssertIfTypeIsInvalid(value);
		return base.Contains(casted);
	}

	public new int IndexOf(mfMapBaseElement value) {
		mfMapBaseElement casted = this.AssertIfTypeIsInvalid(value);
		return base.IndexOf(casted);
	}

	public new int IndexOf(mfMapBaseElement value, int startIndex) {
		mfMapBaseElement casted = this.AssertIfTypeIsInvalid(value);
		return base.IndexOf(casted, startIndex);
	}

	public new int IndexOf(mfMapBaseElement value, int startIndex, int count) {
		mfMapBaseElement casted = this.AssertIfTypeIsInvalid(value);
		return base.IndexOf(casted, startIndex, count);
	}

	public new void Insert(int index, mfMapBaseElement value) {
		mfMapBaseElement casted = this.AssertIfTypeIsInvalid(value);
		base.Insert(index, casted);
	}

	public new void Remove(mfMapBaseElement obj) {
		mfMapBaseElement casted = this.AssertIfTypeIsInvalid(obj);
		base.Remove(casted);
	}
  
  }  

}
