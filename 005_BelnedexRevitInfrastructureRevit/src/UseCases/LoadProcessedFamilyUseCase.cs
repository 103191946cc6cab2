/*
 * Loads a processed family file into the document inside a single transaction and returns the
 * resulting family entity. When the loader gives a null family, it falls back to a lookup by the
 * alias name.
 */
using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.Family;
using Belnedex.Revit.Domain.UseCases;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Infrastructure.Revit.UseCases
{
    /// <summary>
    /// 加工済みのファミリファイルを別名（ファミリ名になる）で読み込みます。別名のファイルはこの処理で作ったときだけ後で消します。
    /// 同じファミリが既にあって読み込まれなかったときは、その名前のファミリを返します。
    /// </summary>
    public class LoadProcessedFamilyUseCase : ILoadProcessedFamilyUseCase
    {
        private readonly Document _document;
        private readonly IFamilyFinder _familyFinder;
        private readonly IFamilyLoader _familyLoader;

        public LoadProcessedFamilyUseCase(Document document, IFamilyFinder familyFinder, IFamilyLoader familyLoader)
        {
            _document = document;
            _familyFinder = familyFinder;
            _familyLoader = familyLoader;
        }

        public FamilyEntity Execute(FamilyFileInfo familyFileInfo)
        {
            // The check runs before CreateNewAriasFilePath, so aliasCreated reflects the state
            // before that call. The finally block deletes the file only when it was true, and it
            // also does so when loading throws.
            var aliasCreated = !familyFileInfo.Exists();
            familyFileInfo.CreateNewAriasFilePath();
            try
            {
                FamilyEntity family;
                using (var transaction = new Transaction(_document, "加工済みファミリの読み込み"))
                {
                    transaction.Start();
                    family = _familyLoader.Load(familyFileInfo);
                    transaction.Commit();
                }
                // IsNull covers the case where no new family came back, so the existing family of
                // that alias name is returned instead.
                return family.IsNull ? _familyFinder.FindByName(FamilyName.Create(familyFileInfo.Alias)) : family;
            }
            finally
            {
                if (aliasCreated) familyFileInfo.Delete();
            }
        }
    }
}
