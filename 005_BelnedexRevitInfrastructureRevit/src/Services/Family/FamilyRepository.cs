using Autodesk.Revit.DB;
using Belnedex.Revit.Domain.Entities;
using Belnedex.Revit.Domain.Services.Family;
using Belnedex.Revit.Domain.ValueObjects;
using Belnedex.Revit.Infrastructure.Revit.Logics.Extensions;
using Belnedex.Revit.Infrastructure.Revit.Logics.Helpers;

namespace Belnedex.Revit.Infrastructure.Revit.Services.Family
{
    /// <summary>
    /// ドキュメントのファミリを名前・Id で探し、ファミリファイルを読み込みます。見つからないときは FamilyEntity.Null
    /// </summary>
    public class FamilyRepository : IFamilyFinder, IFamilyLoader
    {
        private readonly Document _document;

        public FamilyRepository(Document document)
        {
            _document = document;
        }

        public FamilyEntity FindByName(FamilyName familyName)
        {
            return new RevitFamilyFinder(_document).FindByName(familyName).ToDomainModel();
        }

        public FamilyEntity FindById(long revitId)
        {
            return new RevitFamilyFinder(_document).FindById(DElementId.Create(revitId)).ToDomainModel();
        }

        /// <summary>
        /// 別名のパス（FetchFilePath）のファイルを読み込むので、ファミリ名は別名になります。トランザクションの中で呼びます。
        /// 読み込まれなかった（同じものが既にある）ときは FamilyEntity.Null
        /// </summary>
        public FamilyEntity Load(FamilyFileInfo familyFileInfo)
        {
            // The bool returned by LoadFamily is not read, so whether anything loaded is judged
            // only from family.
            _document.LoadFamily(familyFileInfo.FetchFilePath(), new OverwriteSharedFamilyOption(), out Autodesk.Revit.DB.Family family);
            return family.ToDomainModel();
        }
    }
}
