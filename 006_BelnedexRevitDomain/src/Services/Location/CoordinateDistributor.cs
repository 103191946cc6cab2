/*
 * Spreads a number of points evenly over a rectangle by choosing a grid of cells whose shape
 * follows the rectangle's aspect ratio. Each cell's centre is returned as an offset from a 2D base
 * point. GetRowCount picks the column and row counts. DistributeXYEvenly fills cells row by row
 * when there are at least as many columns as rows, and column by column otherwise.
 */
using System;
using System.Collections.Generic;

using Belnedex.Revit.Domain.Dto;
using Belnedex.Revit.Domain.ValueObjects;

namespace Belnedex.Revit.Domain.Services.Location
{
    public static class CoordinateDistributor
    {
        /// <summary>
        /// 指定された矩形内にユニットを均等に配置するグリッドを計算し、各ユニットの中心位置の座標のリストを返します。
        /// </summary>
        /// <param name="rectangle"></param>
        /// <param name="count">配置するユニットの総数</param>
        public static IList<Coordinate> DistributeXYEvenly(Coordinate basePointXY, Rectangle rectangle, int count)
        {
            basePointXY = basePointXY.As2D;
            var result = new List<Coordinate>();
            if (count <= 0) return result;

            // BoundingBoxの幅と高さ
            double width = rectangle.LengthX.InMillimeters;
            double height = rectangle.LengthY.InMillimeters;

            // 行・列に配分（最も均等なグリッドを算出）
            (int cols, int rows) = GetRowCount(width, height, count);

            // 各セルの幅と高さ
            double cellWidth = width / cols;
            double cellHeight = height / rows;

            // グリッド配置
            for (int i = 0; i < count; i++)
            {
                // i / cols and i / rows are integer divisions. For example, 2000 x 1000 mm with 5
                // units gives 3 columns and 2 rows of 666.7 x 500 mm cells, and unit 3 lands in
                // column 0, row 1, at (333.3, 750).
                double xIndex = cols >= rows ? i % cols : i / rows;
                double yIndex = cols >= rows ? i / cols : i % rows;

                double x = (xIndex + 0.5) * cellWidth;
                double y = (yIndex + 0.5) * cellHeight;

                result.Add(basePointXY.Shifted(new Dimension(x, DimensionUnit.Millimeter), new Dimension(y, DimensionUnit.Millimeter), null));
            }

            return result;
        }

        /// <summary>
        /// X長さY長さから均等に分配出来る行数と列数を取得します。
        /// </summary>
        /// <param name="unitCount"></param>
        private static (int, int) GetRowCount(double xLength, double yLength, int unitCount)
        {
            var optCols = Math.Sqrt(unitCount * xLength / yLength);
            var optrows = Math.Sqrt(unitCount * yLength / xLength);
            // A very narrow rectangle gives a single column or row. For example, 100 x 1000 with 2
            // units yields optCols of about 0.45 and so returns (1, 2).
            if (optCols < 1) { return (1, unitCount); }
            if (optrows < 1) { return (unitCount, 1); }
            var cols = (int)Math.Round(optCols);
            var rows = (int)Math.Round(optrows);
            if ((cols * rows) >= unitCount)
            {
                return (cols, rows);
            }
            // When the rounded grid is too small, the side with the larger fractional part grows
            // by one, or further if needed to hold every unit.
            if ((optCols % 1) >= (optrows % 1))
            {
                // For example, 5 units in a square give 2.24 for each side, which rounds to 2 x 2
                // = 4. The fractions tie, so columns grow to max(3, ceil(5/2) = 3), giving (3, 2).
                return (Math.Max(cols + 1, (unitCount + rows - 1) / rows), rows);
            }
            return (cols, Math.Max(rows + 1, (unitCount + cols - 1) / cols));
        }
    }
}
