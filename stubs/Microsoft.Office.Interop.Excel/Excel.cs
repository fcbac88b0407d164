// Stand-in for Excel and its interop assembly, which can't be had here. It holds only the members
// that ClassTester calls, and hands their work on to EPPlus: the saved file is opened, each added
// format condition becomes an EPPlus conditional-formatting rule on its range, and Save writes it.
using System;
using System.IO;
using OfficeOpenXml;
using OfficeOpenXml.ConditionalFormatting.Contracts;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFormatConditionType
    {
        xlCellValue = 1
    }

    public enum XlFormatConditionOperator
    {
        xlLess = 6,
        xlGreaterEqual = 7,
        xlLessEqual = 8
    }

    public class Application
    {
        public Workbooks Workbooks { get; } = new Workbooks();
    }

    public class Workbooks
    {
        public Workbook Open(string Filename)
        {
            return new Workbook(new ExcelPackage(new FileInfo(Filename)));
        }
    }

    public class Workbook
    {
        private readonly ExcelPackage package;

        internal Workbook(ExcelPackage package)
        {
            this.package = package;
            Sheets = new Sheets(package.Workbook);
        }

        public Sheets Sheets { get; }

        public void Save()
        {
            package.Save();
        }

        public void Close()
        {
            package.Dispose();
        }
    }

    public class Sheets
    {
        private readonly ExcelWorkbook workbook;

        internal Sheets(ExcelWorkbook workbook)
        {
            this.workbook = workbook;
        }

        // Excel counts sheets from 1, EPPlus 4.5 on .NET Core from 0.
        public Worksheet this[int Index] => new Worksheet(workbook.Worksheets[Index - 1]);
    }

    public class Worksheet
    {
        internal Worksheet(ExcelWorksheet sheet)
        {
            Cells = new Range(sheet.Cells);
            Range = Cells;
        }

        public Range Cells { get; }

        public Range Range { get; }
    }

    public class Range
    {
        private readonly ExcelRange cells;

        internal Range(ExcelRange cells)
        {
            this.cells = cells;
        }

        public Range this[int RowIndex, int ColumnIndex] => new Range(cells.Worksheet.Cells[RowIndex, ColumnIndex]);

        public Range this[Range Cell1, Range Cell2] => new Range(cells.Worksheet.Cells[Cell1.cells.Start.Row, Cell1.cells.Start.Column, Cell2.cells.End.Row, Cell2.cells.End.Column]);

        public FormatConditions FormatConditions => new FormatConditions(cells);
    }

    public class FormatConditions
    {
        private readonly ExcelRange cells;

        internal FormatConditions(ExcelRange cells)
        {
            this.cells = cells;
        }

        /// <summary>
        /// Only the operator and Formula1 are used here; Type, Formula2 and the other arguments are
        /// ignored, and any operator but the three below throws NotSupportedException, whereas
        /// Excel accepts every operator, such as xlBetween with Formula2.
        /// </summary>
        public FormatCondition Add(XlFormatConditionType Type, object Operator, object Formula1, object Formula2, object String, object TextOperator, object DateOperator, object ScopeType)
        {
            var formatting = cells.Worksheet.ConditionalFormatting;
            IExcelConditionalFormattingWithFormula rule;
            switch ((XlFormatConditionOperator)Operator)
            {
                case XlFormatConditionOperator.xlGreaterEqual:
                    rule = formatting.AddGreaterThanOrEqual(cells);
                    break;
                case XlFormatConditionOperator.xlLessEqual:
                    rule = formatting.AddLessThanOrEqual(cells);
                    break;
                case XlFormatConditionOperator.xlLess:
                    rule = formatting.AddLessThan(cells);
                    break;
                default:
                    throw new NotSupportedException(Operator.ToString());
            }
            // The caller writes numbers as Excel reads them in a decimal-comma locale ("0,85").
            rule.Formula = ((string)Formula1).Replace(',', '.');
            return new FormatCondition((IExcelConditionalFormattingRule)rule);
        }
    }

    public class FormatCondition
    {
        internal FormatCondition(IExcelConditionalFormattingRule rule)
        {
            Interior = new Interior(rule);
        }

        public Interior Interior { get; }
    }

    public class Interior
    {
        private readonly IExcelConditionalFormattingRule rule;

        internal Interior(IExcelConditionalFormattingRule rule)
        {
            this.rule = rule;
        }

        // Excel's colour number is BGR: 255 is red.
        public object Color
        {
            // This stub only has a setter, while Excel's Interior.Color can also be read.
            set
            {
                int bgr = Convert.ToInt32(value);
                rule.Style.Fill.BackgroundColor.Color = System.Drawing.Color.FromArgb(bgr & 0xFF, (bgr >> 8) & 0xFF, (bgr >> 16) & 0xFF);
            }
        }
    }
}
