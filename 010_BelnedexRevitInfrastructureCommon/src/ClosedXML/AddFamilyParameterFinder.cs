/*
 * Opens the parameter workbook anew on every call and returns one category's rows as parameter
 * DTOs, closing the file before returning.
 */
using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.Services.Parameter;
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Belnedex.Revit.Infrastructure.Common.ClosedXML
{
    /// <summary>
    /// アセンブリの隣の Resources\AddFamilyParameters.xlsx（先頭シート、1 行目は見出し）から、カテゴリコードごとに
    /// ファミリに追加するパラメータを読みます。列は CategoryCode, Name, BIPKey, GUID, Type, Unit, Value, AddTarget の順。
    /// </summary>
    public class AddFamilyParameterFinder : IAddFamilyParameterFinder
    {
        /// <summary>
        /// Computed once from the assembly's location, so the workbook must sit in a Resources
        /// folder beside the loaded DLL.
        /// </summary>
        public static readonly string FilePath = Path.Combine(
            Path.GetDirectoryName(typeof(AddFamilyParameterFinder).Assembly.Location), "Resources", "AddFamilyParameters.xlsx");

        public IEnumerable<ParameterDto> FindByCategoryCode(int categoryCode)
        {
            using (var workbook = new XLWorkbook(FilePath))
            {
                // ToList runs inside the using block so all rows are read before disposal. The
                // code cell is trimmed and compared as text, so " 12" matches 12 but "012" does
                // not. AddTarget parsing is case-sensitive, accepts numeric text even without a
                // matching member, and gives None otherwise.
                return workbook.Worksheet(1).RowsUsed().Skip(1)
                    .Where(row => row.Cell(1).GetString().Trim() == categoryCode.ToString())
                    .Select(row => new ParameterDto
                    {
                        Name = row.Cell(2).GetString(),
                        BIPKey = row.Cell(3).GetString(),
                        GUID = row.Cell(4).GetString(),
                        Type = row.Cell(5).GetString(),
                        Unit = row.Cell(6).GetString(),
                        Value = row.Cell(7).GetString(),
                        AddTarget = Enum.TryParse(row.Cell(8).GetString(), out AddMode addMode) ? addMode : AddMode.None,
                    })
                    .ToList();
            }
        }
    }
}
