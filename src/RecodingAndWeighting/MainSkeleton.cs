/*
 * Root of the serialized tab layout that BaseMain saves and restores.
 */
using System.Runtime.Serialization;

namespace Teldetix.Ntable.RecodingAndWeighting
{
    [DataContract]
    public class MainSkeleton
    {
        [DataMember]
        public TabSkeleton[] Tabs { get; set; }
    }
}
