/*
 * Serializable snapshot of a weighting item; it adds the weighted N, the weighting factor and
 * which of the two was changed last.
 */
using System.Runtime.Serialization;
using Teldetix.Ntable.RecodingAndWeighting;

namespace Teldetix.Ntable.Weighting
{
    [DataContract]
    public class ItemSkeleton : BaseItemSkeleton
    {
        [DataMember]
        public double? WeightedN { get; set; }
        [DataMember]
        public double? WeightingFactor { get; set; }
        [DataMember]
        public bool WeightingFactorWasChangedLast { get; set; }
    }
}
