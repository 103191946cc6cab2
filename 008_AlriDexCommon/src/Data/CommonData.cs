/*
 * Data contract holding an optional sort position, an optional GUID and a private Revit relation
 * payload, and keeping any unknown members in ExtensionData.
 */
using System;
using System.CodeDom.Compiler;
using System.Runtime.Serialization;

namespace AlriDex.Common.Data
{
    [DataContract]
    public class CommonData : IExtensibleDataObject
    {
        [DataMember] public int? SortOrder { get; set; }

        [DataMember] public Guid? Guid { get; set; }

        /// <summary>
        /// Although private, the DataMember attribute means the serializer still writes and reads
        /// this property.
        /// </summary>
        [DataMember] private RevitRelationData RvtData { get; set; }

        #region [IExtensibleDataObject]
        public ExtensionDataObject ExtensionData { get; set; }
        #endregion
    }
}
