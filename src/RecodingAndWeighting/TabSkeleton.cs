/*
 * Data contracts for one tab: its column name and its items, each holding a query and a color.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace Teldetix.Ntable.RecodingAndWeighting
{
    /// <summary>
    /// These attributes let the serializer handle both concrete item types where Items declares the
    /// abstract base.
    /// </summary>
    [KnownType(typeof(Recoding.ItemSkeleton))]
    [KnownType(typeof(Weighting.ItemSkeleton))]
    [DataContract]
    public abstract class BaseItemSkeleton
    {
        [DataMember]
        public string Query { get; set; }
        [DataMember]
        public Color Color { get; set; }
    }

    [DataContract]
    public class TabSkeleton
    {
        [DataMember]
        public string ColumnName { get; set; }
        [DataMember]
        public BaseItemSkeleton[] Items { get; set; }
    }
}
