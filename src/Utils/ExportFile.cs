using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using MelsaFen.EvraRex;

namespace TalsaVex.Utils
{
    /// <summary>
    /// One exported column: Text is the caption, BindingText the property read from each row.
    /// </summary>
    public class ExportFileData
    {
        public string Text { get; set; }
        public string BindingText { get; set; }
    }

    /// <summary>
    /// Writes Column and ItemsSource as one .xlsx sheet into the shared storage folder
    /// (Global.getResource(false)), named after the report plus the time, e.g.
    /// "RPT01_20240301093000.xlsx". Every cell is written as text.
    /// </summary>
    public class ExportFile
    {
        string namaFile;

        public List<ExportFileData> Column { get; set; } = new List<ExportFileData>();
        public IEnumerable ItemsSource { get; set; }

        public ExportFile(string nama)
        {
            namaFile = nama;
        }

        public async Task ToExcell()
        {
            try
            {
                if (!await Global.cekPermition(RFPermission.Storage))
                {
                    Global.ShowToast("Akses penyimpanan belum aktif");
                    return;
                }
                string nama = StaticItems.CekNotEmpty(namaFile) ? namaFile.Trim() : "Export";
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    nama = nama.Replace(c, '_');
                }
                string path = Path.Combine(Global.getResource(false), nama + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx");
                await Task.Run(() => TulisExcell(path));
                Global.ShowLog("Export : " + path);
                Global.ShowToast("Export tersimpan di " + path);
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Export : " + ex.Message);
                Global.ShowToast("Export gagal : " + ex.Message);
            }
        }

        void TulisExcell(string path)
        {
            using (var dokumen = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = dokumen.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                var sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                var sheetData = new SheetData();
                sheetPart.Worksheet = new Worksheet(sheetData);
                workbookPart.Workbook.AppendChild(new Sheets()).AppendChild(new Sheet
                {
                    Id = workbookPart.GetIdOfPart(sheetPart),
                    SheetId = 1,
                    Name = "Sheet1"
                });

                sheetData.AppendChild(CreateRow(Column.ConvertAll(c => c.Text)));
                if (ItemsSource != null)
                {
                    foreach (var item in ItemsSource)
                    {
                        sheetData.AppendChild(CreateRow(Column.ConvertAll(c => item.GetType().GetProperty(c.BindingText)?.GetValue(item)?.ToString())));
                    }
                }
            }
        }

        static Row CreateRow(List<string> isi)
        {
            var row = new Row();
            foreach (string teks in isi)
            {
                row.AppendChild(new Cell
                {
                    DataType = CellValues.InlineString,
                    InlineString = new InlineString(new Text(teks ?? "") { Space = SpaceProcessingModeValues.Preserve })
                });
            }
            return row;
        }
    }
}
