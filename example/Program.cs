/*
 * Builds a Device holding a nested Sensor, turns it into XML with a serializer bound to the Device
 * type, prints that XML, then reads it back and prints the restored fields for comparison.
 */
using System;
using mfXmlSerializer;

namespace Example {

  public enum Mode { Off, Eco, Full }

  public class Sensor {
    public string Id { get; set; }
    public double Threshold { get; set; }
  }

  public class Device {
    /// <summary>
    /// Creating the Sensor here lets Main set Sensor.Id and Threshold without a null reference.
    /// </summary>
    public Device() { Sensor = new Sensor(); }

    public string Name { get; set; }
    public int Port { get; set; }
    public bool Enabled { get; set; }
    public DateTime Installed { get; set; }
    public Mode Mode { get; set; }
    public Sensor Sensor { get; set; }
  }

  public static class Program {

    public static void Main() {

      var device = new Device { Name = "boiler", Port = 8080, Enabled = true, Installed = new DateTime( 2026, 12, 11, 8, 30, 0 ), Mode = Mode.Eco };
      device.Sensor.Id = "t1";
      device.Sensor.Threshold = 21.5;

      var serializer = new mfXmlTypedSerializer( typeof(Device) );
      string xml = serializer.Serialize( device );
      Console.WriteLine( xml );

      // The cast back to Device throws if the result is of another type.
      var back = (Device)serializer.Deserialize( xml );
      Console.WriteLine( "Name: " + back.Name + ", Port: " + back.Port + ", Enabled: " + back.Enabled );
      Console.WriteLine( "Installed: " + back.Installed.ToString( "yyyy-MM-dd HH:mm" ) + ", Mode: " + back.Mode );
      Console.WriteLine( "Sensor: " + back.Sensor.Id + " at " + back.Sensor.Threshold );
    }
  }
}
