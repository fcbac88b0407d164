/*
 * Builds an exam-evaluation workbook in which teachers enter each student's score per question,
 * and the workbook derives totals, a grade out of 20, item statistics and histograms through Excel
 * formulas. The student and question counts are kept in two static fields, which every helper
 * reads to place cells. CreateExcel deletes any old file, then writes the score grid, the hidden
 * histogram data sheets with their charts, the statistics block and sheet protection through
 * EPPlus, and saves. Only after that package is disposed does it reopen the saved file through
 * Excel Interop to add conditional formatting. That last step therefore needs Excel installed and
 * a file already on disk.
 */
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace ClassTester
{
    public static class ToetsEvalCreator
    {
        /// <summary>
        /// Shared layout state set by CreateExcel and read by every helper for row and column
        /// positions, so it must be assigned before any helper runs.
        /// </summary>
        static int aantalStudenten = 0;
        static int aantalVragen = 0;

        /// <summary>
        /// Convenience overload for an exam in which every question is worth one point.
        /// </summary>
        public static void CreateExcel(string filename, int aantalstudentenin, int aantalvragen,string sheetname="exam eval")
        {
            List<int> gewichten = new List<int>();
            for (int i = 0; i < aantalvragen; i++)
            {
                gewichten.Add(1);
            }
            // Passing false skips the per-question histograms, since all weights are the
            // placeholder value of one.
            CreateExcel(filename, aantalstudentenin, gewichten,false, sheetname);
        }


        /// <summary>
        /// Main entry: gewichten holds the maximum score per question, so its count fixes the
        /// number of question columns. containsGewichten decides whether a small histogram is drawn
        /// for each question.
        /// </summary>
        public static void CreateExcel(string filename, int aantalstudentenin, List<int> gewichten,bool containsGewichten, string sheetname = "exam eval")
        {
            // Starts from a deleted file, so EPPlus builds a new, empty workbook rather than
            // loading an old one.
            FileInfo newFile = CreateFile(filename);

            aantalStudenten = aantalstudentenin;
            aantalVragen = gewichten.Count;


            using (ExcelPackage package = new ExcelPackage(newFile))
            {
            

            // add a new worksheet to the empty workbook
            ExcelWorksheet worksheet = package.Workbook.Worksheets.Add(sheetname);
            // Narrow default columns keep one column per question compact; column A is widened
            // separately at the end.
            worksheet.DefaultColWidth = 7;

       


            //add cells for maxscores and weightings
            CreateMainArray(worksheet, 1, 1, gewichten);

            // This is the first sheet added after the main one. The main sheet therefore stays
            // first, which AddConditionalFormatting relies on when it opens Sheets[1].
            CreateEndHistogram(package, worksheet, 1, 1);
            if (containsGewichten)
            {

                CreateAnswerHistograms(package, worksheet, gewichten, 1, 1);
            }
            
            // Row offset 5 leaves four empty rows between the last student row and the statistics
            // block, so statistics start at row aantalStudenten + 7. AddConditionalFormatting
            // repeats this offset and must stay in step with it.
            CreateStatisticsArray(worksheet, 5, 1);

            // Protection is applied after all cells exist, so only the cells marked unlocked in
            // CreateMainArray stay editable.
            SetProtection(worksheet);


            // Column A holds the labels, and AutoFit with a minimum width of 10 makes them
            // readable despite the default width of 7.
            worksheet.Column(1).AutoFit(10);
            package.Save();
            }
            // Runs after the using block has saved and released the file, because Excel must open
            // the finished file from disk.
            AddConditionalFormatting(filename, 5, 1);

        }

        /// <summary>
        /// Opens the saved workbook in Excel through Interop and adds colour rules to three
        /// statistics rows: p-waarde, RIR and Cronbach's alfa. Any exception is caught and only its
        /// message is printed, so the file is then left without formatting.
        /// </summary>
        private static void AddConditionalFormatting(string filename, int rowoffset, int colloffset)
        {

            Microsoft.Office.Interop.Excel.Application excel = new Microsoft.Office.Interop.Excel.Application();
            try
            {
                Microsoft.Office.Interop.Excel.Workbook wb = excel.Workbooks.Open(filename);
                // Sheet 1 is the evaluation sheet, because it was the first worksheet added.
                Microsoft.Office.Interop.Excel.Worksheet ws = wb.Sheets[1];

              

                // Row 2 + students + offset + 2 is the p-waarde row (with 2 students and offset 5,
                // row 11). The range covers columns B through the question columns plus the sum
                // column.
                Microsoft.Office.Interop.Excel.Range beginrange = ws.Cells[2 + aantalStudenten + rowoffset + 2, 2];
                Microsoft.Office.Interop.Excel.Range endrange = ws.Cells[2 + aantalStudenten + rowoffset + 2, 2 + aantalVragen];

                // Three rules share one range: at or above 0.85, at or below 0.25, and at or above
                // 0. The thresholds are passed as formula text.
                Microsoft.Office.Interop.Excel.FormatCondition fc1 = ws.Range[beginrange,endrange].FormatConditions.Add(Microsoft.Office.Interop.Excel.XlFormatConditionType.xlCellValue,
                Microsoft.Office.Interop.Excel.XlFormatConditionOperator.xlGreaterEqual, "0,85",
                Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                fc1.Interior.Color = 255;


                Microsoft.Office.Interop.Excel.FormatCondition fc3 = ws.Range[beginrange,endrange].FormatConditions.Add(Microsoft.Office.Interop.Excel.XlFormatConditionType.xlCellValue,
                              Microsoft.Office.Interop.Excel.XlFormatConditionOperator.xlLessEqual, "0,25",
                              Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                fc3.Interior.Color = 42495;


                Microsoft.Office.Interop.Excel.FormatCondition fc2 = ws.Range[beginrange,endrange].FormatConditions.Add(Microsoft.Office.Interop.Excel.XlFormatConditionType.xlCellValue,
               Microsoft.Office.Interop.Excel.XlFormatConditionOperator.xlGreaterEqual, "0",
               Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                fc2.Interior.Color = 3978097;

                // Start and end are the same cell: the single Cronbach's alfa value in column B,
                // nine rows below the variance row.
                Microsoft.Office.Interop.Excel.Range beginalfa = ws.Cells[2 + aantalStudenten + rowoffset + 9, 2];
                Microsoft.Office.Interop.Excel.Range endalfa = ws.Cells[2 + aantalStudenten + rowoffset + 9, 2];

                // The two alfa rules split at 0.85, so every numeric value matches exactly one of
                // them.
                Microsoft.Office.Interop.Excel.FormatCondition fc2alfa = ws.Range[beginalfa,endalfa].FormatConditions.Add(Microsoft.Office.Interop.Excel.XlFormatConditionType.xlCellValue,
             Microsoft.Office.Interop.Excel.XlFormatConditionOperator.xlGreaterEqual, "0,85",
             Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                fc2alfa.Interior.Color = 3978097;

                Microsoft.Office.Interop.Excel.FormatCondition fcalfa = ws.Range[beginalfa,endalfa].FormatConditions.Add(Microsoft.Office.Interop.Excel.XlFormatConditionType.xlCellValue,
             Microsoft.Office.Interop.Excel.XlFormatConditionOperator.xlLess, "0,85",
             Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                fcalfa.Interior.Color = 255;

                // One row below the variance row is the RIR row (with 2 students and offset 5, row
                // 10).
                Microsoft.Office.Interop.Excel.Range beginRIR = ws.Cells[2 + aantalStudenten + rowoffset + 1, 2];
                Microsoft.Office.Interop.Excel.Range endRIR = ws.Cells[2 + aantalStudenten + rowoffset + 1, 2 + aantalVragen];

                // RIR thresholds at 0.3, 0.1 and below 0.1 give three bands.
                Microsoft.Office.Interop.Excel.FormatCondition fc2rir = ws.Range[beginRIR, endRIR].FormatConditions.Add(Microsoft.Office.Interop.Excel.XlFormatConditionType.xlCellValue,
             Microsoft.Office.Interop.Excel.XlFormatConditionOperator.xlGreaterEqual, "0,3",
             Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                fc2rir.Interior.Color = 3978097;

                Microsoft.Office.Interop.Excel.FormatCondition fcrir = ws.Range[beginRIR, endRIR].FormatConditions.Add(Microsoft.Office.Interop.Excel.XlFormatConditionType.xlCellValue,
                             Microsoft.Office.Interop.Excel.XlFormatConditionOperator.xlGreaterEqual, "0,1",
                             Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                fcrir.Interior.Color = 42495;

                Microsoft.Office.Interop.Excel.FormatCondition fc3rir = ws.Range[beginRIR, endRIR].FormatConditions.Add(Microsoft.Office.Interop.Excel.XlFormatConditionType.xlCellValue,
             Microsoft.Office.Interop.Excel.XlFormatConditionOperator.xlLess, "0.1",
             Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                fc3rir.Interior.Color = 255;



                wb.Save();
                wb.Close();
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex.Message);
            }

           
        }

        /// <summary>
        /// For each question, writes the score bins 0..max into a hidden sheet and counts students
        /// per bin with a FREQUENCY array formula. It then draws a small column chart from those
        /// counts on the main sheet.
        /// </summary>
        private static void CreateAnswerHistograms(ExcelPackage package,ExcelWorksheet wsdata, List<int> gewichten, int rowoffset, int coloffset)
        {
            
                ExcelWorksheet wsdatahistogram = package.Workbook.Worksheets.Add("questionhistogramdata");
                // The sheet name is quoted because "exam eval" contains a space, which a bare
                // sheet reference would not allow.
                string refsheetname = String.Format("'{0}'!", wsdata.Name);
            
                // 1-based question number. It sets the bin column (2q), the count column (2q+1),
                // the source score column (q+1) and the vertical chart slot.
                int colingezet = 0;

            foreach (int gewicht in gewichten)
            {
                colingezet++;

                // Inclusive bound: a question worth 3 gets bins 0,1,2,3 in rows 1 to 4.
                for (int x = 0; x <= gewicht; x++)
                {
                    wsdatahistogram.Cells[1 + x, colingezet * 2].Value = x;
                }
             

                // VeryHidden keeps the helper sheet out of Excel's Unhide list. Setting it inside
                // the loop simply repeats the same value.
                wsdatahistogram.Hidden = eWorkSheetHidden.VeryHidden;
                string formula = "FREQUENCY({0}{1}:{2},{3}:{4})";
                    

                // Reads the question's column from row 3 down to row 3 + aantalStudenten. For
                // question 2 with 2 students, that is C3:C5.
                string freqformula = String.Format(formula, refsheetname, 
                               wsdata.Cells[3, 1 + colingezet].Address, wsdata.Cells[3 + aantalStudenten, 1 + colingezet].Address,
                               wsdatahistogram.Cells[1, colingezet * 2].Address,
                               wsdatahistogram.Cells[gewicht + 1, colingezet * 2].Address);
                    // The array formula fills gewicht + 1 cells next to the bins, one count for
                    // each bin value.
                    wsdatahistogram.Cells[1, 1 + colingezet * 2, gewicht + 1, 1 + colingezet * 2].CreateArrayFormula(freqformula);

                    ExcelChart chart = wsdata.Drawings.AddChart("histogram" + colingezet, eChartType.ColumnClustered);
                    // Stacks the charts ten rows apart (question 1 at row 1, question 2 at row
                    // 11), to the right of the grid at column aantalVragen + 15.
                    chart.SetPosition(1 + colingezet * 10 - 10, 0, aantalVragen + 15, 0);
                    chart.SetSize(150, 150);
                    chart.Title.Text = "Histogram vraag " + colingezet;

                    string reflocation = String.Format("'{0}'!", wsdatahistogram.Name);
                    // Series values are the count column, and x-axis labels are the bin column.
                    chart.Series.Add(reflocation + wsdatahistogram.Cells[1, 1 + colingezet * 2, gewicht + 1, 1 + colingezet * 2].Address,
                          reflocation + wsdatahistogram.Cells[1, colingezet * 2, gewicht + 1, colingezet * 2].Address);
                    // Needed because the data sheet is hidden; charts normally skip hidden cells
                    // and would otherwise show nothing.
                    chart.ShowHiddenData = true;
                    chart.Legend.Remove();

                }
            

           
        }

        /// <summary>
        /// Builds the histogram of the grade out of 20. Bins 0..20 go in column A of a hidden
        /// sheet, and FREQUENCY counts are written beside them in column B.
        /// </summary>
        private static void CreateEndHistogram(ExcelPackage package, ExcelWorksheet wsdata, int rowoffset, int coloffset)
        {
            ExcelWorksheet wsdatahistogram = package.Workbook.Worksheets.Add("endhistogramdata");

            // With FREQUENCY, a bin x counts grades above x-1 up to x, so a grade of 13.4 falls in
            // bin 14.
            for (int x = 0; x <= 20; x++)
            {
                wsdatahistogram.Cells[1 + x, 1].Value = x;
            }

            wsdatahistogram.Hidden = eWorkSheetHidden.VeryHidden;
            string refsheetname = String.Format("'{0}'!", wsdata.Name);
            string formula = "FREQUENCY({0}{1}:{2},{3}:{4})";
            // The source is the "op 20" column, 1 + aantalVragen + 2, from row 3 down to row 3 +
            // aantalStudenten.
            string freqformula = String.Format(formula, refsheetname,
                wsdata.Cells[3, 1 + aantalVragen + 2].Address, wsdata.Cells[3 + aantalStudenten, 1 + aantalVragen + 2].Address,
                wsdatahistogram.Cells[1, 1].Address,
                wsdatahistogram.Cells[21, 1].Address);
            wsdatahistogram.Cells[1, 2, 21, 2].CreateArrayFormula(freqformula);

            // The columns are hidden as well as the sheet, so ShowHiddenData below is what lets
            // the chart read them.
            wsdatahistogram.Column(2).Hidden = true;
            wsdatahistogram.Column(1).Hidden = true;

            ExcelChart chart = wsdata.Drawings.AddChart("totalhistogram", eChartType.ColumnClustered);
            // Placed one column past the grid's last column, beside the score table.
            chart.SetPosition(1, 0, aantalVragen + 4, 0);
            chart.SetSize(400, 400);
            chart.Title.Text = "Histogram eindcijfer op 20";
            string reflocation = String.Format("'{0}'!", wsdatahistogram.Name);
            chart.Series.Add(reflocation + wsdatahistogram.Cells[1, 2, 21, 2].Address, 
                             reflocation + wsdatahistogram.Cells[1, 1, 21, 1].Address);
            chart.ShowHiddenData = true;
            chart.Legend.Remove();
        }

        /// <summary>
        /// Protects the sheet without a password, while still allowing selection, sorting and
        /// formatting. Only cells explicitly unlocked elsewhere can be edited.
        /// </summary>
        private static void SetProtection(ExcelWorksheet ws)
        {
            ws.Protection.IsProtected = true;
            ws.Protection.AllowSelectLockedCells = true;
            ws.Protection.AllowSort = true;
            ws.Protection.AllowFormatCells = true;
            ws.Protection.AllowFormatColumns = true;
            ws.Protection.AllowFormatRows = true;

        }

        /// <summary>
        /// Writes one labelled statistic per row below the score grid. Columns run over the
        /// questions plus the sum and grade columns, with formulas over student rows 3 to
        /// aantalStudenten + 2. IFERROR turns errors into blanks. starthoogte counts the rows, and
        /// the p-waarde and alfa formulas depend on this exact row order.
        /// </summary>
        private static void CreateStatisticsArray(ExcelWorksheet ws, int rowoffset, int coloffset)
        {
            int starthoogte = 0;
            ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset].Value = "Variantie";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                // Row 0 holds the variances. They are used both for display and as inputs to
                // Cronbach's alfa below.
                string formule = String.Format("IFERROR(VAR({0}:{1}),\"\")", ws.Cells[3, coloffset + i].Address, ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address);
                ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset + i].CreateArrayFormula(formule);
            }

            starthoogte++;

            ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset].Value = "RIR";
            for (int i = 1; i <= aantalVragen + starthoogte; i++)
            {

                // RIR correlates each question with the total minus that question. The loop
                // reaches the sum column too, where total minus itself is all zeros, so CORREL
                // errors and the cell stays blank.
                ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset + i].CreateArrayFormula("IFERROR(CORREL("
                  + ws.Cells[3, 1 + i].Address + ":" + ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address + ",("
                  + ws.Cells[3, coloffset + aantalVragen + 1].Address + ":" + ws.Cells[3 + aantalStudenten - 1, coloffset + aantalVragen + 1].Address + ")-("
                  + ws.Cells[3, coloffset + i].Address + ":" + ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address
                  + ")),\"\")");
            }


            starthoogte++;
            ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset].Value = "p-waarde";
            for (int i = 1; i <= aantalVragen + starthoogte; i++)
            {

                // The p-value divides the gemiddelde row (row offset + 3 here, since p-waarde is
                // row 2 and gemiddelde row 5) by the max score in row 1. For the grade column, row
                // 1 holds the "op 20" label, so the result is blank.
                ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset + i].CreateArrayFormula("IFERROR("
                  + ws.Cells[2 + rowoffset + aantalStudenten + starthoogte + 3, coloffset + i].Address + "/"
                  + ws.Cells[1, coloffset + i].Address
                  + ",\"\")"
                  );
            }


            starthoogte++;

            ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset].Value = "Mediaan";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset + i].CreateArrayFormula("IFERROR(MEDIAN("
                    + ws.Cells[3, coloffset + i].Address + ":" + ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address
                    + "),\"\")");
            }

            starthoogte++;
            ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset].Value = "Modus";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset + i].CreateArrayFormula("IFERROR(MODE("
                    + ws.Cells[3, coloffset + i].Address + ":" + ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address
                    + "),\"\")");
            }
            starthoogte++;

            ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset].Value = "gemiddelde";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset + i].CreateArrayFormula("IFERROR(AVERAGE("
                    + ws.Cells[3, coloffset + i].Address + ":" + ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address
                    + "),\"\")");
            }


            starthoogte++;
            ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset].Value = "sd";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset + i].CreateArrayFormula("IFERROR(STDEV("
                    + ws.Cells[3, coloffset + i].Address + ":" + ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address
                    + "),\"\")");
            }

            starthoogte++;
            ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset].Value = "kurtosis";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset + i].CreateArrayFormula("IFERROR(KURT("
                    + ws.Cells[3, coloffset + i].Address + ":" + ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address
                    + "),\"\")");
            }

            starthoogte++;

            ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset].Value = "scheefheid";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset + i].CreateArrayFormula("IFERROR(skew("
                    + ws.Cells[3, coloffset + i].Address + ":" + ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address
                    + "),\"\")");
            }

            starthoogte++;
            ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset].Value = "Cronbach's alfa";
            // Standard alfa: k/(k-1) * (1 - sum of item variances / variance of totals). k is the
            // count of filled max-score cells in row 1. The variances come from the Variantie row,
            // with the total's variance taken from the sum column.
            string alfaformula = "IFERROR( COUNTA({0}:{1})/(COUNTA({0}:{1})-1)*(1-SUM({2}:{3})/{4})   , \"\")";
            string alfa = String.Format(alfaformula, ws.Cells[1, coloffset + 1].Address,
                ws.Cells[1, coloffset + 1 + aantalVragen - 1].Address,
                ws.Cells[2 + rowoffset + aantalStudenten, coloffset + 1].Address,
                ws.Cells[2 + rowoffset + aantalStudenten, coloffset + 1 + aantalVragen - 1].Address,
                ws.Cells[2 + rowoffset + aantalStudenten, coloffset + 1 + aantalVragen].Address                
                
                
                );


            // Alfa is a single value, written only in column B.
            ws.Cells[rowoffset + 2 + aantalStudenten + starthoogte, coloffset + 1].CreateArrayFormula(alfa);

        }

        /// <summary>
        /// Lays out the input grid. Row 1 holds the max scores per question and their sum. Row 2
        /// holds the question numbers. Below come one row per student, with editable scores
        /// defaulting to 0, a row sum, and that sum scaled to 20.
        /// </summary>
        private static void CreateMainArray(ExcelWorksheet ws, int rowoffset, int coloffset, List<int> gewichten)
        {
            ws.Cells[rowoffset, coloffset].Value = "max score";
            for (int i = 1; i <= aantalVragen; i++)
            {
                ws.Cells[rowoffset, coloffset + i].Value = gewichten[i - 1];
                // Max scores are unlocked so weights can be changed after the sheet is protected.
                ws.Cells[rowoffset, coloffset + i].Style.Locked = false;
            }
            // The total max score goes in column aantalVragen + 2. Every student's grade formula
            // divides by this cell.
            ws.Cells[rowoffset, coloffset + aantalVragen + 1].Formula = "Sum(" + ws.Cells[rowoffset, coloffset + 1].Address + ":" + ws.Cells[rowoffset, coloffset + aantalVragen].Address + ")";
            ws.Cells[rowoffset, coloffset + aantalVragen + 2].Value = "op 20";
            ws.Cells[rowoffset, coloffset + aantalVragen + 2].Style.Font.Bold = true;
            ws.Cells[rowoffset, coloffset + aantalVragen + 2].Style.Locked = true;

            var vraagnrcel = ws.Cells[rowoffset + 1, coloffset];
            vraagnrcel.Value = "Vraag nr:";
            vraagnrcel.Style.Font.Bold = true;


            for (int i = 1; i <= aantalVragen; i++)
            {
                ws.Cells[rowoffset + 1, coloffset + i].Value = i;
            }

            for (int i = 0; i < aantalStudenten; i++)
            {
                // Student labels start at "student 0" and stay editable, so real names can be
                // typed over them.
                ws.Cells[rowoffset + 2 + i, coloffset].Value = "student " + i;
                ws.Cells[rowoffset + 2 + i, coloffset].Style.Locked = false;
                // With 3 questions the row sum covers columns B to D and lands in E.
                ws.Cells[rowoffset + 2 + i, coloffset + aantalVragen + 1].Formula = "Sum(" + ws.Cells[rowoffset + 2 + i, coloffset + 1].Address + ":" + ws.Cells[rowoffset + 2 + i, coloffset + aantalVragen].Address + ")";

                for (int j = 0; j < aantalVragen; j++)
                {
                    ws.Cells[rowoffset + 2 + i, coloffset + j + 1].Value = 0;
                    ws.Cells[rowoffset + 2 + i, coloffset + j + 1].Style.Locked = false;
                }

                // Grade = row sum / total max * 20. For example, 6 of 8 points gives 15. A total
                // max of 0 makes this a division error.
                ws.Cells[rowoffset + 2 + i, coloffset + aantalVragen + 2].Formula = ws.Cells[rowoffset + 2 + i, coloffset + aantalVragen + 1].Address + "/" + ws.Cells[rowoffset, coloffset + aantalVragen + 1].Address + "*20";
                ws.Cells[rowoffset + 2 + i, coloffset + aantalVragen + 2].Style.Font.Bold = true;
            }
        }


        /// <summary>
        /// Returns a FileInfo for a path with no existing file, deleting any file already there.
        /// </summary>
        static private FileInfo CreateFile(string filename)
        {
            FileInfo newFile = new FileInfo(filename);
            if (newFile.Exists)
            {
                newFile.Delete();  
                // A new FileInfo is created because the old instance may still report the deleted
                // file through its cached state.
                newFile = new FileInfo(filename);
               
            }
            return newFile;
        }
    }
}
