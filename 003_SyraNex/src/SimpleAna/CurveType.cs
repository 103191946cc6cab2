/*
 * Sorts a curve into one of three kinds: a line, an arc, or any other shape.
 */
using SimpleAna;

namespace SimpleAna
{
    public enum CurveType
    {
        Line,Arc,Others
    }
}
