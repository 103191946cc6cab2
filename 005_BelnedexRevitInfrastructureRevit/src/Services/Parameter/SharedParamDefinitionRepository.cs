/*
 * Resolves a shared parameter definition by parsing the DTO's GUID and looking up the document's
 * SharedParameterElement. It then hands the Revit definition to DefinitionPool with the data type
 * mapped from the DTO's Type.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Infrastructure.Revit.Logics;
using System;

namespace Belnedex.Revit.Infrastructure.Revit.Services.Parameter
{
    /// <summary>
    /// ドキュメントにある共有パラメータ（GUID で引く）の定義を返します。無ければ null
    /// </summary>
    public class SharedParamDefinitionRepository : IParamDefinitionRepository
    {
        private readonly Document _document;

        public SharedParamDefinitionRepository(Document document)
        {
            _document = document;
        }

        public Belnedex.Revit.Domain.Entities.Definition Find(ParameterDto dto)
        {
            // An unparsable or missing GUID gives null rather than an exception.
            if (!Guid.TryParse(dto.GUID, out var guid)) return null;

            // Lookup yields null when the document has no shared parameter with this GUID, and the
            // ?. carries that through.
            var rvtDefinition = SharedParameterElement.Lookup(_document, guid)?.GetDefinition();
            if (rvtDefinition == null) return null;

            return DefinitionPool.GetOrAdd(rvtDefinition, DefinitionDataTypeMapper.ToDomainDataType(rvtDefinition, dto.Type));
        }
    }
}
