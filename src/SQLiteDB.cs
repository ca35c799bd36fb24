/*
 * Wraps the app's local SQLite database through sqlite-net. The constructor opens its own
 * connection, creates every table and rebuilds tables that lack NamaJabatan. It then seeds a
 * setting row and closes that connection. The static members share one lazily opened connection,
 * sqlite_exac, reached through DBLite. Stop closes and clears it, and the next DBLite access
 * reopens it. ActivitasUser rows track sessions with StatusData codes: 0 synced, 1 opened, 2
 * closed, 3 login, 4 logout, 5 device status. cekPandingActivity posts every row whose code is not
 * 0 and marks each success with 0. Most methods swallow exceptions and return a default value.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Threading.Tasks;
using MelsaFen;
using SQLite;
using TalsaVex.Service;

[assembly: Dependency(typeof(TalsaVex.SQLite_Connect))]
namespace TalsaVex
{
    public class SQLiteDB
    {
        /// <summary>
        /// Reentry guard for cekPandingActivity. It is set before the awaited uploads and cleared
        /// after them.
        /// </summary>
        public static bool isLoadPaddingActivity = false;
        /// <summary>
        /// Used only during construction and by ExistColumn. The constructor closes it before
        /// returning.
        /// </summary>
        private readonly SQLiteConnection connect;
        /// <summary>
        /// Fixed Kode of the single device-status row that getStatusUser maintains.
        /// </summary>
        public const string KodeStatus = "DATAFCMUSER";
        /// <summary>
        /// Shared connection opened by ConnectSQLite and closed by Stop. It is null between those
        /// calls.
        /// </summary>
        public static SQLiteConnection sqlite_exac;
        /// <summary>
        /// Set true by Start and false by Stop.
        /// </summary>
        public static bool masihJalan = false;
        public SQLiteDB()
        {
            try
            {
                // This is a fresh connection of its own, separate from the static sqlite_exac.
                connect = DependencyService.Get<SQLite_Connect>().GetConnection();
                try
                {
                    // Each call creates the table if it is absent. All the calls share one try, so
                    // a failure skips the tables listed after it.
                    connect.CreateTable<MasterStaff>();
                    connect.CreateTable<MasterMenu>();
                    connect.CreateTable<MasterLastLogin>();
                    connect.CreateTable<MasterQuote>();
                    connect.CreateTable<MasterSetting>();
                    connect.CreateTable<MasterSoal>();
                    connect.CreateTable<DetailSoal>();
                    connect.CreateTable<MasterWilayah>();
                    connect.CreateTable<ActivitasUser>();

                    connect.CreateTable<MasterNotifHistory>();

                    Global.ShowLog("Success Create Table");
                }
                catch (Exception ex)
                {
                    Global.ShowLog("Error DB : "+ ex.Message);
                }

                try
                {
                    // If NamaJabatan is missing, ExistColumn drops and recreates the table from
                    // the current class, which deletes its rows.
                    ExistColumn<MasterStaff>("MasterStaff", "NamaJabatan");
                    ExistColumn<MasterLastLogin>("MasterLastLogin", "NamaJabatan");
                }
                catch { }

                try
                {
                    // With a table name and key Kode, act 1 builds INSERT … WHERE NOT EXISTS (…
                    // where Kode='BAHASA0001'). The row is therefore seeded once, and a DataValue
                    // changed later is never reset to "0".
                    string sqlInsert = createQueryLite(new MasterSetting()
                    {
                        Kode = "BAHASA0001",
                        Keterangan = "Bahasa Quotation",
                        DataValue = "0",
                    }, new string[] { "Kode" }, 1, "MasterSetting");
                    connect.Execute(sqlInsert);
                }
                catch { }

                // From here on only the static members touch the database, through sqlite_exac.
                connect.Close();
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns true when the column exists, and also when reading the table info failed,
        /// because hasColumn starts true. When the column is missing it rebuilds table T and
        /// returns false. tabel must name the same table that T maps to.
        /// </summary>
        public bool ExistColumn<T>(string tabel, string column)
        {
            bool hasColumn = true;
            try
            {
                var tableInfo = connect.GetTableInfo(tabel);
                // Matching is case-sensitive, so "namajabatan" would not match "NamaJabatan".
                hasColumn = tableInfo.Any(x => x.Name.Equals(column));
                Global.ShowLog("Ada Column (" + column + ") : " + hasColumn);
            }
            catch { }

            try
            {
                if (!hasColumn)
                {
                    connect.DropTable<T>();
                    connect.CreateTable<T>();
                }
            }
            catch { }

            return hasColumn;
        }


        /// <summary>
        /// Returns false at once if a run is already in progress. Otherwise it returns true only
        /// when no upload was counted as failed, which includes the case where there was nothing to
        /// send.
        /// </summary>
        public static async Task<bool> cekPandingActivity()
        {
            var result = false;

            if (!isLoadPaddingActivity)
            {
                isLoadPaddingActivity = true;
                int adaGagal = 0;
                try
                {
                    // With the default act 0 this lists every row whose StatusData is not 0,
                    // including the status-5 device row.
                    var listActivitasUser = GetActivitasUsers();
                    Global.ShowLog("JmlPanding=" + listActivitasUser.Count);
                    if(listActivitasUser.Count > 0)
                    {
                        foreach (var aktifitas in listActivitasUser)
                        {
                            Global.ShowLog("Panding=" + aktifitas.StatusData + " Kode=" + aktifitas.Kode);

                            bool isSuccess = false;
                            try
                            {
                                // The API receives the row as eight positional fields in this
                                // exact order.
                                Dictionary<string, string> param = new Dictionary<string, string>();
                                param.Add("params[0]", aktifitas.KodeStaff);
                                param.Add("params[1]", aktifitas.Operator);
                                param.Add("params[2]", aktifitas.Kode);
                                param.Add("params[3]", aktifitas.TglOpen);
                                param.Add("params[4]", aktifitas.TglClose);
                                param.Add("params[5]", aktifitas.TglEntry);
                                param.Add("params[6]", aktifitas.VersiAPPS);
                                param.Add("params[7]", aktifitas.StatusData + "");

                                var response = await WebService.PostApiLoad<ResponseMain>("ACTIVITYCUSTRECORD2", param, false);
                                // Success needs both the service message "success" and the
                                // response status "true", compared without regard to case.
                                if (WebService.pesan.ToLower().Equals("success") && response.status.ToLower().Equals("true"))
                                {
                                    isSuccess = true;
                                }
                                else
                                {
                                    adaGagal++;
                                }
                            }
                            catch { }

                            try
                            {
                                if (isSuccess)
                                {
                                    // Sets StatusData to 0 so the next run no longer lists this
                                    // row.
                                    SetSyncroned(aktifitas.Kode);
                                }
                            }
                            catch { }
                        }
                    }
                    Global.ShowLog("Jumlah Gagal : " + adaGagal);
                    if (adaGagal == 0)
                    {
                        result = true;
                    }
                }
                catch { }
                // Cleared after the loop so that a later call can run again.
                isLoadPaddingActivity = false;
            }

            return result;
        }
        #region Activitas User

        public static ActivitasUser LoginApps(bool isLogin = true)
        {
            var dt = DateTime.Now;
            var jam = dt.ToString("yyyyMMddHHmmssfff");
            var tgl = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");
            // The null-conditional operator means a missing StaffLogin yields a null KodeStaff,
            // and the Kode then starts with "_".
            var KodeStaff = MelsaFen.App.StaffLogin?.KodeStaff;
            var Username = MelsaFen.App.StaffLogin?.UserName;

            ActivitasUser setting = null;

            try
            {
                var oldSetting = CloseApps();
                if (!isLogin)
                {
                    try
                    {
                        DBLite.Execute("UPDATE ActivitasUser SET StatusData = 0 WHERE StatusData = 5 ");
                    }
                    catch { }

                    setting = oldSetting;
                    setting.StatusData = 4;

                    var result = DBLite.Update(setting);
                    Global.ShowLog("Update : " + result);

                }
                else
                {
                    try
                    {
                        DBLite.Execute("UPDATE ActivitasUser SET StatusData = 2 WHERE StatusData = 4 ");
                    }
                    catch { }

                    // Kode is KodeStaff, "_" and a 17-digit yyyyMMddHHmmssfff stamp, so it is
                    // unique per staff member down to the millisecond.
                    setting = new ActivitasUser()
                    {
                        Kode = KodeStaff + "_" + jam,
                        KodeStaff = KodeStaff,
                        TglOpen = tgl,
                        CreateDate = tgl,
                        TglEntry = tgl,
                        CreateBy = Username,
                        Operator = Username,
                        VersiAPPS = Global.getVersiApps(),
                        StatusData = (isLogin ? 3 : 4),
                    };
                    var result = DBLite.Insert(setting);
                    Global.ShowLog("Insert : " + result);
                }

            }
            catch { }

            return setting;
        }
        /// <summary>
        /// CloseApps runs before the try, so the previous session is closed even if building the
        /// new row fails. StaffLogin is read without a null check, so a missing login throws into
        /// the catch and the method returns null. The new row keeps the class defaults: TglClose
        /// "", IsLogin "1" and StatusData 1.
        /// </summary>
        public static ActivitasUser OpenApps()
        {
            ActivitasUser setting = null;

            var oldSetting = CloseApps();
            try
            {
                var dt = DateTime.Now;
                var jam = dt.ToString("yyyyMMddHHmmssfff");
                var tgl = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");
                var KodeStaff = MelsaFen.App.StaffLogin.KodeStaff;
                var Username = MelsaFen.App.StaffLogin.UserName;

                setting = new ActivitasUser()
                {
                    Kode = KodeStaff + "_" + jam,
                    KodeStaff = KodeStaff,
                    TglOpen = tgl,
                    CreateDate = tgl,
                    TglEntry = tgl,
                    CreateBy = Username,
                    Operator = Username,
                    VersiAPPS = Global.getVersiApps()
                };

                var result = DBLite.Insert(setting);

                Global.ShowLog("Insert : " + result);
            }
            catch { }
            return setting;
        }

        /// <summary>
        /// Closes at most one open row, the first one the query returns, by setting StatusData to
        /// 2. It returns that row, or null when none was open.
        /// </summary>
        public static ActivitasUser CloseApps()
        {
            ActivitasUser setting = null;
            try
            {
                var dt = DateTime.Now;
                var tgl = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");

                var listAktifitas = DBLite.Query<ActivitasUser>("SELECT * FROM ActivitasUser WHERE TglClose ='' ");
                if (listAktifitas.Count > 0)
                {
                    foreach (var aktifitas in listAktifitas)
                    {
                        setting = aktifitas;
                        setting.TglClose = tgl;
                        setting.TglEntry = tgl;
                        setting.StatusData = 2;

                        var result = DBLite.Update(setting);

                        Global.ShowLog("Update : " + result);
                        break;
                    }
                }

            }
            catch { }

            return setting;
        }
        /// <summary>
        /// With a kode, marks that row; with "", marks the row whose TglEntry text sorts last
        /// (the device row's OS text sorts above every date). A null kode throws into the catch
        /// and nothing changes.
        /// </summary>
        public static void SetSyncroned(string kode = "")
        {
            try
            {
                var dt = DateTime.Now;
                var tgl = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");

                var query = "SELECT * FROM ActivitasUser "+
                        "Order By TglEntry DESC LIMIT 1";
                var args = new object[0];

                if (!kode.Equals(""))
                {
                    query = "SELECT * FROM ActivitasUser " +
                        "WHERE Kode = ? ";
                    args = new object[] { kode };
                }
                var listAktifitas = DBLite.Query<ActivitasUser>(query, args);
                if (listAktifitas.Count > 0)
                {
                    foreach (var aktifitas in listAktifitas)
                    {
                        var setting = aktifitas;
                        // A value of 0 removes the row from GetActivitasUsers(0) and so from
                        // uploading.
                        setting.StatusData = 0;
                        setting.TglEntry = tgl;

                        var result = DBLite.Update(setting);

                        Global.ShowLog("Syncroned : " + result);
                        break;
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Upserts the single row with Kode KodeStatus and reuses ActivitasUser columns to hold
        /// device data: the device ID, device name, OS, Firebase token and StatusData 5. StaffLogin
        /// is read outside the try, so a null login throws to the caller. An existing row keeps its
        /// KodeStaff and Operator.
        /// </summary>
        public static ActivitasUser getStatusUser()
        {
            var KodeStaff = MelsaFen.App.StaffLogin.KodeStaff;
            var Username = MelsaFen.App.StaffLogin.UserName;

            ActivitasUser setting = null;

            try
            {
                bool isInsert = true;
                var listAktifitas = DBLite.Query<ActivitasUser>("SELECT * FROM ActivitasUser WHERE Kode ='"+ KodeStatus + "' ");
                if (listAktifitas.Count > 0)
                {
                    isInsert = false;
                    foreach (var aktifitas in listAktifitas)
                    {
                        setting = aktifitas;
                        break;
                    }
                }
                else
                {
                    isInsert = true;

                    setting = new ActivitasUser()
                    {
                        Kode = KodeStatus,
                        KodeStaff = KodeStaff,
                        Operator = Username
                    };
                }
                setting.TglOpen = Global.DeviceID;
                setting.TglClose = Global.getDeviceName;
                setting.TglEntry = Global.DeviceOS;
                setting.VersiAPPS = WebService.TOKEN_FIREBASE;
                setting.StatusData = 5;

                if (isInsert)
                {
                    var result = DBLite.Insert(setting);
                    Global.ShowLog("Insert : " + result);
                }
                else
                {
                    var result = DBLite.Update(setting);
                    Global.ShowLog("Update : " + result);
                }

            }
            catch { }

            return setting;
        }
        /// <summary>
        /// With act 0 it returns rows whose StatusData is not 0, and with act 1 or 2 it returns
        /// rows equal to act. Any other value, for example 3, adds no WHERE and returns every row.
        /// It returns an empty list on error.
        /// </summary>
        public static List<ActivitasUser> GetActivitasUsers(int act = 0)
        {
            var listActivitasUser = new List<ActivitasUser>();
            try
            {
                var dt = DateTime.Now;
                string tgl = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");
                var sqlQuery = " SELECT * FROM ActivitasUser ";
                if(act == 0)
                {
                    sqlQuery += " WHERE StatusData <> " + act ;
                }
                else if(act == 1 || act == 2)
                {
                    sqlQuery += " WHERE StatusData = " + act;
                }
                var listAktifitas = DBLite.Query<ActivitasUser>(sqlQuery);
                if (listAktifitas.Count > 0)
                {
                    foreach (var aktifitas in listAktifitas)
                    {
                        listActivitasUser.Add(aktifitas);
                    }
                }
            }
            catch { }
            return listActivitasUser;
        }
        #endregion

        #region NOTIFHISTORY
        /// <summary>
        /// Kode is the millisecond timestamp. Two saves in the same millisecond both insert,
        /// because the table has no key.
        /// </summary>
        public static void SaveIDNotif(int idNotif = 0)
        {
            try
            {
                var dt = DateTime.Now;
                var tgl = dt.ToString("yyyy-MM-dd HH:mm:ss.fff");
                var jam = dt.ToString("yyyyMMddHHmmssfff");

                var setting = new MasterNotifHistory()
                {
                    Kode = jam,
                    Keterangan = "Notif Data",
                    IDNotif = idNotif + "",
                    CreateDate = tgl,
                    IsClosed = "0",
                };
                var result = DBLite.Insert(setting);

                Global.ShowLog("Result Insert : " + result);
            }
            catch { }
        }
        #endregion
        /// <summary>
        /// CreateDate uses yyyy-MM-dd HH:mm:ss.fff, so it sorts by time as text. LIMIT 20,100 skips
        /// the 20 newest open notifications and takes up to the next 100. For example, with 25 open
        /// notifications the 5 oldest are returned.
        /// </summary>
        public static List<int> GetElderIDNotif()
        {
            var list = new List<int>();
            try
            {
                var nIdlist = DBLite.Query<MasterNotifHistory>("SELECT * FROM MasterNotifHistory "+
                    "WHERE IsClosed='0' ORDER BY CreateDate DESC Limit 20,100 ");

                if (nIdlist.Count > 0)
                {
                    foreach (var Nid in nIdlist)
                    {
                        try
                        {
                            var num = Convert.ToInt32(Nid.IDNotif);
                            list.Add(num);
                        }
                        catch { }

                        try
                        {
                            int i = DBLite.Execute(" UPDATE MasterNotifHistory SET IsClosed='1' " +
                                    "WHERE Kode=? ", Nid.Kode ?? "");

                        }
                        catch { }
                    }
                }
            }
            catch { } 
            return list;
        }

        #region SQLITE

        /// <summary>
        /// Opens sqlite_exac only when it is null. It returns the exception message on failure, or
        /// "" on success.
        /// </summary>
        public static string ConnectSQLite()
        {
            string error = "";
            try
            {
                if (sqlite_exac == null)
                {
                    sqlite_exac = DependencyService.Get<SQLite_Connect>().GetConnection();
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            return error;
        }

        public static void Start()
        {
            masihJalan = true;
            ConnectSQLite();
        }

        public static void Stop()
        {
            masihJalan = false;
            try
            {
                sqlite_exac.Close();
            }
            catch { }
            sqlite_exac = null;
        }

        /// <summary>
        /// Returns the affected row count, or -1 when the statement or the connection fails.
        /// </summary>
        public static int Execute(string query)
        {
            try
            {
                return DBLite.Execute(query);
            }
            catch { }
            return -1;
        }

        /// <summary>
        /// Every access calls ConnectSQLite, so the first use after Stop reopens the connection. If
        /// opening fails it yields null, and callers then throw into their own catch blocks.
        /// </summary>
        public static SQLiteConnection DBLite
        {
            get
            {
                var error = ConnectSQLite();
                return sqlite_exac;
            }
        }

        /// <summary>
        /// value 0 to 4 selects DataValue through DataValue5. Any other value, or a missing kode,
        /// returns "". A null kode is queried as "".
        /// </summary>
        public static string GetSetting(string kode,int value = 0)
        {
            string valueSetting = "";
            try
            {
                var listMasterSetting = DBLite.Query<MasterSetting>("SELECT * FROM MasterSetting "+
                        "WHERE Kode = ? ", kode ?? "");
                if(listMasterSetting.Count > 0)
                {
                    foreach (var masterSetting in listMasterSetting)
                    {
                        if(value == 0)
                        {
                            valueSetting = masterSetting.DataValue;
                        }
                        else if(value == 1)
                        {
                            valueSetting = masterSetting.DataValue2;
                        }
                        else if (value == 2)
                        {
                            valueSetting = masterSetting.DataValue3;
                        }
                        else if (value == 3)
                        {
                            valueSetting = masterSetting.DataValue4;
                        }
                        else if (value == 4)
                        {
                            valueSetting = masterSetting.DataValue5;
                        }
                    }
                }
            }
            catch { }

            return valueSetting;
        }

        public static DataQuerySQLLite createQueryLiteAll(object datatabel, string[] primary, string nama_tabel = "")
        {
            DataQuerySQLLite q = new DataQuerySQLLite();

            q.select = createQueryLite(datatabel, primary, 0, nama_tabel);
            q.insert = createQueryLite(datatabel, primary, 1, nama_tabel);
            q.update = createQueryLite(datatabel, primary, 2, nama_tabel);
            q.delete = createQueryLite(datatabel, primary, 3, nama_tabel);

            return q;
        }
        /// <summary>
        /// Reads every property as "Name~#Type~#Value". It skips properties with empty values
        /// unless nama_tabel is given, matches keys case-insensitively and doubles single quotes.
        /// It quotes values except for Boolean and Int32 properties. For example, MasterSetting
        /// {Kode="A", Keterangan="B"} with key Kode and act 2 gives "UPDATE MasterSetting set
        /// Keterangan='B' where Kode='A'". act values other than 0-3 return the plain SELECT built
        /// below.
        /// </summary>
        public static string createQueryLite(object datatabel, string[] primary,int act = 0, string nama_tabel = "")
        {
            string query = " ";
            // This line runs outside the try, so a null datatabel or a null nama_tabel throws to
            // the caller.
            string tabel = nama_tabel.Equals("") ? datatabel.GetType().Name : nama_tabel;
            query = " SELECT * FROM " + tabel;

            try
            {

                string[] properts = datatabel.GetType().GetProperties().Select(p =>
                    p.Name + "~#" + p.PropertyType+ "~#" + (p.GetValue(datatabel, null) == null ? "" : p.GetValue(datatabel, null).ToString())).ToArray();

                string arrColumn = "";
                string arrValue = "";

                string arrUpdate = "";
                string whereQ = "";
                Regex regex = new Regex("~#");
                
                foreach (string prop in properts)
                {
                    try
                    {
                        bool isKey = false;
                        var arrProp = regex.Split(prop);
                        if (!arrProp[2].Equals("") || !nama_tabel.Equals(""))
                        {
                            if (primary != null && primary.Length > 0)
                            {
                                foreach (string key in primary)
                                {
                                    if (key.ToUpper().Trim().Equals(arrProp[0].ToUpper().Trim()))
                                    {
                                        isKey = true;
                                    }
                                }
                            }
                            string petik = "'";
                            if (arrProp[1].ToLower().Equals("system.boolean") || arrProp[1].ToLower().Equals("system.int32"))
                            {
                                petik = "";
                            }

                            if (isKey)
                            {
                                whereQ += (whereQ.Equals("") ? " " : " and ") + " " + arrProp[0] + " =" + petik + arrProp[2].Trim().Replace("'", "''") + petik + "  ";
                            }
                            else
                            {
                                // SET values are always quoted, even for Int32 and Boolean
                                // columns.
                                arrUpdate += (arrUpdate.Equals("") ? " " : " , ") + " " + arrProp[0] + " ='" + arrProp[2].Trim().Replace("'", "''") + "' ";
                            }
                            // The separator check reads arrValue before it is appended, which
                            // keeps the column list and the value list aligned.
                            arrColumn += (arrValue.Equals("") ? "" : ",") + arrProp[0] + " ";
                            arrValue += (arrValue.Equals("") ? "" : ",") + petik + arrProp[2].Trim().Replace("'", "''") + petik;
                        }
                    }
                    catch { }
                }

                switch (act)
                {
                    case 0:
                        query = " SELECT * FROM " + tabel + " " + (whereQ.Equals("") ? "" : " where " + whereQ);
                        break;
                    case 1:
                        // Inserts only when no row matches the key conditions. With no keys, the
                        // inner select covers the whole table, so the insert happens only when the
                        // table is empty.
                        query = " INSERT INTO " + tabel + " (" + arrColumn + ") " +
                                "SELECT * FROM (SELECT " + arrValue + " ) as tmp where not exists (select * from " + tabel + " " + (whereQ.Equals("") ? "" : " where " + whereQ) + "  )   ";
                        break;
                    case 2:
                        // With no key conditions there is no WHERE, so the UPDATE changes every
                        // row, and likewise the DELETE below removes every row.
                        query = " UPDATE " + tabel + " set " + arrUpdate + " " + (whereQ.Equals("") ? "" : " where " + whereQ);
                        break;
                    case 3:
                        query = " DELETE FROM " + tabel + " " + (whereQ.Equals("") ? " " : " where " + whereQ);
                        break;
                }
            }
            catch { }

            return query;
        }
        /// <summary>
        /// For each parent property, it copies the value to the first child property with the same
        /// name and type. When pembanding is given, it skips values that are empty or contain any
        /// of those substrings, so {"-"} skips "01-02". It returns the same child instance. An
        /// exception stops the remaining copies.
        /// </summary>
        public static object CopyObjectValue(object parent, object child, string[] pembanding = null)
        {
            try
            {
                PropertyInfo[] pProps = parent.GetType().GetProperties();
                PropertyInfo[] cProps = child.GetType().GetProperties();
                foreach (PropertyInfo pProp in pProps)
                {
                    foreach (PropertyInfo cProp in cProps)
                    {
                        if (pProp.Name == cProp.Name && pProp.PropertyType == cProp.PropertyType )
                        {
                            bool isAdd = true;
                            try
                            {
                                if(pembanding != null)
                                {
                                    var value = pProp.GetValue(parent);
                                    string strValue = (value == null ? "" : value.ToString());
                                    if (strValue.Equals(""))
                                    {
                                        isAdd = false;
                                    }
                                    else
                                    {
                                        foreach (var nama in pembanding)
                                        {
                                            if (strValue.Contains(nama))
                                            {
                                                isAdd = false;
                                            }
                                        }
                                    }
                                }
                            }
                            catch { }

                            if (!isAdd)
                            {
                                break;
                            }

                            cProp.SetValue(child, pProp.GetValue(parent));
                            break;
                        }
                    }
                }

            }
            catch { }

            return child;
        }
        /// <summary>
        /// Sets each null property to "". A null property that is not a string makes SetValue
        /// throw, and the remaining properties are then left unchanged.
        /// </summary>
        public static object cekObjectNull(object parent)
        {
            try
            {
                PropertyInfo[] pProps = parent.GetType().GetProperties();
                foreach (PropertyInfo pProp in pProps)
                {
                    var value = pProp.GetValue(parent, null);
                    if (value == null)
                    {
                        pProp.SetValue(parent, "");
                    }
                }

            }
            catch { }

            return parent;
        }
        /// <summary>
        /// Returns property values as strings, with "" for null. On failure it returns an array of
        /// two null elements.
        /// </summary>
        public static string[] objectToArray(object datatabel)
        {
            try
            {
                string[] properts = datatabel.GetType().GetProperties().Select(p =>
                {
                    var value = p.GetValue(datatabel, null);
                    if(value != null)
                    {
                        return value.ToString();
                    }
                    return "";
                }
                    ).ToArray();
                return properts;
            }
            catch { }
            return new string[2];
        }
        #endregion
    }
}
