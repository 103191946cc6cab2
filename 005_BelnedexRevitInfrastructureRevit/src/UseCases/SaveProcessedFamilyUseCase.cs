/*
 * Produces a processed copy of a family file. Inside a transaction group it loads the family, adds
 * missing shared parameters via PrepareFamilyParametersUseCase, and saves the edited family
 * document to the temp folder. It then rolls the whole group back and returns a FamilyFileInfo for
 * the saved path.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using Belnedex.Revit.Infrastructure.Revit.Logics.Helpers;
using Belnedex.Revit.Infrastructure.Revit.Services.Family;
using Belnedex.Revit.Infrastructure.Revit.Services.FamilySymbol;
using Belnedex.Revit.Infrastructure.Revit.Services.Parameter;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Revit.UseCases
{
    /// <summary>
    /// ファミリファイルをドキュメントに読み込み、設定するパラメータのうち足りない共有パラメータを足して（PrepareFamilyParametersUseCase）、
    /// 一時フォルダに保存名（のファイル名部分）+ .rfa で保存します。読み込んだファミリはドキュメントに残しません。
    /// </summary>
    public class SaveProcessedFamilyUseCase : ISaveProcessedFamilyUseCase
    {
        private readonly Document _document;

        public SaveProcessedFamilyUseCase(Document document)
        {
            _document = document;
        }

        public FamilyFileInfo Execute(FamilyFileInfo familyFileInfo, IEnumerable<DParameter> setParameters, string saveFileName)
        {
            // GetFileName drops any directory in saveFileName, so "sub\PumpA" becomes the temp
            // folder plus "PumpA" and Extension.
            var savePath = Path.Combine(Path.GetTempPath(), Path.GetFileName(saveFileName) + FamilyFileInfo.Extension);
            // 読み込んだファミリと足したパラメータは保存するファイルのためだけのもの: グループを元に戻して、プロジェクトには残しません。
            using (var group = new TransactionGroup(_document, "加工済みファミリの保存"))
            {
                group.Start();
                var familyRepository = new FamilyRepository(_document);
                FamilyEntity family;
                using (var transaction = new Transaction(_document, "ファミリの読み込み"))
                {
                    transaction.Start();
                    family = familyRepository.Load(familyFileInfo);
                    transaction.Commit();
                }
                // When Load yields a null family, the family is found by the file name without its
                // extension.
                if (family.IsNull) family = familyRepository.FindByName(Belnedex.Revit.Domain.ValueObjects.FamilyName.Create(Path.GetFileNameWithoutExtension(familyFileInfo.FetchFilePath())));

                family = new PrepareFamilyParametersUseCase(new ExternalDefinitionRepository(_document), new FamilySymbolFinder(_document))
                    .Execute(family, setParameters.ToHashSet());

                // EditFamily opens a separate family document from the loaded family, which now
                // holds the added parameters.
                var familyDocument = _document.EditFamily(new RevitFamilyFinder(_document).FindById(family.RevitId));
                familyDocument.SaveAs(savePath, new SaveAsOptions { OverwriteExistingFile = true });
                // Close(false) closes without saving again, so the file on disk is the SaveAs
                // result.
                familyDocument.Close(false);
                group.RollBack();
            }

            return FamilyFileInfo.Create(savePath);
        }
    }
}
