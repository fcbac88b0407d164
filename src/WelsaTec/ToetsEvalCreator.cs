/*
 * Builds an Excel exam-evaluation workbook with EPPlus. It creates a protected score sheet where
 * the maximum score per question and each student's scores are entered, with per-student totals, a
 * grade out of 20 and statistics rows below. Column charts are fed by very-hidden helper sheets.
 * CreateExcel stores the student and question counts in static fields and the layout helpers
 * compute every address from them, so those fields must be set first. The helpers also share a
 * fixed layout: max scores in row 1, question numbers in row 2, students from row 3. Extension
 * methods at the end write conditional-formatting XML straight into a worksheet's XML.
 */
using System.Collections.Generic;
using OfficeOpenXml;
using System.IO;
using System.Xml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Drawing;
using OfficeOpenXml.Drawing.Chart;
using OfficeOpenXml.Style.XmlAccess;

namespace WelsaTec
{
    public static class ToetsEvalCreator
    {
        /// <summary>
        /// Set by CreateExcel before the layout helpers run, so they always hold the counts of the
        /// workbook currently being built.
        /// </summary>
        private static int aantalStudenten = 0;
        private static int aantalVragen = 0;

        /// <summary>
        /// Gives every question a weight of 1 and passes containsGewichten as false, so no
        /// per-question histograms are drawn; with aantalvragen 0 the sheet has no question
        /// columns.
        /// </summary>
        public static void CreateExcel(string filename, int aantalstudentenin, int aantalvragen, string sheetname = "exam eval")
        {
            List<int> gewichten = new List<int>();
            for (int i = 0; i < aantalvragen; i++)
            {
                gewichten.Add(1);
            }
            CreateExcel(filename, aantalstudentenin, gewichten, false, sheetname);
        }


        /// <summary>
        /// Writes filename plus .xlsx, replacing any existing file; containsGewichten only decides
        /// whether per-question histograms are added.
        /// </summary>
        public static void CreateExcel(string filename, int aantalstudentenin, List<int> gewichten, bool containsGewichten, string sheetname = "exam eval")
        {
            FileInfo newFile = CreateFile(filename);

            aantalStudenten = aantalstudentenin;

            // The length of the weight list, not a separate argument, fixes the number of question
            // columns.
            aantalVragen = gewichten.Count;
            using (ExcelPackage package = new ExcelPackage(newFile))
            {

                ExcelWorksheet ws = package.Workbook.Worksheets.Add(sheetname);
                ws.DefaultColWidth = 7;
                // The main array comes first because the histogram and statistics formulas point
                // into its columns; SetProtection runs after every editable cell has been
                // unlocked.
                CreateMainArray(ws, 1, 1, gewichten);
                CreateEndHistogram(package, ws, 1, 1);
                if (containsGewichten)
                {
                    CreateAnswerHistograms(package, ws, gewichten, 1, 1);
                }
                // With rowoffset 5 the first statistics row is 7 + aantalStudenten, so rows 3 +
                // aantalStudenten to 6 + aantalStudenten stay empty between the students and the
                // statistics.
                CreateStatisticsArray(ws, 5, 1);
                SetProtection(ws);
                // AutoFit with a minimum of 10 widens the label column beyond the default width of
                // 7.
                ws.Column(1).AutoFit(10);

                package.Save();
            }
        }

