using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using OfficeOpenXml;
using OfficeOpenXml.ConditionalFormatting;
using OfficeOpenXml.ConditionalFormatting.Contracts;
using WelsaTec;
using Xunit;

namespace ToetsEvalCreator.Tests
{
    // One class, so that no two tests run at once against the creators' static counters.
    public class ToetsEvalCreatorTests
    {
        private static string NewPath()
        {
            // The Guid in "N" form is 32 hex digits with no hyphens, so each call gets a name no
            // other test uses.
            return Path.Combine(Path.GetTempPath(), "toetseval-" + Guid.NewGuid().ToString("N"));
        }

        // Both versions with maximum scores; the library adds ".xlsx", ClassTester takes the name as it is.
        private static string Create(bool classTester, string path, int students, List<int> maxScores)
        {
            if (classTester)
            {
                ClassTester.ToetsEvalCreator.CreateExcel(path + ".xlsx", students, maxScores, true);
            }
            else
            {
                WelsaTec.ToetsEvalCreator.CreateExcel(path, students, maxScores, true);
            }
            return path + ".xlsx";
        }

        [Fact]
        public void CreateExcelGivesEveryQuestionMaximumOneAndOnlyTheTotalHistogram()
        {
            string path = NewPath();
            // Here the last argument counts questions instead of listing maximum scores, so each
            // of the four question columns, B to E, should hold a maximum of 1, and there should
            // be no per-question data sheet or chart.
            WelsaTec.ToetsEvalCreator.CreateExcel(path, 3, 4);

            using (var package = new ExcelPackage(new FileInfo(path + ".xlsx")))
            {
                var ws = package.Workbook.Worksheets["exam eval"];
                Assert.Equal(new[] { 1, 1, 1, 1 }, Enumerable.Range(2, 4).Select(c => ws.Cells[1, c].GetValue<int>()));
                Assert.Equal(eWorkSheetHidden.VeryHidden, package.Workbook.Worksheets["endhistogramdata"].Hidden);
                Assert.Null(package.Workbook.Worksheets["questionhistogramdata"]);
                Assert.Equal(new[] { "totalhistogram" }, ws.Drawings.Select(d => d.Name));
            }
        }

        [Fact]
        public void CreateExcelWithMaxScoresAddsAHistogramPerQuestion()
        {
            string path = NewPath();
            // The fifth argument names the sheet, so it is looked up as "toets" and not as "exam
            // eval".
            WelsaTec.ToetsEvalCreator.CreateExcel(path, 3, new List<int> { 2, 3 }, true, "toets");

            using (var package = new ExcelPackage(new FileInfo(path + ".xlsx")))
            {
                var ws = package.Workbook.Worksheets["toets"];
                Assert.Equal(new[] { 2, 3 }, new[] { ws.Cells["B1"].GetValue<int>(), ws.Cells["C1"].GetValue<int>() });
                var data = package.Workbook.Worksheets["questionhistogramdata"];
                Assert.Equal(eWorkSheetHidden.VeryHidden, data.Hidden);
                Assert.Equal(eWorkSheetHidden.VeryHidden, package.Workbook.Worksheets["endhistogramdata"].Hidden);
                // The data sheet lists each score from 0 up to the maximum, with one question in
                // every second column: question 1, with maximum 2, fills column B with 0, 1, 2 and
                // leaves row 4 empty, and question 2 fills column D with 0 to 3.
                Assert.Equal(new[] { 0, 1, 2 }, Enumerable.Range(1, 3).Select(r => data.Cells[r, 2].GetValue<int>()));
                Assert.Null(data.Cells[4, 2].Value);
                Assert.Equal(new[] { 0, 1, 2, 3 }, Enumerable.Range(1, 4).Select(r => data.Cells[r, 4].GetValue<int>()));
                Assert.Equal(new[] { "totalhistogram", "histogram1", "histogram2" }, ws.Drawings.Select(d => d.Name));
            }
        }

