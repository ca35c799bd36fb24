/*
 * Static helper hub shared by the whole app. It holds in-memory caches and flags as public static
 * lists and fields that any page can read or overwrite, along with helpers for text, numbers,
 * dates and phone numbers. It also runs access checks against Items_ModulAkses and the logged-in
 * staff member, shows dialogs and launches phone or WhatsApp, keeps small text files under the
 * folder returned by Global.getResource(false), and reads device info. Most methods catch every
 * exception and return a fallback ("", false, the input unchanged, or a default message) instead
 * of throwing. The access and error-message lookups therefore return nothing useful until
 * Items_ModulAkses has been filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using MelsaFen;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TalsaVex
{
    public static class StaticItems
    {
        /// <summary>
        /// Alphabetical list of place names, all "Kab" (regency) entries first and then all "Kota"
        /// (city) entries; this class never reads it.
        /// </summary>
        public static List<string> listKota = new List<string> {
            "Kab Bangkalan"
            ,"Kab Banyuwangi"
            ,"Kab Blitar"
            ,"Kab Bojonegoro"
            ,"Kab Bondowoso"
            ,"Kab Gresik"
            ,"Kab Jember"
            ,"Kab Jombang"
            ,"Kab Kediri"
            ,"Kab Lamongan"
            ,"Kab Lumajang"
            ,"Kab Madiun"
            ,"Kab Magetan"
            ,"Kab Malang"
            ,"Kab Mojokerto"
            ,"Kab Nganjuk"
            ,"Kab Ngawi"
            ,"Kab Pacitan"
            ,"Kab Pamekasan"
            ,"Kab Pasuruan"
            ,"Kab Ponorogo"
            ,"Kab Probolinggo"
            ,"Kab Sampang"
            ,"Kab Sidoarjo"
            ,"Kab Situbondo"
            ,"Kab Sumenep"
            ,"Kab Trenggalek"
            ,"Kab Tuban"
            ,"Kab Tulungagung"
            ,"Kota Batu"
            ,"Kota Blitar"
            ,"Kota Kediri"
            ,"Kota Madiun"
            ,"Kota Malang"
            ,"Kota Mojokerto"
            ,"Kota Pasuruan"
            ,"Kota Probolinggo"
            ,"Kota Surabaya"
        };
        /// <summary>
        /// Shared mutable caches with no locking; nothing here reloads them. Items_ModulAkses feeds
        /// hasAkses, valueAkses and the error-message lookup. Items_SettingReport,
        /// Items_ActionADD_Jawaban and Items_StaffAktif grow through the Set* methods below.
        /// </summary>
        public static List<Pertanyaan> Items_soal = new List<Pertanyaan>();
        public static List<Jawaban> Items_Status = new List<Jawaban>();
        public static List<ModulAkses> Items_ModulAkses = new List<ModulAkses>();
        public static List<Jawaban> Items_ModelUnit = new List<Jawaban>();
        public static List<ModulAkses> Items_Menu = new List<ModulAkses>();
        public static List<ModelUmum> Items_statusFU = new List<ModelUmum>();
        public static List<ModelUmum> Items_KetFU = new List<ModelUmum>();
        public static List<Jawaban> Items_WilayahSTNK = new List<Jawaban>();
        public static List<ModelUmum> Items_SettingReport = new List<ModelUmum>();
        public static List<MasterReport> Items_MasterReport = new List<MasterReport>();
        public static List<MasterReport> Items_MasterReminder = new List<MasterReport>();
        public static List<Jawaban> Items_ActionADD_Jawaban = new List<Jawaban>();
        public static List<ModelUmum> Items_StaffAktif = new List<ModelUmum>();

        /// <summary>
        /// untuk menandai ketika ada halaman yang perlu di reload
        /// </summary>
        public static bool refreshDataReport { get; set; } = false;

        //ini untuk memuat notif harus mengarah ke halaman apa
        public static int idLoadPageNotif { get; set; }=0;

        public static bool adaCustBaru = false;
        public static bool adaFolllowUpBaru = false;
        public static bool adaPenagihanBaru = false;
        public static bool adaPerubahanDetailCust = false;
        public static bool canUpdateDetail = false;
        public static bool canShowPhoneAddress = false;
        public static bool adaBookingBaru = false;
        public static bool selesaiLoadMenu = false;
        public static bool adaEditUnitCust = false;
        public static bool adaSuksesEditService = false;
        public static bool dapatUbahPlaningSPK = false;
        public static bool isAksesLokal = false;
        public static bool isFromLogout = false;


        public static string kodeMasterReport { get; set; } = "";

        /// <summary>
        /// Defaults until set from outside; deviceDPI is the divisor used by toDPI, so at 1 pixel
        /// values pass through unchanged.
        /// </summary>
        public static double deviceHeight = 480d;
        public static double deviceWidth = 360d;
        public static double deviceDPI = 1d;
        public static string kodeDataApps { get; set; } = "";
        public static string kodeCustomerDiskon = "";
        public static string kodeMasterChat = "";
        public static string kodeMasterChatStaff = "";
        public static string loadDBFormIzin = "";

        /// <summary>
        /// Converts a pixel value to density-independent units by dividing by deviceDPI and
        /// truncating toward zero, e.g. 300 px at DPI 2.5 gives 120 and 301 px at DPI 2 gives 150.
        /// </summary>
        public static int toDPI(float pixelValue)
        {

            return (int)(pixelValue / deviceDPI);
        }

        /// <summary>
        /// cek apakah teks tidak kosong
        /// </summary>
        /// <param name="kata"></param>
        /// <returns></returns>
        public static bool CekNotEmpty(this string kata)
        {
            // Extension method: true only when kata has at least one non-whitespace character, so
            // null, "" and "   " all give false.
            return (!string.IsNullOrEmpty(kata) && !string.IsNullOrWhiteSpace(kata) && !kata.Replace(" ","").Equals("")) ? true : false;
        }

        /// <summary>
        /// untuk mencegah apabila teks kosong, otomatis akan ditukar dengan string kosong
        /// </summary>
        /// <param name="kata"></param>
        /// <returns></returns>
        public static string getDataText(string kata)
        {
            // Normalises null, empty and whitespace-only text to "" and returns any other text as
            // it is, surrounding spaces included.
            if (string.IsNullOrEmpty(kata) || string.IsNullOrWhiteSpace(kata))
            {
                return "";
            }
            return kata;
        }

        /// <summary>
        /// untuk membuat format angka menjadi 2 digit
        /// </summary>
        /// <param name="angka"></param>
        /// <returns></returns>
        public static string duaDigit(int angka)
        {
            // Left-pads with a single "0" below 10, e.g. 7 gives "07" and 12 gives "12"; used for
            // date and time parts.
            return angka >= 10 ? angka.ToString() : "0" + angka.ToString();
        }

        /// <summary>
        /// untuk memformat tanggal sesuai yang diinputkan di format, format 17-11-2019 12:07:04.837
        /// </summary>
        /// <param name="tanggal"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string formatDate(string tanggal, string format = "yyyy-MM-dd HH:mm")
        {
            try
            {
                // Parses with the current culture; if parsing fails the original text is returned
                // unchanged rather than an error.
                tanggal = DateTime.Parse(tanggal).ToString(format);
            }
            catch { }
            return tanggal;
        }

        /// <summary>
        /// untuk memformat number phone  kedalam format lokal maupun internasional,
        /// format 0==indonesia format 620=international
        /// default format=0
        /// </summary>
        /// <param name="number"></param>
        /// <param name="format"></param>
        /// <returns></returns>
        public static string formatPhone(string number, string format = "0")
        {
            try
            {
                // Strips every non-digit and marks the start with "#". The replaces then rewrite
                // only the leading prefix, because once "#" is consumed the later ones no longer
                // match. With format "0", "+62 812-345" becomes "#62812345" and then "0812345";
                // "812345" becomes "0812345" by the "#8" rule. With format "62", "0812345" becomes
                // "62812345". A null number throws inside Regex.Replace and is returned as null.
                number = "#" + System.Text.RegularExpressions.Regex.Replace(number, "[^\\d]", string.Empty);
                number = number.Replace("#62", format);
                number = number.Replace("#0", format);
                number = number.Replace("#8", format + "8");
                number = number.Replace("#", format);
            }
            catch { }

            return number;
        }


        /// <summary>
        /// untuk menampilkan dialog dalam bentuk Actionsheet, berisi pilihan untuk menghubungi nomor lewat Phone maupun WhatsApp
        /// </summary>
        /// <param name="number"></param>
        public static async void CallNumber(string number, string source = "")
        {
            try
            {
                // CekNotEmpty guards against null and blank numbers, which get an alert instead of
                // the action sheet.
                if (CekNotEmpty(number))
                {
                    // Cancel and None are null, so dismissing the sheet returns null and the
                    // method ends without logging or dialling.
                    var actionSheet = await App.Current.MainPage.DisplayActionSheet("Call Number", null, null, "Phone", "WhatsApp");
                    if (actionSheet != null)
                    {
                        try
                        {
                           // The call is logged to the ADDLOGCALL endpoint before dialling, with
                           // the raw number, the caller-supplied source, the chosen channel and
                           // the logged-in staff code.
                           var param = new Dictionary<string, string>()
                                        {
                                            { "params[0]", number },
                                            { "params[1]", source },
                                            { "params[2]", actionSheet },
                                            { "params[3]", MelsaFen.App.StaffLogin.KodeStaff }

                                        };
                            // The outcome is read from the shared WebService.pesan rather than
                            // from respon. Any failure here is caught by the inner catch, so the
                            // dial still happens.
                            var respon = await WebService.PostApiLoad<ResponseMain>("ADDLOGCALL", param, false);
                            if (!WebService.pesan.ToLower().Equals("success"))
                            {
                                ShowMessage("Info", "Gagal Menyimpan Log Panggilan");
                            }
                        }
                        catch { }

                        // Phone dialling uses the local "0" prefix, while WhatsApp needs the
                        // country prefix "62" with no plus sign.
                        if (actionSheet.ToLower().Equals("phone"))
                        {
                            await ExecuteUri(new Uri("tel:" + formatPhone(number)));
                        }
                        else if (actionSheet.ToLower().Equals("whatsapp"))
                        {
                            number = formatPhone(number, "62");
                            await ExecuteUri(new Uri("whatsapp://send?phone=" + number));
                        }
                    }
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Info", "Number is Null", "OK");
                }
            }
            catch { }
        }


        /// <summary>
        /// untuk membuka aplikasi lain berdasarkan uri yang diinputkan, misalnya uri panggilan telepon atau WhatsApp.
        /// </summary>
        /// <param name="uri"></param>
        /// <returns></returns>
        public static async Task ExecuteUri(Uri uri)
        {
            try
            {
                // Launcher.OpenAsync hands the URI to whatever app handles the tel: or whatsapp:
                // scheme. Any failure, such as no handler being installed, ends in a generic info
                // message rather than an exception.
                await Launcher.OpenAsync(uri);
            }
            catch
            {
                ShowMessage("Info", "Aplikasi belum terinstall atau Ada kesalahan format data");
            }
        }

        /// <summary>
        /// membandingkan data dengan string tanda petik tunggal ('), Cek Petik akan mengantikan data yang ada string tersebut dengan tanda dua petik tunggal, apabila data tidak ada pengecualian pesan error akan mengembalikan nilai kosong.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string CekPetik(string data)
        {
            try
            {
                // Doubles each single quote so the text can sit inside a single-quoted SQL
                // literal, e.g. it's becomes it''s. Null and whitespace-only input become "".
                return (!string.IsNullOrEmpty(data) && !string.IsNullOrWhiteSpace(data)) ? data.Replace("'", "''") : "";
            }
            catch { return ""; }
        }

        /// <summary>
        /// memformat angka dengan titik sebagai pemisah ribuan dan koma sebagai pemisah desimal
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string Separator(string data)
        {
            string hasil = data;
            try
            {
                Double num = Convert.ToDouble(data);
                // Formats with "." grouping and "," decimals, e.g. 1234567.5 becomes "1.234.567,5"
                // when the current culture reads "." as the decimal point. Because every
                // placeholder is "#", a value of 0 formats as an empty string. Text that cannot be
                // converted is returned as it is.
                hasil = num.ToString("###,###,###,###.###", new System.Globalization.NumberFormatInfo
                { NumberGroupSeparator = ".", NumberDecimalSeparator = "," });
            }
            catch { }

            return hasil;
        }

        /// <summary>
        /// CekEntrysNotEmpty Digunakan saat Akan Melakukan Submit Data
        /// fungsinya untuk memastikan bahwa fild entry yang berbentuk form entry tidak boleh Kosong 
        /// </summary>
        /// <param name="entrys"></param>
        /// <returns></returns>
        public static bool CekEntrysNotEmpty(params Entry[] entrys)
        {
            try
            {
                // Starts at true, so an empty argument list passes. A single blank entry turns the
                // result false for good.
                bool status = true;
                foreach (Entry en in entrys)
                {
                    // Every entry is still read after a failure. A null entry throws, which the
                    // catch turns into false.
                    status = (status) && CekNotEmpty(en.Text);
                }
                return status;
            }
            catch { }
            return false;
        }


        public static bool hasAkses(string modul)
        {
            try
            {
                // A row matches when its Kode equals modul ignoring case and its Jabatan equals
                // the logged-in staff's Jabatan or is the wildcard "%". The first match in list
                // order wins.
                var akses = (from p in Items_ModulAkses
                             where p.Kode.ToUpper() == modul.ToUpper() &&
                             (p.Jabatan.ToUpper() == MelsaFen.App.staffLogin?.Jabatan?.ToUpper() || p.Jabatan == "%")
                             select p)
                             .FirstOrDefault();
                Global.ShowLog("akses:" + akses.Keterangan);
                // Access is granted when the matched row has a non-blank Kode. Any exception
                // during the lookup or the log call is swallowed and gives false.
                return !string.IsNullOrWhiteSpace(akses.Kode);
            }
            catch { }
            return false;
        }

        public static string valueAkses(string modul, int idx = 4)
        {
            string val = "";
            try
            {
                var akses = (from p in Items_ModulAkses
                             where p.Kode.ToUpper() == modul.ToUpper() &&
                             (p.Jabatan.ToUpper() == MelsaFen.App.staffLogin?.Jabatan?.ToUpper() || p.Jabatan == "%")
                             select p)
                             .FirstOrDefault();
                Global.ShowLog("akses:" + akses.Keterangan);
                // idx picks the field to return: 4 NamaJabatan, 3 Jabatan, 2 Keterangan, 1 Kode.
                // Any other idx, or any exception, leaves "".
                if (idx == 4)
                {
                    val = akses.NamaJabatan;
                }
                else if (idx == 3)
                {
                    val = akses.Jabatan;
                }
                else if (idx == 2)
                {
                    val = akses.Keterangan;
                }
                else if (idx == 1)
                {
                    val = akses.Kode;
                }
            }
            catch { }
            return val;
        }


        public static string getErrMessage(string text, int tipe = 0, string message = "Some Proses Failed, Please Submit again!")
        {
            try
            {
                // The message table is rebuilt from Items_ModulAkses on every call, so changes to
                // that list take effect at once.
                var akses = getListErrMessage();
                foreach (ModelUmum item in akses)
                {
                    // With tipe 1, a code found anywhere inside text matches. Otherwise text must
                    // equal the code exactly. The first matching entry wins, and the default
                    // message is returned when none match.
                    if (tipe == 1 && text.Contains(item.Kode))
                    {
                        return item.Keterangan;
                    }
                    else
                    {
                        if (item.Kode.Equals(text)) return item.Keterangan;
                    }
                }
            }
            catch { }
            return message;
        }


        public static List<ModelUmum> getListErrMessage()
        {
            var result = new List<ModelUmum>();

            try
            {
                // Error messages share the access list and are told apart by NamaJabatan
                // "ERRMESSAGE" in any case. Their Kode and Keterangan are copied into fresh
                // ModelUmum objects.
                var lisMessageError = Items_ModulAkses.Where(arg => arg.NamaJabatan.ToUpper() == "ERRMESSAGE").ToList();
                foreach (ModulAkses item in lisMessageError)
                {
                    result.Add(new ModelUmum { Kode = item.Kode, Keterangan = item.Keterangan });
                }

            }
            catch { }
            return result;
        }


        /// <summary>
        /// Untuk Mendapatkan  JABATAN  Staff Seperti sales,Sales Supervisor,hos,admin.Staff. 
        /// Data Code diambil dari nilai jabatan Staff
        /// </summary>
        /// <param name="listAkses"></param>
        /// <returns></returns>
        public static bool ActionBtnAkses(string listAkses)
        {
            bool status = false;
            try
            {
                // Both sides are compared in lowercase, e.g. "Sales#S001" grants access to a staff
                // member whose Jabatan is "SALES" or whose KodeStaff is "s001".
                listAkses = listAkses.ToLower();
                string data = MelsaFen.App.StaffLogin?.Jabatan?.ToLower();
                string staffNo = MelsaFen.App.StaffLogin?.KodeStaff?.ToLower();

                // In a "#" list only exact Jabatan or staff-code entries count; the "%" wildcard
                // is honoured only when it is the whole string. A null listAkses throws and gives
                // false.
                if (listAkses.Contains("#"))
                {
                    var ids = listAkses.Split("#");
                    foreach (string s in ids)
                    {
                        if (s.Equals(data) || s.Equals(staffNo)){
                            status = true;
                            break;
                        }
                        
                    }
                }
                else if (listAkses.Equals("%") || listAkses.Equals(data) || listAkses.Equals(staffNo))
                {
                    status = true;
                }
                else
                {
                    status = false;
                }
              
            }
            catch { }
            return status;
        }

        /// <summary>
        /// mengatur agar deviceID user tersimpan di daftar deviceID pada file lokal
        /// </summary>
        /// <returns></returns>
        public static List<string> CekListDeviceID()
        {
            List<string> listDeviceID = new List<string>();
            try
            {
                string label = "ksmsales.id";
                // The file holds device IDs joined by "#". The "file tidak ada" sentinel from
                // ReadFromFile means the file does not exist yet.
                string result = ReadFromFile(label);
                string deviceId = TalsaVex.Global.DeviceID;
                // The stored IDs are kept in file order, and the current device ID is appended
                // only if no stored entry matches it ignoring case. For example, "A#B" read on
                // device "c" gives the list A, B, c.
                if (!result.Equals("file tidak ada"))
                {
                    bool sudahAda = false;
                    var data = result.Split("#");
                    foreach (string item in data)
                    {
                        listDeviceID.Add(item);
                        if (item.ToUpper().Equals(deviceId.ToUpper()))
                        {
                            sudahAda = true;

                        }
                    }

                    if (!sudahAda)
                    {
                        listDeviceID.Add(deviceId);
                    }

                }
                else
                {
                    listDeviceID.Add(deviceId);
                }

                if (listDeviceID.Count > 0)
                {
                    // The list is always written back, creating the file on first use. It is
                    // returned whether or not the write succeeds.
                    var isidata = string.Join("#", listDeviceID);
                    SaveToFile(label, isidata);
                }
            }
            catch { }

            return listDeviceID;
        }

        public static string getEnvironment()
        {
            // Root folder for every file helper below; all names passed to them are relative to
            // it.
            return Global.getResource(false);
        }

        public static void CreateDirektori(string nama)
        {
            string root = getEnvironment();
            var mypath = System.IO.Path.Combine(root, nama);
            try
            {
                // Creates the folder under the root only when it is missing. Creation errors are
                // ignored.
                if (!System.IO.Directory.Exists(mypath))
                {
                    System.IO.Directory.CreateDirectory(mypath);
                }

            }
            catch { }
        }
        public static void SaveToTXT(string namafile, string isi)
        {
            try
            {
                var root = getEnvironment();
                // Appends ".txt" to the name, unlike SaveToFile. An existing file is overwritten,
                // and errors are only logged.
                var path = System.IO.Path.Combine(root, namafile + ".txt");
                System.IO.File.WriteAllText(path, isi);
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Simpan file : " + ex.Message);
            }
        }
        public static void SaveToFile(string namafile, string isi)
        {
            try
            {
                var root = getEnvironment();
                // Writes under the exact name given, overwriting any existing file. Errors are
                // only logged.
                var path = System.IO.Path.Combine(root, namafile);
                System.IO.File.WriteAllText(path, isi);
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Simpan file : " + ex.Message);
            }
        }

        public static string ReadFromFile(string namafile)
        {
            try
            {
                string result;
                string appData = getEnvironment();
                string path = System.IO.Path.Combine(appData, namafile);
                // Callers tell outcomes apart by sentinel text: the file content, "file tidak ada"
                // when the file is missing, or "error" when reading throws.
                if (System.IO.File.Exists(path))
                {
                    result = System.IO.File.ReadAllText(path);
                    return result;
                }
                else
                {
                    System.Console.WriteLine("file tidak ada");
                }
                return "file tidak ada";
            }
            catch
            {
                return "error";
            }
        }
        public static bool FileExist(string label)
        {
            try
            {
                var root = getEnvironment();
                string path = System.IO.Path.Combine(root, label);
                // Any exception while building the path or checking it is reported as false.
                return System.IO.File.Exists(path);
            }
            catch
            {
                return false;
            }
        }
        public static void DeleteFile(string namafile)
        {
            try
            {
                var root = getEnvironment();
                string path = System.IO.Path.Combine(root, namafile);
                if (System.IO.File.Exists(path))
                {
                    // A missing file is skipped, and delete errors are ignored.
                    System.IO.File.Delete(path);
                }
            }
            catch { }
        }

        public static List<ModelUmum> GetReportSetting(string kode, int isMaster = 1)
        {
            List<ModelUmum> result = new List<ModelUmum>();
            try
            {
                foreach (ModelUmum  item in StaticItems.Items_SettingReport)
                {
                    // Matches on KodeLinked, trimmed and ignoring case. IsMaster is stored as text
                    // and compared with the number's string form, so isMaster 1 matches "1" or " 1
                    // " (header rows) and 0 matches detail rows.
                    if (item.KodeLinked.ToLower().Trim().Equals(kode.ToLower().Trim()))
                    {
                        //IsMaster==1 berarti header  bernilai=0 detail Report 
                        if (item.IsMaster.ToLower().Trim().Equals(isMaster.ToString()))
                        {
                            result.Add(item);
                        }
                          
                    }

                }
            }
            catch {}

            return result;
        }

        public static void SetReportSetting(ModelUmum setting)
        {
            try
            {
                // Keyed on Kode, trimmed and ignoring case: the first setting added for a code is
                // kept and later ones with the same code are ignored, not merged.
                bool suda = false;
                foreach (var item in StaticItems.Items_SettingReport)
                {
                    if (item.Kode.ToLower().Trim().Equals(setting.Kode.ToLower().Trim()))
                    {
                        suda = true;
                        break;
                    }

                }
                if(!suda)
                {
                    StaticItems.Items_SettingReport.Add(setting);
                }
            }
            catch {  }

          
        }

        public static List<Jawaban> GetReportDataInput(string kode)
        {
            List<Jawaban> result = new List<Jawaban>();
            try
            {
                foreach (Jawaban item in StaticItems.Items_ActionADD_Jawaban)
                {
                    // Returns the Items_ActionADD_Jawaban entries whose KodePertanyaan matches
                    // kode, trimmed and ignoring case, in list order.
                    if (item.KodePertanyaan.ToLower().Trim().Equals(kode.ToLower().Trim()))
                    {
                        result.Add(item);
                    }

                }
            }
            catch { }

            return result;
        }

        public static void SetReportDataInput(Jawaban setting)
        {
            try
            {
                // Same first-wins rule as SetReportSetting: an entry whose Kode is already present
                // is not added again or updated.
                bool suda = false;
                foreach (var item in StaticItems.Items_ActionADD_Jawaban)
                {
                    if (item.Kode.ToLower().Trim().Equals(setting.Kode.ToLower().Trim()))
                    {
                        suda = true;
                        break;
                    }

                }
                if (!suda)
                {
                    StaticItems.Items_ActionADD_Jawaban.Add(setting);
                }
            }
            catch { }


        }


        public static void SetDataStaffChat(ModelUmum staff)
        {
            try
            {
                // Adds a staff entry to Items_StaffAktif only if no entry with the same Kode,
                // trimmed and ignoring case, is already there.
                bool suda = false;
                foreach (var item in StaticItems.Items_StaffAktif)
                {
                    if (item.Kode.ToLower().Trim().Equals(staff.Kode.ToLower().Trim()))
                    {
                        suda = true;
                        break;
                    }

                }
                if (!suda)
                {
                    StaticItems.Items_StaffAktif.Add(staff);
                }
            }
            catch { }


        }


        public static async void ShowMessage(string title, string message)
        {
            // async void, so callers cannot await it and control returns before the alert is
            // dismissed.
            await App.Current.MainPage.DisplayAlert(title, message, "OK");
        }

        public static async Task<bool> ShowConfirm(string title, string message)
        {
            // Resolves to true for "Yes" and false for "No".
            var answer = await App.Current.MainPage.DisplayAlert(title, message, "Yes", "No");
            return answer;
        }

        public static string VersiOS
        {
            get
            {
                return DeviceInfo.VersionString;
            }
        }
        public static string DeviceOS
        {
            get { return DeviceInfo.Platform.ToString(); }
        }

        public static string DeviceUser
        {
            get { return DeviceInfo.Name; }
        }

        public static string DeviceName
        {
            get
            {
                string manufacturer = DeviceInfo.Manufacturer;
                string model = DeviceInfo.Model;
                // StartsWith is case-sensitive. With maker "abc" and model "abc X1", the name
                // becomes "ABC X1" plus the OS version; with model "X1", it becomes "ABC X1" built
                // from the upper-cased maker plus the model.
                if (model.StartsWith(manufacturer))
                {
                    return upperCase(model) + " " + VersiOS;
                }
                return upperCase(manufacturer) + " " + model + " " + VersiOS;
            }
        }

        /// <summary>
        /// Upper-cases the whole string, e.g. "samsung" becomes "SAMSUNG".
        /// </summary>
        public static string upperCase(string s)
        {
            if (s == null || s.Length == 0)
            {
                return "";
            }
            return s.ToUpper();
        }



    }

}