        /// <summary>
        /// For question j, column 2j of the helper sheet holds bins 0 to its max score and column
        /// 2j+1 counts how many students got each score; a small chart plots counts against bins.
        /// Example: question 2 with weight 3 puts bins 0,1,2,3 in D1:D4 and counts in E1:E4.
        /// </summary>
        private static void CreateAnswerHistograms(ExcelPackage package, ExcelWorksheet wsdata, List<int> gewichten, int rowoffset, int coloffset)
        {
            ExcelWorksheet workwsdata = package.Workbook.Worksheets.Add("questionhistogramdata");

            string wsdataname = "'" + wsdata.Name + "'" + "!";
            int antwoordi = 0;
            foreach (int gewicht in gewichten)
            {
                antwoordi++;
                for (int i = 0; i <= gewicht; i++)
                {
                    workwsdata.Cells[1 + i, antwoordi * 2].Value = i;
                }
                workwsdata.Hidden = OfficeOpenXml.eWorkSheetHidden.VeryHidden;

                string formula = "FREQUENCY({0}{1}:{2},{3}:{4})";

                // The data is column 1 + j of the score sheet from row 3, where students begin;
                // quoting the sheet name keeps names with spaces, like the default exam eval,
                // valid in the formula.
                string freqformula = string.Format(formula, wsdataname, wsdata.Cells[3, 1 + antwoordi].Address, wsdata.Cells[3 + aantalStudenten, 1 + antwoordi].Address, workwsdata.Cells[1, antwoordi * 2].Address, workwsdata.Cells[gewicht + 1, antwoordi * 2].Address);
                // FREQUENCY returns an array, so it is written as one array formula spanning one
                // cell per bin.
                workwsdata.Cells[1, 1 + antwoordi * 2, gewicht + 1, 1 + antwoordi * 2].CreateArrayFormula(freqformula);

                ExcelChart chart = wsdata.Drawings.AddChart("histogram" + antwoordi, eChartType.ColumnClustered);
                // Charts sit far right of the grade column and are stacked ten rows apart,
                // question j starting at row index 10j - 9.
                chart.SetPosition(1 + antwoordi * 10 - 10, 0, aantalVragen + 15, 0);
                chart.SetSize(150, 150);
                chart.Title.Text = "Histogram vraag " + antwoordi;
                string workwsdataname = "'" + workwsdata.Name + "'" + "!";
                chart.Series.Add(workwsdataname + workwsdata.Cells[1, 1 + antwoordi * 2, gewicht + 1, 1 + antwoordi * 2].Address, workwsdataname + workwsdata.Cells[1, antwoordi * 2, gewicht + 1, antwoordi * 2].Address);
                // Without ShowHiddenData Excel does not plot values from hidden sheets or cells
                // and the chart would be empty.
                chart.ShowHiddenData = true;
                chart.Legend.Remove();
            }
        }

        /// <summary>
        /// Counts the op 20 grades (column aantalVragen + 3) into bins 0 to 20 on a very-hidden
        /// helper sheet and draws one large chart beside the score table.
        /// </summary>
        private static void CreateEndHistogram(ExcelPackage package, ExcelWorksheet wsdata, int rowoffset, int coloffset)
        {
            ExcelWorksheet workwsdata = package.Workbook.Worksheets.Add("endhistogramdata");

            // One bin per whole grade; FREQUENCY counts a grade in the first bin not below it, so
            // 13.5 and 14 both land in bin 14.
            for (int i = 0; i <= 20; i++)
            {
                workwsdata.Cells[1 + i, 1].Value = i;
            }
            workwsdata.Hidden = OfficeOpenXml.eWorkSheetHidden.VeryHidden;

            string formula = "FREQUENCY({0}{1}:{2},{3}:{4})";
            string wsdataname = "'" + wsdata.Name + "'" + "!";
            string freqformula = string.Format(formula, wsdataname, wsdata.Cells[3, 1 + aantalVragen + 2].Address, wsdata.Cells[3 + aantalStudenten, 1 + aantalVragen + 2].Address, workwsdata.Cells[1, 1].Address, workwsdata.Cells[21, 1].Address);
            // Counts fill B1:B21 beside the bins in A1:A21; the series below uses B as values and
            // A as category labels.
            workwsdata.Cells[1, 2, 21, 2].CreateArrayFormula(freqformula);
            workwsdata.Column(2).Hidden = true;
            workwsdata.Column(1).Hidden = true;
            ExcelChart chart = wsdata.Drawings.AddChart("totalhistogram", eChartType.ColumnClustered);
            chart.SetPosition(1, 0, aantalVragen + 4, 0);
            chart.SetSize(400, 400);
            chart.Title.Text = "Histogram eindcijfer op 20";
            string workwsdataname = "'" + workwsdata.Name + "'" + "!";
            chart.Series.Add(workwsdataname + workwsdata.Cells[1, 2, 21, 2].Address, workwsdataname + workwsdata.Cells[1, 1, 21, 1].Address);
            chart.ShowHiddenData = true;
            chart.Legend.Remove();
        }

