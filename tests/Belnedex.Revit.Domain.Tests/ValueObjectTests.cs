/*
 * Checks that ParameterTypeInfo equality follows its key rather than its name.
 */
using Belnedex.Revit.Domain.ValueObjects;
using Xunit;

namespace Belnedex.Revit.Domain.Tests;

public class ValueObjectTests
{
    [Theory]
    [InlineData(-1001, null, "幅", -1001, "x", "Width", true)]
    [InlineData(-1, "6D2BB6A0-7A3A-4A55-9A3E-2F1B2C3D4E5F", "a", -1, "{6d2bb6a0-7a3a-4a55-9a3e-2f1b2c3d4e5f}", "b", true)]
    [InlineData(-1, null, "Fam", -1, null, "Fam", true)]
    [InlineData(-1001, null, "a", -1002, null, "a", false)]
    [InlineData(-1001, "6d2bb6a0-7a3a-4a55-9a3e-2f1b2c3d4e5f", "a", -1, "6d2bb6a0-7a3a-4a55-9a3e-2f1b2c3d4e5f", "a", false)]
    public void ParameterTypeInfo_EqualsByItsKey(long bip1, string? guid1, string name1, long bip2, string? guid2, string name2, bool equal)
    {
        // By the cases: a built-in key other than -1 decides equality alone, ignoring guid and
        // name. With key -1 on both sides, the guid decides, compared without regard to case or
        // braces. With neither, the name decides. Key -1001 against key -1 is unequal even when
        // both carry the same guid.
        Assert.Equal(equal, ParameterTypeInfo.Create(new BIPKey(bip1), guid1, name1) == ParameterTypeInfo.Create(new BIPKey(bip2), guid2, name2));
    }
}
