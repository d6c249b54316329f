/*
 * Tests for mfXmlTypedSerializer covering map building, XML output, element callbacks and parsing
 * back. Small model classes exercise each element kind the map assigns: simple values, booleans,
 * date-times, enums, nested classes, typed ArrayList subclasses and arrays. Order is the main
 * fixture, and NewOrder fills every property so round trips can compare each one. Each test builds
 * its own serializer, and the hand-written XML inputs carry the same declaration header that
 * Serialize emits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Xunit;

namespace mfXmlSerializer.Tests {

  /// <summary>
  /// Serialize is expected to write the underlying number, so Blue becomes 2, and an absent element
  /// leaves Red, the zero default.
  /// </summary>
  public enum Color { Red, Green, Blue }

  public class Customer {
    public string Name { get; set; }
  }

  public class Line {
    public string Sku { get; set; }
  }

  /// <summary>
  /// Hides ArrayList's indexer with one typed as Line; the map test expects a child map targeting
  /// Line here, while WithPlainList's bare ArrayList is expected to be refused.
  /// </summary>
  public class LineList : ArrayList {
    public new Line this[int index] {
      get { return (Line)base[index]; }
      set { base[index] = value; }
    }
  }

  public class Order {
    /// <summary>
    /// Buyer and Lines are created here, so deserializing input without them still yields a
    /// non-null Customer and an empty list.
    /// </summary>
    public Order() { Buyer = new Customer(); Lines = new LineList(); }

    public string Id { get; set; }
    public int Count { get; set; }
    public double Price { get; set; }
    public CultureInfo Culture { get; set; }
    public bool Paid { get; set; }
    public DateTime Placed { get; set; }
    public Color Color { get; set; }
    public Customer Buyer { get; set; }
    public LineList Lines { get; set; }
    public string Note { get; set; }
  }

  public class WithPlainList {
    public ArrayList Items { get; set; }
  }

  /// <summary>
  /// Its only property has its own type; the map test expects this class to be refused.
  /// </summary>
  public class Node {
    public Node Next { get; set; }
  }

  public class WithArray {
    public int[] Sizes { get; set; }
  }

  // its constructor leaves To and Lines null
  public class Shipment {
    /// <summary>
    /// Five properties, including get-only Label and set-only Secret, yet the map test expects four
    /// elements; the round trip checks that To is rebuilt although the constructor leaves it null.
    /// </summary>
    public Customer To { get; set; }
    public LineList Lines { get; set; }
    public string Label { get { return "s"; } }
    public string Secret { set { } }
    public string Note { get; set; }
  }

  public class SerializerTests {

    /// <summary>
    /// Matches the default header; nothing precedes it because the writer uses UTF-8 without a
    /// byte-order mark, and Deserialize's first Read consumes this declaration before the root.
    /// </summary>
    private const string C_STR_HEAD = "<?xml version=\"1.0\" encoding=\"utf-8\"?>";

    private static Order NewOrder() {

      var order = new Order { Id = "A-17", Count = 3, Price = 2.5, Culture = new CultureInfo( "en-US" ), Paid = true,
                              Placed = new DateTime( 2026, 12, 11, 8, 30, 5 ), Color = Color.Blue, Note = "n" };
      order.Buyer.Name = "Kim";
      order.Lines.Add( new Line { Sku = "X1" } );
      order.Lines.Add( new Line { Sku = "X2" } );
      return order;
    }

    [Fact]
    public void CreateMap_OneElementPerPropertyByKind() {

      var map = new mfXmlTypedSerializer( typeof(Order) ).SerializationMap;

      var kinds = new List<string>();
      foreach ( mfMapBaseElement element in map.SerializationElements )
        kinds.Add( element.Name + ":" + element.GetType().Name );

      Assert.Equal( "Order", map.Name );
      Assert.Equal( new[] { "Id:mfMapSimpleElement", "Count:mfMapSimpleElement", "Price:mfMapSimpleElement",
                            "Culture:mfMapSimpleElement", "Paid:mfMapBooleanElement", "Placed:mfMapDateTimeElement",
                            "Color:mfMapEnumElement", "Buyer:mfMapClassElement", "Lines:mfMapArrayListElement",
                            "Note:mfMapSimpleElement" }, kinds );
      // Index 8 is Lines, counting Id at 0 in declaration order.
      Assert.Equal( typeof(Line), map.SerializationElements[8].ChildMap.TargetType );
      Assert.Equal( 4, new mfXmlTypedSerializer( typeof(Shipment) ).SerializationMap.SerializationElements.Count );
      Assert.IsType<mfMapArrayElement>( new mfXmlTypedSerializer( typeof(WithArray) ).SerializationMap.SerializationElements[0] );
    }

    [Fact]
    public void CreateMap_RefusesNonCustomClassAndPlainArrayList() {

      Assert.Throws<mfXmlException>( () => new mfXmlTypedSerializer( typeof(string) ) );
      Assert.Throws<mfXmlException>( () => new mfXmlTypedSerializer( typeof(WithPlainList) ) );
      Assert.Throws<mfXmlException>( () => new mfXmlTypedSerializer( typeof(Node) ) );
    }

    [Fact]
    public void Serialize_WritesEveryKindAndLeavesOutNulls() {

      var order = NewOrder();
      order.Note = null;

      string xml = new mfXmlTypedSerializer( typeof(Order) ).Serialize( order );

      // A null Note yields no element, the bool is written as True, Blue as 2, and each list item
      // becomes its own repeated Lines element without a wrapper.
      Assert.Equal( C_STR_HEAD + "<Order><Id>A-17</Id><Count>3</Count><Price>2.5</Price><Culture>en-US</Culture>"
                    + "<Paid>True</Paid><Placed>2026-12-11T08:30:05</Placed><Color>2</Color><Buyer><Name>Kim</Name></Buyer>"
                    + "<Lines><Sku>X1</Sku></Lines><Lines><Sku>X2</Sku></Lines></Order>", xml );
    }

    [Fact]
    public void Serialize_RefusesTargetOfAnotherType() {

      Assert.Throws<mfXmlException>( () => new mfXmlTypedSerializer( typeof(Order) ).Serialize( new Customer() ) );
    }

    [Fact]
    public void Serialize_CallsBackAfterRootStartAndEachRootElement() {

      var names = new List<string>();

      new mfXmlTypedSerializer( typeof(Order) ).Serialize( NewOrder(), ( writer, name ) => names.Add( name ) );

      // Name inside Buyer is missing and Lines appears once despite two items, so the callback
      // fires after the root start and once per root-level element.
      Assert.Equal( new[] { "Order", "Id", "Count", "Price", "Culture", "Paid", "Placed", "Color", "Buyer", "Lines", "Note" }, names );
    }

    [Fact]
    public void Deserialize_RoundTripFillsEveryKindAlsoAfterANestedClass() {

      var serializer = new mfXmlTypedSerializer( typeof(Order) );

      var back = (Order)serializer.Deserialize( serializer.Serialize( NewOrder() ) );

      Assert.Equal( "A-17", back.Id );
      Assert.Equal( 3, back.Count );
      Assert.Equal( 2.5, back.Price );
      Assert.Equal( "en-US", back.Culture.Name );
      Assert.True( back.Paid );
      Assert.Equal( new DateTime( 2026, 12, 11, 8, 30, 5 ), back.Placed );
      Assert.Equal( Color.Blue, back.Color );
      Assert.Equal( "Kim", back.Buyer.Name );
      Assert.Equal( 2, back.Lines.Count );
      Assert.Equal( "X2", back.Lines[1].Sku );
      Assert.Equal( "n", back.Note );

      // To is an empty Customer, so its element has no children; the checks confirm the object is
      // still created and that Lines and Note after it are read.
      var shipment = new Shipment { To = new Customer(), Lines = new LineList(), Note = "n" };
      shipment.Lines.Add( new Line { Sku = "X1" } );
      serializer = new mfXmlTypedSerializer( typeof(Shipment) );

      var backShipment = (Shipment)serializer.Deserialize( serializer.Serialize( shipment ) );

      Assert.NotNull( backShipment.To );
      Assert.Equal( "X1", backShipment.Lines[0].Sku );
      Assert.Equal( "n", backShipment.Note );
    }

    [Fact]
    public void Deserialize_IgnoresTimeZoneAndKeepsDefaultsOfAbsentElements() {

      var back = (Order)new mfXmlTypedSerializer( typeof(Order) ).Deserialize(
                   C_STR_HEAD + "<Order><Placed>2026-12-11T08:30:05+02:00</Placed><Note>n</Note></Order>" );

      // The offset is dropped rather than applied, leaving the clock time unchanged.
      Assert.Equal( new DateTime( 2026, 12, 11, 8, 30, 5 ), back.Placed );
      Assert.Null( back.Id );
      Assert.Equal( Color.Red, back.Color );
      Assert.Null( back.Buyer.Name );
      Assert.Empty( back.Lines );
      Assert.Equal( "n", back.Note );

      back = (Order)new mfXmlTypedSerializer( typeof(Order) ).Deserialize(
               C_STR_HEAD + "<Order><Placed>2026-12-11T08:30:05.250Z</Placed></Order>" );

      // Fractional seconds and the Z suffix are both discarded, so the result equals the
      // whole-second value.
      Assert.Equal( new DateTime( 2026, 12, 11, 8, 30, 5 ), back.Placed );
    }

    [Fact]
    public void Deserialize_RefusesInvalidBoolDateAndRoot() {

      var serializer = new mfXmlTypedSerializer( typeof(Order) );

      // Unparseable bool and date text, and a root named after another type, each must raise
      // mfXmlException rather than leave defaults.
      Assert.Throws<mfXmlException>( () => serializer.Deserialize( C_STR_HEAD + "<Order><Paid>yes</Paid></Order>" ) );
      Assert.Throws<mfXmlException>( () => serializer.Deserialize( C_STR_HEAD + "<Order><Placed>soon</Placed></Order>" ) );
      Assert.Throws<mfXmlException>( () => serializer.Deserialize( C_STR_HEAD + "<Customer><Name>Kim</Name></Customer>" ) );
    }
  }
}
