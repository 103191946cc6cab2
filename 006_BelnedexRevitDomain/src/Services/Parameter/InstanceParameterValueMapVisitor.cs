/*
 * Builds the value map to write onto a family instance. The constructor keeps the non-virtual
 * parameters whose add mode is FamilyInstance. Each visited parameter whose definition id and
 * built-in or shared kind match one of them removes that entry and stores its value under the
 * visited parameter's Revit id. Reading ValueMap afterwards reports a leftover parameter through
 * the optional error callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Belnedex.Revit.Domain.Entities;

namespace Belnedex.Revit.Domain.Services.Parameter
{
    public class InstanceParameterValueMapVisitor : IParameterVisitor
    {
        private readonly Action<string>? _onError;
        private readonly FamilyInstanceValueMap _valueMap;
        private readonly ISet<DParameter> _uncheckedInstParameters;

        public InstanceParameterValueMapVisitor(ISet<DParameter> instParameters, Action<string>? onError = null)
        {
            _onError = onError;
            _valueMap = new(null);
            _uncheckedInstParameters = instParameters
                .Where(p => !p.Definition.IsVirtual)
                .Where(p => p.AddMode == Dto.AddMode.FamilyInstance)
                .ToHashSet();
        }

        public FamilyInstanceValueMap ValueMap
        {
            get
            {
                // Only the first unmatched parameter is reported.
                if (_uncheckedInstParameters.Count > 0)
                {
                    var item = _uncheckedInstParameters.First();
                    const string Messege = "セット対象のパラメータがシンボルにない: ";
                    _onError?.Invoke(Messege + item.Name);
                }
                return _valueMap;
            }
        }

        public void Visit(DBuiltInParameter parameter)
        {
            var current = _uncheckedInstParameters
                .FirstOrDefault(p => p.Definition.Id == parameter.Definition.Id);
            // A shared entry with the same definition id does not match a built-in visit, and the
            // reverse is also true.
            if(current is DBuiltInParameter p)
            {
                _uncheckedInstParameters.Remove(current);
                // The key is the id of the parameter found on the element, while the value comes
                // from the requested parameter.
                _valueMap[parameter.RevitId.Value] = p.Value;
            }

        }

        public void Visit(DSharedParameter parameter)
        {
            var current = _uncheckedInstParameters
                .FirstOrDefault(p => p.Definition.Id == parameter.Definition.Id);

            if (current is DSharedParameter p)
            {
                _uncheckedInstParameters.Remove(current);
                _valueMap[parameter.RevitId.Value] = p.Value;
            }
        }
    }
}
