/*
 * Data contract tying an item to Revit elements: a primary element and document ID pair, a list of
 * further pairs, optional index and order values and one arbitrary object, with unknown members
 * kept in ExtensionData.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AlriDex.Common.Data
{
    [DataContract]
    public class RevitRelationData : IExtensibleDataObject
    {
        /// <summary>
        /// This class has no DataContract attribute, so DataContractSerializer treats it as a plain
        /// type and serializes its public read-write properties.
        /// </summary>
        public class RvtIdContainer
        {
            public string ElementUid { get; set; }
            public string DocUid { get; set; }
        }

        [DataMember]
        public RvtIdContainer Rvt_PrimaryId { get; set; }

        [DataMember]
        public List<RvtIdContainer> Rvt_Ids { get; set; }        // ElementIds

        [DataMember]
        public int? Rvt_Index { get; set; }

        [DataMember]
        public int? Rvt_Order { get; set; }

        [DataMember]
        public object Rvt_Obj { get; set; }
        #region [IExtensibleDataObject]
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion
    }
}
