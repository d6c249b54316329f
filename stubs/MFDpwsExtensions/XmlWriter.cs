// Stand-in for System.Ext.Xml.XmlWriter of the .NET Micro Framework's MFDpwsExtensions assembly:
// only the members that mfXmlSerializer calls, each handed on to System.Xml.XmlWriter (UTF-8, no BOM).
using System;
using System.IO;
using System.Text;

namespace System.Ext.Xml {

  public class XmlWriter : IDisposable {

    private readonly System.Xml.XmlWriter mXmW_Writer;

    private XmlWriter(System.Xml.XmlWriter writer) {
      mXmW_Writer = writer;
    }

    public static XmlWriter Create(Stream output) {
      return new XmlWriter( System.Xml.XmlWriter.Create( output, new System.Xml.XmlWriterSettings { Encoding = new UTF8Encoding( false ) } ) );
    }

    public void WriteProcessingInstruction(string name, string text) {
      mXmW_Writer.WriteProcessingInstruction( name, text );
    }

    public void WriteStartElement(string localName) {
      mXmW_Writer.WriteStartElement( localName );
    }

    public void WriteElementString(string localName, string value) {
      mXmW_Writer.WriteElementString( localName, value );
    }

    public void WriteEndElement() {
      mXmW_Writer.WriteEndElement();
    }

    public void Flush() {
      mXmW_Writer.Flush();
    }

    public void Close() {
      mXmW_Writer.Close();
    }

    public void Dispose() {
      mXmW_Writer.Dispose();
    }
  }
}
