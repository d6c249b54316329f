/*
 * Maps an ArrayList-typed property to a run of sibling XML elements, one per item, each named
 * after the property and written or read by the child map built for the item type. The list is
 * read through reflected Count and indexer methods and filled through a reflected Add. A null list
 * writes nothing.
 */
using System;
using System.Reflection;
using System.Ext.Xml;
using System.Xml;

namespace mfXmlSerializer {
  public class mfMapArrayListElement : mfMapBaseElement {
    
    private MethodInfo mMeI_AddMethod;
    private MethodInfo mMeI_CountMethod;
    private MethodInfo mMeI_GetItemMethod;

    public mfMapArrayListElement(string name,
                                 MethodInfo addMethod,
                                 MethodInfo countMethod,
                                 MethodInfo getItemMethod) : base( name ) {

      this.AddMethod = addMethod;
      this.CountMethod = countMethod;
      this.GetItemMethod = getItemMethod;
    }

    #region PROPERTIES

    public MethodInfo AddMethod {

      get {
        return mMeI_AddMethod;
      }

      set {
        mMeI_AddMethod = value;
      }
    }

    public MethodInfo CountMethod {

      get {
        return mMeI_CountMethod;
      }

      set {
        mMeI_CountMethod = value;
      }
    }

    public MethodInfo GetItemMethod {

      get {
        return mMeI_GetItemMethod;
      }

      set {
        mMeI_GetItemMethod = value;
      }
    }

    /// <summary>
    /// The item type is the indexer's return type; the map creator builds the child map for this
    /// type.
    /// </summary>
    public Type ItemType {
      
      get {
        
        if ( GetItemMethod == null )
          throw new mfXmlException("no get_item-method for itemtype in " + this);
          
        return GetItemMethod.ReturnType;
      }
    }

    #endregion //PROPERTIES

    protected override void SerializeElement(XmlWriter xmlWriter, object source) {
      
      this.Check4ChildMap();
      
      var list = GetMethod.Invoke(source, null);
      
      if ( list == null )
        return;
      
      int cntElements = Convert.ToInt32(CountMethod.Invoke( list , null ));
      
      for( int i = 0 ; i < cntElements ; i++ ) {
        
        object item = GetItemMethod.Invoke( list , new object[]{ i } );

        ChildMap.SerializeMap( xmlWriter, item );
      }
    }

    protected override void DeserializeElement(XmlReader xmlReader, object target) {

      this.Check4ChildMap();

      var list = GetMethod.Invoke(target, null);

      // A missing list is created with the property type's parameterless constructor and stored
      // through the setter before any item is added.
      if ( list == null ) {
        list = ElementType.CreateInstance( new Type[]{}, new object[]{} );
        SetMethod.Invoke( target, new object[]{ list } );
      }

      // Every item element carries this element's name, so the loop runs until the reader reaches
      // a node with another name; e.g. three Items elements in a row add three items.
      while( Name == xmlReader.Name ) {

        object newItem = ItemType.CreateInstance( new Type[]{}, new object[]{} );
        ChildMap.DeserializeMap( xmlReader, newItem );

        this.AddMethod.Invoke( list , new object[]{ newItem } );
        // Moves past the node where the child map stopped, so the loop compares the next sibling's
        // name.
        xmlReader.Read();
      }
    }

  }
}