        /// <summary>
        /// Only cells whose Locked flag CreateMainArray cleared stay editable: max scores, student
        /// labels and scores. Sorting and formatting remain allowed.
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
        /// Each statistic gets one labelled row, computed over rows 3 to 2 + aantalStudenten of the
        /// question, total and grade columns. totalrows places the next row. The p-waarde and
        /// Cronbach formulas reach the gemiddelde and Variantie rows by fixed offsets, so the row
        /// order must not change.
        /// </summary>
        private static void CreateStatisticsArray(ExcelWorksheet ws, int rowoffset, int coloffset)
        {
            //variantie
            int totalrows = 0;
            ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset].Value = "Variantie";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                // IFERROR turns the error VAR gives for fewer than two numbers into an empty cell;
                // the later statistics follow the same pattern.
                string variantieformula = string.Format("IFERROR(VAR({0}:{1}),\"\")", ws.Cells[3, coloffset + i].Address, ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address);
                ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset + i].CreateArrayFormula(variantieformula);
            }

            //RIR
            totalrows++;
            ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset].Value = "RIR";
            // totalrows is 1 here, so the loop covers each question plus the total column.
            for (int i = 1; i <= aantalVragen + totalrows; i++)
            {
                // Item-rest correlation: each question's scores are correlated with the total
                // minus that question. The range subtraction only works element-wise inside an
                // array formula. For the total column the rest is all zeros, so CORREL fails and
                // the cell is blank.
                ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset + i].CreateArrayFormula("IFERROR(CORREL(" +
                     ws.Cells[3, 1 + i].Address + ":" +
                     ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address + "," +
                     "(" + ws.Cells[3, coloffset + aantalVragen + 1].Address + ":" +
                     ws.Cells[3 + aantalStudenten - 1, coloffset + aantalVragen + 1].Address + ")" + "-" +
                     "(" + ws.Cells[3, coloffset + i].Address + ":" +
                     ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address + "))" + ",\"\")");
            }

            //p waarde
            totalrows++;
            ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset].Value = "p-waarde";
            for (int i = 1; i <= aantalVragen + totalrows; i++)
            {
                // Average divided by max score; the row three below is gemiddelde and row 1 holds
                // the max. Example: an average of 1.5 on a question worth 2 gives 0.75. For the
                // grade column row 1 holds the text op 20, so that cell is blank.
                ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset + i].CreateArrayFormula("IFERROR(" + ws.Cells[2 + rowoffset + aantalStudenten + totalrows + 3, coloffset + i].Address + "/" + ws.Cells[1, coloffset + i].Address + ",\"\")");
            }

            //mediaan
            totalrows++;
            ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset].Value = "Mediaan";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset + i].CreateArrayFormula("IFERROR(MEDIAN(" +
                    ws.Cells[3, coloffset + i].Address + ":" +
                    ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address + "),\"\")");
            }

            //Modus
            totalrows++;
            ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset].Value = "Modus";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                // MODE fails when no value repeats, which shows as a blank cell.
                ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset + i].CreateArrayFormula("IFERROR(MODE(" +
                    ws.Cells[3, coloffset + i].Address + ":" +
                    ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address + "),\"\")");
            }

            //average
            totalrows++;
            ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset].Value = "gemiddelde";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset + i].CreateArrayFormula("IFERROR(AVERAGE(" +
                    ws.Cells[3, coloffset + i].Address + ":" +
                    ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address + "),\"\")");
            }

            //standard deviatie
            totalrows++;
            ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset].Value = "sd";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset + i].CreateArrayFormula("IFERROR(STDEV(" +
                    ws.Cells[3, coloffset + i].Address + ":" +
                    ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address + "),\"\")");
            }

            //kurtosis

            totalrows++;
            ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset].Value = "kurtosis";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                // KURT needs at least four values and SKEW at least three; with fewer students
                // these cells stay blank.
                ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset + i].CreateArrayFormula("IFERROR(KURT(" +
                    ws.Cells[3, coloffset + i].Address + ":" +
                    ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address + "),\"\")");
            }

            //Scheefheid

            totalrows++;
            ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset].Value = "scheefheid";
            for (int i = 1; i <= aantalVragen + 2; i++)
            {
                ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset + i].CreateArrayFormula("IFERROR(skew(" +
                    ws.Cells[3, coloffset + i].Address + ":" +
                    ws.Cells[3 + aantalStudenten - 1, coloffset + i].Address + "),\"\")");
            }

            //Cronbachs alfa
            totalrows++;
            ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset].Value = "Cronbach's alfa";
            // Alpha = k/(k-1)*(1 - sum of question variances / variance of the total). Here k is
            // the number of filled max-score cells in row 1, and the variances come from the
            // Variantie row, 2 + rowoffset + aantalStudenten. Example: k 4, summed variance 2 and
            // total variance 5 give 4/3*0.6 = 0.8. With one question k-1 is zero and the cell is
            // blank.
            var cronbachformula = string.Format("IFERROR( COUNTA({0}:{1})/(COUNTA({0}:{1})-1)*(1-SUM({2}:{3})/{4})" +
                "   , \"\")",
                ws.Cells[1, coloffset + 1].Address,
                ws.Cells[1, coloffset + 1 + aantalVragen - 1].Address,
                ws.Cells[2 + rowoffset + aantalStudenten, coloffset + 1].Address,
                ws.Cells[2 + rowoffset + aantalStudenten, coloffset + 1 + aantalVragen - 1].Address,
                ws.Cells[2 + rowoffset + aantalStudenten, coloffset + 1 + aantalVragen].Address);
            ws.Cells[rowoffset + 2 + aantalStudenten + totalrows, coloffset + 1].CreateArrayFormula(cronbachformula);
        }

        /// <summary>
        /// Row rowoffset holds the editable max scores, their sum and the op 20 header, and the
        /// next row numbers the questions. Each student row from rowoffset + 2 has editable scores
        /// starting at 0, a SUM total and the grade scaled to 20.
        /// </summary>
        private static void CreateMainArray(ExcelWorksheet ws, int rowoffset, int coloffset, List<int> gewichten)
        {
            //gewichten
            ws.Cells[rowoffset, coloffset].Value = "max score";
            for (int i = 1; i <= aantalVragen; i++)
            {
                ws.Cells[rowoffset, coloffset + i].Value = gewichten[i - 1];
                // Clearing Locked keeps the cell editable after SetProtection; cells left locked
                // cannot be changed.
                ws.Cells[rowoffset, coloffset + i].Style.Locked = false;
            }
            // This sum of max scores, in column aantalVragen + 2, is the divisor for every
            // student's grade.
            ws.Cells[rowoffset, coloffset + aantalVragen + 1].Formula = "Sum(" + ws.Cells[rowoffset, coloffset + 1].Address + ":" + ws.Cells[rowoffset, coloffset + aantalVragen].Address + ")";
            ws.Cells[rowoffset, coloffset + aantalVragen + 2].Value = "op 20";
            ws.Cells[rowoffset, coloffset + aantalVragen + 2].Style.Font.Bold = true;
            ws.Cells[rowoffset, coloffset + aantalVragen + 2].Style.Locked = true;

            //vraag nr
            ExcelRange vraagnrcel = ws.Cells[rowoffset + 1, coloffset];
            vraagnrcel.Value = "Vraag nr:";
            vraagnrcel.Style.Font.Bold = true;


            for (int questionnr = 1; questionnr <= aantalVragen; questionnr++)
            {
                ws.Cells[rowoffset + 1, coloffset + questionnr].Value = questionnr;
            }

            //scoring van de studenten

            for (int studentnr = 0; studentnr < aantalStudenten; studentnr++)
            {
                // Labels count from 0 and stay editable so real names can replace them.
                ws.Cells[rowoffset + 2 + studentnr, coloffset].Value = "student " + studentnr;
                ws.Cells[rowoffset + 2 + studentnr, coloffset].Style.Locked = false;

                //optellen uitslag en in laatste kolom zetten coloffset tot aantalvragen, nu totale kolom
                ws.Cells[rowoffset + 2 + studentnr, coloffset + aantalVragen + 1].Formula = "Sum(" + ws.Cells[rowoffset + 2 + studentnr, coloffset + 1].Address + ":" + ws.Cells[rowoffset + 2 + studentnr, coloffset + aantalVragen].Address + ")";
                for (int vraagnr = 0; vraagnr < aantalVragen; vraagnr++)
                {
                    ws.Cells[rowoffset + 2 + studentnr, coloffset + vraagnr + 1].Value = 0;
                    ws.Cells[rowoffset + 2 + studentnr, coloffset + vraagnr + 1].Style.Locked = false;
                }
                // Grade = total / max total * 20; a total of 7 out of a maximum of 10 gives 14.
                ws.Cells[rowoffset + 2 + studentnr, coloffset + aantalVragen + 2].Formula = ws.Cells[rowoffset + 2 + studentnr, coloffset + aantalVragen + 1].Address + "/" + ws.Cells[rowoffset, coloffset + aantalVragen + 1].Address + "*20";
                ws.Cells[rowoffset + 2 + studentnr, coloffset + aantalVragen + 2].Style.Font.Bold = true;
            }
        }

        /// <summary>
        /// Deleting an existing file makes ExcelPackage start an empty workbook instead of loading
        /// the old one with its sheets.
        /// </summary>
        private static FileInfo CreateFile(string filename)
        {
            // file is created
            FileInfo newFile = new FileInfo(filename + ".xlsx");
            if (newFile.Exists)
            {
                newFile.Delete();  // ensures we create a new workbook
                // A new FileInfo is taken because FileInfo caches state, and the old instance
                // could still report the file as existing.
                newFile = new FileInfo(filename + ".xlsx");
            }
            return newFile;
        }

        /// <summary>
        /// Adds a two-colour scale to the cells in inSqref by writing XML into the worksheet: the
        /// lowest value gets inColor1, the highest inColor2, and values between are blended. The
        /// colours go into the rgb attributes as given, and each rule gets priority 1.
        /// </summary>
        public static void AddConditionalFormatting(this ExcelWorksheet inWorksheet, string inSqref, string inColor1, string inColor2)
        {
            //Code for AddColorConditionalFormatting Extention Function
            XmlDocument xml = inWorksheet.WorksheetXml;
            XmlElement worksheetTag = xml.DocumentElement;

            //AllCells present the conditional color scale
            XmlElement conditionalFormattingTag = xml.CreateElement("conditionalFormatting", worksheetTag.NamespaceURI);
            AddAttribute(conditionalFormattingTag, "sqref", inSqref);

            //cfRule 
            XmlElement cfRuleTag = xml.CreateElement("cfRule", worksheetTag.NamespaceURI);
            AddAttribute(cfRuleTag, "type", "colorScale");
            AddAttribute(cfRuleTag, "priority", "1");

            //colorScale
            XmlElement colorScaleTag = xml.CreateElement("colorScale", worksheetTag.NamespaceURI);


            //cfvo min, max                          
            XmlElement cfvoTag = xml.CreateElement("cfvo", worksheetTag.NamespaceURI);
            AddAttribute(cfvoTag, "type", "min");
            colorScaleTag.AppendChild(cfvoTag);

            cfvoTag = xml.CreateElement("cfvo", worksheetTag.NamespaceURI);
            AddAttribute(cfvoTag, "type", "max");
            colorScaleTag.AppendChild(cfvoTag);
            //Color specifics - Add color component to element

            XmlElement colorTag = xml.CreateElement("color", worksheetTag.NamespaceURI);
            AddAttribute(colorTag, "rgb", inColor1);
            colorScaleTag.AppendChild(colorTag);

            colorTag = xml.CreateElement("color", worksheetTag.NamespaceURI);
            AddAttribute(colorTag, "rgb", inColor2);
            colorScaleTag.AppendChild(colorTag);


            //Append color scale to rule element and conditional formatting element and main root element.
            cfRuleTag.AppendChild(colorScaleTag);
            // The insertion point is the last child whose name appears in the list. Spaces pad
            // both the list and the name, so only whole names match. Listing conditionalFormatting
            // itself puts a new rule after the existing ones.
            conditionalFormattingTag.AppendChild(cfRuleTag);

            // The schema puts conditionalFormatting after sheetData, protection, merged cells and
            // earlier rules, and before pageMargins, headerFooter, drawing and the rest.
            worksheetTag.InsertAfter(conditionalFormattingTag, worksheetTag.SelectSingleNode("*[contains(' sheetData sheetCalcPr sheetProtection protectedRanges scenarios autoFilter sortState dataConsolidate customSheetViews mergeCells phoneticPr conditionalFormatting ', concat(' ', local-name(), ' '))][last()]"));
        }

        /// <summary>
        /// The numeric value becomes the rule's dxfId, an index into the workbook's differential
        /// formats. Each name gives its fill only if the styles hold matching formats at indices 0,
        /// 1 and 2.
        /// </summary>
        private enum FillChoice
        {
            Orange = 0,
            Red = 1,
            Green = 2
        }

        /// <summary>
        /// Adds a cellIs lessThan rule: cells in inSqref below minValue, which is written as
        /// formula text, get the format chosen by fillChoice. The element is appended as the
        /// worksheet's last child rather than placed by schema order.
        /// </summary>
        private static void AddMinConditionalFormatting(this ExcelWorksheet inWorksheet, string inSqref, string minValue, FillChoice fillChoice)
        {
            //Code for AddColorConditionalFormatting Extention Function
            XmlDocument xml = inWorksheet.WorksheetXml;
            XmlElement worksheetTag = xml.DocumentElement;

            //AllCells present the conditional color scale
            XmlElement conditionalFormattingTag = xml.CreateElement("conditionalFormatting", worksheetTag.NamespaceURI);

            conditionalFormattingTag.AddAttribute("sqref", inSqref);

            //cfRule 
            XmlElement cfRuleTag = xml.CreateElement("cfRule", worksheetTag.NamespaceURI);
            cfRuleTag.AddAttribute("type", "cellIs");
            cfRuleTag.AddAttribute("priority", "1");
            cfRuleTag.AddAttribute("operator", "lessThan");
            cfRuleTag.AddAttribute("dxfId", ((int)fillChoice).ToString());

            XmlElement formulaTag = xml.CreateElement("formula", worksheetTag.NamespaceURI);

            formulaTag.InnerText = minValue;
            cfRuleTag.AppendChild(formulaTag);

            conditionalFormattingTag.AppendChild(cfRuleTag);

            worksheetTag.InsertAfter(conditionalFormattingTag, worksheetTag.LastChild);
        }

        /// <summary>
        /// The attribute is created through the element's owner document with no namespace;
        /// SetAttributeNode replaces any attribute of the same name instead of adding a second one.
        /// </summary>
        public static void AddAttribute(this XmlElement inXmlElement, string inAttributeName, string inAttributeValue)
        {
            XmlAttribute attribute = inXmlElement.OwnerDocument.CreateAttribute(inAttributeName);
            attribute.Value = inAttributeValue;
            inXmlElement.SetAttributeNode(attribute);
        }
    }


}
