/*
 * Writes each property that TypeDescriptor reports for an object to the console as a "name: value"
 * line.
 */
using System;
using System.ComponentModel;

namespace DRAVOLIA.ControlSystem.GUI.Util
{
    public static class Utils
    {

        public static void PrintProperties(Object obj)
        {
            foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(obj))
            {
                string name = descriptor.Name;
                // A property getter that throws stops the loop, and the exception reaches the
                // caller.
                object value = descriptor.GetValue(obj);
                Console.WriteLine(string.Format("{0}: {1}", name, value));
            }
        }
    }
}
