/*
 * Resolves a built-in parameter definition for a parameter DTO. It parses the BIPKey as a
 * BuiltInParameter, then scans element types and then the other elements of the document for the
 * first one that carries that parameter. That Revit definition is turned into the shared domain
 * definition through DefinitionPool.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Services.Parameter;
using Belnedex.Revit.Infrastructure.Revit.Logics;
using System;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Revit.Services.Parameter
{
    /// <summary>
    /// 組込みパラメータ（BIPKey の名前で引く）の定義を、そのパラメータを持つドキュメントの要素から返します。
    /// 持つ要素が無ければ null
    /// </summary>
    public class BuiltinParamDefinitionRepository : IParamDefinitionRepository
    {
        private readonly Document _document;

        public BuiltinParamDefinitionRepository(Document document)
        {
            _document = document;
        }

        public Belnedex.Revit.Domain.Entities.Definition Find(ParameterDto dto)
        {
            // Enum.TryParse takes a member name or a numeric string. An unparsable or null key and
            // INVALID both give null.
            if (!Enum.TryParse(dto.BIPKey, out BuiltInParameter bip) || bip == BuiltInParameter.INVALID) return null;

            // The collectors are walked lazily: the search stops at the first element that has the parameter.
            var rvtDefinition = new FilteredElementCollector(_document).WhereElementIsElementType()
                .Concat(new FilteredElementCollector(_document).WhereElementIsNotElementType())
                .Select(e => e.get_Parameter(bip)?.Definition as InternalDefinition)
                .FirstOrDefault(d => d != null);
            if (rvtDefinition == null) return null;

            // The DTO's Type decides the domain data type, which is also part of the pool key.
            return DefinitionPool.GetOrAdd(rvtDefinition, DefinitionDataTypeMapper.ToDomainDataType(rvtDefinition, dto.Type));
        }
    }
}
