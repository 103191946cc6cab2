/*
 * Writes a temporary data file and checks which rows CsvUtility.TryLoad returns from it.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace PeldaTo.Tests
{
    public class CsvUtilityTests
    {
        [Fact]
        public void ReadsRowsFromTheFourthLineAfterIndexesSkippingCommentsAndBlankRows()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");
            // Per the expected result, nothing up to "skipped,row" is data. From "1,one" on, lines
            // starting with ';', blank lines and the rows "2," and "3" are dropped, while
            // "4,four,extra" keeps all three values.
            File.WriteAllLines(path, new[]
            {
                "; heading", "a,b,c", "Indexes,0,1", "Types,x,y", "Names,x,y", "skipped,row",
                "1,one", "; comment,x", "", "2,", "3", "4,four,extra",
            });
            try
            {
                var rows = CsvUtility.TryLoad(path, typeof(CsvUtility).Assembly, 0);

                Assert.Equal(new[] { "1|one", "4|four|extra" }, rows.Select(r => string.Join("|", r.Values)));
                // A path that does not exist yields null rather than an exception.
                Assert.Null(CsvUtility.TryLoad(path + ".missing", typeof(CsvUtility).Assembly, 0));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
