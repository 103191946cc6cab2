using Autodesk.Revit.DB;

namespace Belnedex.Revit.Infrastructure.Revit.Services.Family
{
    /// <summary>
    /// 読み込むファミリが既にあれば、パラメータ値ごと上書きします（共有ファミリも読み込むファミリの側）。
    /// </summary>
    public class OverwriteSharedFamilyOption : IFamilyLoadOptions
    {
        public bool OnFamilyFound(bool familyInUse, out bool overwriteParameterValues)
        {
            overwriteParameterValues = true;
            // True continues the load even when the family is in use in the project.
            return true;
        }

        public bool OnSharedFamilyFound(Autodesk.Revit.DB.Family sharedFamily, bool familyInUse, out FamilySource source, out bool overwriteParameterValues)
        {
            // Family takes the nested shared family from the file being loaded, not the copy
            // already in the project.
            source = FamilySource.Family;
            overwriteParameterValues = true;
            return true;
        }
    }
}
