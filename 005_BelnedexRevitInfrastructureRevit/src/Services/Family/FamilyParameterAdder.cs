/*
 * Adds shared parameters to a Revit family and loads it back into the project. The family is found
 * by its Revit id and opened as a family document. Each missing parameter is added inside one
 * transaction, and the family is then loaded over the project's copy and closed. Definitions come
 * from the repository by GUID, and parameters that cannot be added are logged and skipped. The
 * result is rebuilt from the reloaded family, or is the input entity when no family is found.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Infrastructure.Common.Logging;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using Belnedex.Revit.Infrastructure.Revit.Logics.Helpers;
using Belnedex.Revit.Infrastructure.Revit.Services.Parameter;
using System.Collections.Generic;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Revit.Services.Family
{
    public class FamilyParameterAdder
    {
        private readonly ExternalDefinitionRepository _repository;
        internal FamilyParameterAdder(ExternalDefinitionRepository repository)
        {
            _repository = repository;
        }

        public FamilyEntity AddParameters(FamilyEntity dFamily, IEnumerable<DSharedParameter> setParameters)
        {
            var document = _repository.GetDocument();
            var revitFamily = new RevitFamilyFinder(document).FindById(dFamily.RevitId);
            if (revitFamily == null)
            {
                return dFamily;
            }

            var familyDocument = document.EditFamily(revitFamily);
            using (var transaction = new Transaction(familyDocument, "ファミリにパラメータ追加"))
            {
                transaction.Start();
                var fManager = familyDocument.FamilyManager;
                foreach (var param in setParameters)
                {
                    // Matching is by name only, so an existing parameter with the same name but
                    // another GUID also counts as present and is skipped.
                    bool exist = fManager.Parameters.Cast<FamilyParameter>().Any(p => p.Definition.Name == param.Definition.Name);
                    if (exist) { continue; }
                    
                    var def = _repository.Find(param.GUID);
                    string strGroup = param.Definition.ParameterGroup;
                    // A group of "INVALID" becomes an empty string before it is turned into a
                    // group id.
                    if (param.Definition.ParameterGroup == "INVALID") { strGroup = ""; }
                    var gId = new ForgeTypeId(strGroup);

                    // A missing definition or an invalid group id is not fatal: the parameter is
                    // logged and the loop moves on.
                    if (def is not null && gId.IsValidObject)
                    {
                        // AddMode FamilyInstance makes an instance parameter; every other mode makes a
                        // type parameter.
                        fManager.AddParameter(def, gId, param.AddMode == Domain.Dto.AddMode.FamilyInstance);
                    }
                    else
                    {
                        AppDataLog.LogParameterAddFailure(param.Name, "ファミリへの追加に失敗.");
                    }
                }

                transaction.Commit();
            }
            //ロードしなくても上書きはできるが、ロードした方がチェックアウトの管理の面で簡潔になるので現状維持.
            var updatedFamily = familyDocument.LoadFamily(document, new OverwriteSharedFamilyOption());
            // Closing without saving works because LoadFamily has already pushed the changes into
            // the project; calling Close first would lose them.
            familyDocument.Close(false);

            return updatedFamily.ToDomainModel();
        }
    }
}
