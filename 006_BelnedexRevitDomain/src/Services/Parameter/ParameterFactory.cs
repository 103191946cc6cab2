/*
 * Creates a domain parameter from a ParameterDto. The type info resolved from the dto decides
 * whether the definition is looked up in the built-in or the shared definition repository. The dto
 * value is then converted by UnitStringVOMapper into the definition's data type and wrapped in a
 * DBuiltInParameter or DSharedParameter with an unknown element id. A definition that cannot be
 * found falls through to the family-parameter case, which is not supported.
 */
using System;
using System.Text;

using Belnedex.Revit.Domain;
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Logics;
using Belnedex.Revit.Domain.Shared;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Services.Parameter
{
    public class ParameterFactory
    {
        private readonly IParamDefinitionRepository _builtinParamDefinitionRepository;
        private readonly IParamDefinitionRepository _sharedParamDefinitionRepository;

        private Belnedex.Revit.Domain.Parameter.ParameterTypeInfoResolver _typeInfoResolver;

        public ParameterFactory(
            IParamDefinitionRepository builtinParamDefinitionRepository,
            IParamDefinitionRepository sharedParamDefinitionRepository,
            Belnedex.Revit.Domain.Logics.IBIPKeyFactory bipKeyFactory)
        {
            _builtinParamDefinitionRepository = builtinParamDefinitionRepository;
            _sharedParamDefinitionRepository = sharedParamDefinitionRepository;
            _typeInfoResolver = new Belnedex.Revit.Domain.Parameter.ParameterTypeInfoResolver(bipKeyFactory);
        }

        public DParameter Create(ParameterDto dto)
        {
            // Collects the reason for a failed lookup so that the NotSupportedException thrown at
            // the end can report it.
            var sb = new StringBuilder();
            Definition? definition = null;
            ParameterTypeInfo typeInfo = _typeInfoResolver.Create(dto);

            switch (typeInfo.GetKeyType())
            {
                case ParameterKeyTypes.BuiltInParameter:
                    definition = _builtinParamDefinitionRepository.Find(dto);
                    if (definition != null)
                    {
                        // Convert can itself throw NotSupportedException when the dto's unit has
                        // no mapping for this data type.
                        ValueObjectBase value = UnitStringVOMapper.Convert(dto, definition.ParameterDataType);
                        return new DBuiltInParameter(DElementId.Unknown, definition, typeInfo, value, dto.AddTarget);
                    }
                    sb.AppendLine("組込みパラメータ定義の取得に失敗 " + dto.BIPKey);
                    // Falls through to the family-parameter case, which throws with the message
                    // built so far.
                    goto case ParameterKeyTypes.FamilyParameter;

                case ParameterKeyTypes.SharedParameter:
                    definition = _sharedParamDefinitionRepository.Find(dto);
                    if (definition != null)
                    {
                        ValueObjectBase value = UnitStringVOMapper.Convert(dto, definition.ParameterDataType);
                        return new DSharedParameter(DElementId.Unknown, definition, typeInfo, value, dto.AddTarget);
                    }
                    sb.AppendLine("共有パラメータ定義の取得に失敗.");
                    goto case ParameterKeyTypes.FamilyParameter;

                case ParameterKeyTypes.Unknown:
                default:
                    throw new ArgumentOutOfRangeException("パラメータの種類が不明です");
                case ParameterKeyTypes.FamilyParameter:
                    // When this case is reached directly for a family-parameter key, the message
                    // is empty. After a failed lookup, it holds that lookup's failure line.
                    throw new NotSupportedException(sb.ToString());
            }
        }
    }
}
