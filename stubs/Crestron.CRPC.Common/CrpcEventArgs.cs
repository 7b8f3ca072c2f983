// Stand-in for the maker's CRPC SDK (Crestron.CRPC.Common): only what the media player library uses.
using System;
using System.Collections.Generic;

namespace Crestron.CRPC.Common
{
    /// <summary>
    /// Base of every CRPC event: the parameters travel in EventParameters.
    /// </summary>
    public class CrpcEventArgs : EventArgs
    {
        public Dictionary<string, object> EventParameters { get; } = new Dictionary<string, object>();

        public CrpcEventArgs()
        {
        }

        public CrpcEventArgs(Dictionary<string, object> dict)
        {
            foreach (var entry in dict)
            {
                EventParameters[entry.Key] = entry.Value;
            }
        }
    }

    /// <summary>
    /// Marks an interface whose members are exposed over CRPC.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface)]
    public class CrpcInterfaceAttribute : Attribute
    {
    }
}