        [Fact]
        public void AddConditionalFormattingAddsATwoColourScale()
        {
            string path = NewPath();
            WelsaTec.ToetsEvalCreator.CreateExcel(path, 3, 2);
            using (var package = new ExcelPackage(new FileInfo(path + ".xlsx")))
            {
                package.Workbook.Worksheets["exam eval"].AddConditionalFormatting("B12:C12", "FFFF0000", "FF00FF00");
                package.Save();
            }

            using (var package = new ExcelPackage(new FileInfo(path + ".xlsx")))
            {
                // Assert.Single returns the rule and fails if there is any other, which also shows
                // that the created workbook carried no rule of its own.
                var rule = Assert.Single(package.Workbook.Worksheets["exam eval"].ConditionalFormatting);
                Assert.Equal(eExcelConditionalFormattingRuleType.TwoColorScale, rule.Type);
                Assert.Equal("B12:C12", rule.Address.Address);
                // EPPlus 4.5 leaves LowValue and HighValue empty on reading, so the colours come from the rule's XML.
                Assert.Equal(new[] { "FFFF0000", "FF00FF00" }, rule.Node.FirstChild.ChildNodes.Cast<XmlElement>().Where(e => e.LocalName == "color").Select(e => e.GetAttribute("rgb")));
                // The rule must stand before the sheet's drawing, or Excel drops it on repair.
                Assert.NotNull(rule.Node.ParentNode.SelectSingleNode("following-sibling::*[local-name()='drawing']"));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GradeAndStatisticsFollowTheScoresAndOnlyInputsStayUnlocked(bool classTester)
        {
            // Four students fill rows 3 to 6, with maxima 2 and 4 in B1 and C1, which puts the
            // total in column D and the grade in column E.
            string path = Create(classTester, NewPath(), 4, new List<int> { 2, 4 });

            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                var ws = package.Workbook.Worksheets["exam eval"];
                int[,] scores = { { 2, 3 }, { 1, 4 }, { 0, 1 }, { 2, 2 } };
                for (int student = 0; student < 4; student++)
                {
                    ws.Cells[3 + student, 2].Value = scores[student, 0];
                    ws.Cells[3 + student, 3].Value = scores[student, 1];
                }
                // EPPlus evaluates the formulas the creator wrote against the scores just entered.
                ws.Calculate();

                // Grade: total / total maximum * 20.
                Assert.Equal(5.0 / 6 * 20, ws.Cells["E3"].GetValue<double>(), 9);
                // Variantie at row students+7: question 1 and the total.
                Assert.Equal("Variantie", ws.Cells["A11"].Value);
                // This is the sample variance, divided by n - 1: question 1 scores 2, 1, 0, 2 have
                // mean 1.25 and squared deviations summing to 2.75, and 2.75 / 3 = 11/12.
                Assert.Equal(11.0 / 12, ws.Cells["B11"].GetValue<double>(), 9);
                // The totals 5, 5, 1, 4 have mean 3.75 and squared deviations summing to 10.75,
                // and 10.75 / 3 = 43/12.
                Assert.Equal(43.0 / 12, ws.Cells["D11"].GetValue<double>(), 9);
                // p-value: the "gemiddelde" row over the maximum, 2.5 / 4.
                Assert.Equal("p-waarde", ws.Cells["A13"].Value);
                Assert.Equal(0.625, ws.Cells["C13"].GetValue<double>(), 9);
                // Cronbach's alpha over the variance row: 2 * (1 - (11/12 + 20/12) / (43/12)).
                Assert.Equal("Cronbach's alfa", ws.Cells["A20"].Value);
                // Question 2 scores 3, 4, 1, 2 give 5 / 3 = 20/12, and with two questions the
                // factor k / (k - 1) is 2.
                Assert.Equal(24.0 / 43, ws.Cells["B20"].GetValue<double>(), 9);

                Assert.True(ws.Protection.IsProtected);
                // Only the inputs stay editable: the maximum scores in row 1 and, going by the
                // first and last student rows, the names in column A and the scores.
                Assert.All(new[] { "B1", "C1", "A3", "A6", "B3", "C6" }, a => Assert.False(ws.Cells[a].Style.Locked, a));
                Assert.All(new[] { "D1", "D3", "E3", "B11", "B20" }, a => Assert.True(ws.Cells[a].Style.Locked, a));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AnExistingFileIsReplaced(bool classTester)
        {
            string path = NewPath();
            Create(classTester, path, 2, new List<int> { 1 });
            Create(classTester, path, 3, new List<int> { 5, 5 });

            using (var package = new ExcelPackage(new FileInfo(path + ".xlsx")))
            {
                var ws = package.Workbook.Worksheets["exam eval"];
                Assert.Equal(5, ws.Cells["C1"].GetValue<int>());
                // Row 5 is the third student, labelled from 0, and it exists only in the second
                // run's three-student layout.
                Assert.Equal("student 2", ws.Cells["A5"].Value);
            }
        }

        [Fact]
        public void ClassTesterColoursThePValueRirAndAlphaRows()
        {
            string path = NewPath() + ".xlsx";
            // With three students and three questions, the p-value row is 12, the row the test
            // calls Rir is 11 and Cronbach's alpha is 19. Columns B to E span the questions and
            // the total.
            ClassTester.ToetsEvalCreator.CreateExcel(path, 3, new List<int> { 2, 3, 1 }, true);

            using (var package = new ExcelPackage(new FileInfo(path)))
            {
                var ws = package.Workbook.Worksheets["exam eval"];
                Assert.Equal(eWorkSheetHidden.VeryHidden, package.Workbook.Worksheets["endhistogramdata"].Hidden);
                Assert.Equal(eWorkSheetHidden.VeryHidden, package.Workbook.Worksheets["questionhistogramdata"].Hidden);
                Assert.Equal(new[] { "totalhistogram", "histogram1", "histogram2", "histogram3" }, ws.Drawings.Select(d => d.Name));
                // The rules are listed by priority, and where several matching rules set the fill,
                // Excel shows the higher one. A p-value of 0.9 meets the 0.85 and 0 rules and
                // takes the 0.85 fill, 0.2 takes the 0.25 fill over the 0 one, and 0.5 meets only
                // the 0 rule.
                Assert.Equal(new[]
                {
                    "B12:E12 GreaterThanOrEqual 0.85 FFFF0000",
                    "B12:E12 LessThanOrEqual 0.25 FFFFA500",
                    "B12:E12 GreaterThanOrEqual 0 FF71B33C",
                    "B19 GreaterThanOrEqual 0.85 FF71B33C",
                    "B19 LessThan 0.85 FFFF0000",
                    "B11:E11 GreaterThanOrEqual 0.3 FF71B33C",
                    "B11:E11 GreaterThanOrEqual 0.1 FFFFA500",
                    "B11:E11 LessThan 0.1 FFFF0000",
                }, ws.ConditionalFormatting.OrderBy(r => r.Priority).Select(r => r.Address.Address + " " + r.Type + " "
                    + ((IExcelConditionalFormattingWithFormula)r).Formula + " " + r.Style.Fill.BackgroundColor.Color.Value.ToArgb().ToString("X8")));
            }
        }
    }
}
