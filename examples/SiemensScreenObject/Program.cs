using System;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.GraphX;

namespace SiemensScreenObject
{
    /// <summary>
    /// Does the host's part: creates the MediaPlayer screen object, applies the Name=value pairs
    /// given on the command line to its properties, prints the five properties read back through
    /// it, then disposes it.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            var screenObject = new MediaPlayer();
            var properties = TypeDescriptor.GetProperties(screenObject);
            foreach (var arg in args)
            {
                var pair = arg.Split(new[] { '=' }, 2);
                var property = properties[pair[0]];
                property.SetValue(screenObject, property.Converter.ConvertFromInvariantString(pair[1]));
            }

            foreach (var name in new[] { "FileName", "PlayCount", "ShowControls", "ShowStatusBar", "ShowTracker" })
            {
                Console.WriteLine(name + " = " + properties[name].GetValue(screenObject));
            }

            var control = screenObject.Control;
            Console.WriteLine("Wrapped control: " + control.GetType().FullName);
            screenObject.Dispose();
            Console.WriteLine("Wrapped control disposed: " + control.IsDisposed);
        }
    }
}
