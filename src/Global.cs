/*
 * Android-only helpers used across the app: logging and toasts, image resizing, storage paths, app
 * version, permission checks, device identity, Firebase topic subscription, emulator and location
 * checks, and the notification permission request. Many of them swallow exceptions and fall back
 * to a default such as false, "" or "1.0" instead of throwing. Several depend on
 * MainActivity.context or Forms.Context being set. The same file holds CustomForm, a question card
 * whose answer comes from free text, a pick-from-list popup, a Tidak/Ya radio or a set of
 * CheckResult rows, each row pairing a checkbox with a picker filled from the form's Items.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Firebase.Messaging;
using TalsaVex.Dialog;
using TalsaVex.Droid;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using MelsaFen.EvraRex;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Android.Util;
using System.Linq;
using Android;
using Android.App;
using Activity = Android.App.Activity;
using Android.Content;
using Xamarin.Forms.Internals;
using Android.Content.PM;
using Android.OS;
using System.Net.Http;

namespace TalsaVex
{
    public class Global
    {
        public const bool isIOS = false;
        /// <summary>
        /// Static and mutable, so setting it to false at runtime silences ShowLog for every caller.
        /// </summary>
        public static bool isShowLog = true;

        /// <summary>
        /// Writes to the console and to logcat at error level under the tag "TalsaVex", so the
        /// messages show up even when logcat is filtered to errors. Nothing is written when
        /// isShowLog is false.
        /// </summary>
        public static void ShowLog(string pesan)
        {
            string logID = "TalsaVex";
            if (isShowLog)
            {
                Console.WriteLine($"{logID}: {pesan}");
                Android.Util.Log.Error(logID, pesan);
            }

        }

        /// <summary>
        /// Shows a long toast on MainActivity.context; any exception is swallowed, so callers never
        /// see an error.
        /// </summary>
        public static void ShowToast(string pesan)
        {
            try
            {
                Android.Widget.Toast.MakeText(MainActivity.context, pesan, Android.Widget.ToastLength.Long).Show();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Finishes the activity held in MainActivity.context; if that context is not an Activity
        /// the cast throws and the call does nothing.
        /// </summary>
        public static void CloseApp()
        {
            try
            {
                Activity activity = (Activity)MainActivity.context;
                activity.Finish();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Scales an image so that neither side exceeds maxWidthHeight and writes it to targetFile,
        /// which is deleted first. When the scale factor is above 0.9 the source file is copied
        /// unchanged instead of being re-encoded. Nothing is written if sourceFile is missing or
        /// cannot be decoded.
        /// </summary>
        public void ResizeImage(string sourceFile, string targetFile, float maxWidthHeight, int comprestion = 100)
        {
            Console.WriteLine("Hasil Foto Resize");
            if (File.Exists(targetFile))
            {
                File.Delete(targetFile);
            }
            if (File.Exists(sourceFile) && !File.Exists(targetFile))
            {
                var options = new Android.Graphics.BitmapFactory.Options
                {
                    InJustDecodeBounds = false,
                    InPurgeable = true
                };

                // The whole image is decoded into memory before its size is known.
                using (var image = Android.Graphics.BitmapFactory.DecodeFile(sourceFile, options))
                {
                    if (image != null)
                    {
                        var sourceSize = image.GetBitmapInfo();
                        int sourceHeight = (int)sourceSize.Height;
                        int sourceWidth = (int)sourceSize.Width;
                        // The smaller of the two factors keeps both sides within the limit: a
                        // 4000x3000 image with maxWidthHeight 1024 gives min(1024/3000, 1024/4000)
                        // = 0.256.
                        float ratio = Math.Min(((float)maxWidthHeight / (float)sourceHeight), ((float)maxWidthHeight / (float)sourceWidth));
                        var targetFolder = Path.GetDirectoryName(targetFile);
                        if (!Directory.Exists(targetFolder))
                        {
                            Directory.CreateDirectory(targetFolder);
                        }
                        // Factors above 1 mean the image is already smaller than the limit, so it
                        // is never enlarged.
                        if (ratio > 0.9)
                        {
                            if (File.Exists(targetFile))
                            {
                                File.Delete(targetFile);
                            }
                            File.Copy(sourceFile, targetFile);
                        }
                        else
                        {
                            // Truncated to int, so the 4000x3000 example becomes 1024x768.
                            int height = (int)(ratio * sourceHeight);
                            int width = (int)(ratio * sourceWidth);
                            using (var resizedImage = Android.Graphics.Bitmap.CreateScaledBitmap(image, width, height, true))
                            {
                                using (Stream outStream = File.Create(targetFile))
                                {
                                    // The format follows targetFile's name in lower case: names
                                    // ending in png, png.wl or png.ik get PNG, anything else JPEG.
                                    if (targetFile.ToLower().EndsWith("png") || targetFile.ToLower().EndsWith("png.wl") || targetFile.ToLower().EndsWith("png.ik"))
                                    {
                                        // PNG is lossless, so Android ignores the quality value
                                        // here.
                                        resizedImage.Compress(Android.Graphics.Bitmap.CompressFormat.Png, comprestion, outStream);
                                    }
                                    else
                                    {
                                        // JPEG quality is comprestion minus 5, so the default 100
                                        // gives 95.
                                        resizedImage.Compress(Android.Graphics.Bitmap.CompressFormat.Jpeg, comprestion - 5, outStream);
                                    }
                                }
                                // Recycle frees the native pixel memory right away instead of
                                // waiting for the garbage collector.
                                resizedImage.Recycle();
                            }
                        }
                        image.Recycle();
                    }
                }
            }
        }

        /// <summary>
        /// Returns the app-private Personal folder by default, or the root of external storage when
        /// isInternalApps is false.
        /// </summary>
        public static string getResource(bool isInternalApps = true)
        {
            if (isInternalApps)
            {
                return System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            }
            else
            {
                return Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            }
        }

        /// <summary>
        /// Returns the package VersionName from the Android package manager, or "1.0" if the lookup
        /// throws.
        /// </summary>
        public static string getVersiApps()
        {
            string strReturn = "1.0";
            try
            {
                string versi = Xamarin.Forms.Forms.Context.PackageManager.GetPackageInfo(Xamarin.Forms.Forms.Context.PackageName, 0).VersionName;
                strReturn = versi;
            }
            catch (Exception)
            {
            }
            return strReturn;
        }

        /// <summary>
        /// Asks RFPermission about requestID and reports true only for Granted; any exception
        /// yields false.
        /// </summary>
        public static async Task<bool> cekPermition(int requestID)
        {
            bool res = false;
            try
            {
                var result = await RFPermission.CekRequest(requestID);
                res = (result == PermissionStatus.Granted);
            }
            catch
            {
            }
            return res;
        }

        /// <summary>
        /// Same check for the Storage id, but here exceptions reach the caller.
        /// </summary>
        public static async Task<bool> getPermition()
        {
            var result = await RFPermission.CekRequest(RFPermission.Storage);
            return (result == PermissionStatus.Granted);
        }


        public static string DeviceOS
        {
            get
            {
                return "Android";
            }
        }

        /// <summary>
        /// Cache for DeviceID; once it holds a non-blank value the property returns it without
        /// querying again.
        /// </summary>
        static string id = "";
        public static string DeviceID
        {
            get
            {
                if (!string.IsNullOrWhiteSpace(id))
                    return id;

                // Build.Serial is tried first; an empty value, Build.Unknown or "0" sends the
                // lookup to the ANDROID_ID fallback.
                id = Android.OS.Build.Serial;

                if (string.IsNullOrWhiteSpace(id) || id == Android.OS.Build.Unknown || id == "0")
                {
                    try
                    {
                        var context = Xamarin.Forms.Forms.Context;
                        // If this throws a Java exception, the failure is only logged and id keeps
                        // the serial value it already had.
                        id = Android.Provider.Settings.Secure.GetString(context.ContentResolver, Android.Provider.Settings.Secure.AndroidId);
                    }
                    catch (Java.Lang.Exception ex)
                    {
                        ShowLog("Unable to get id: " + ex.ToString());
                    }
                }
                return id;
            }
        }

        /// <summary>
        /// Manufacturer "samsung" with model "SM-G960F" gives "Samsung SM-G960F"; a model that
        /// already starts with the manufacturer (case-sensitive) is returned alone, capitalized.
        /// </summary>
        public static string getDeviceName
        {
            get
            {
                string manufacturer = Android.OS.Build.Manufacturer;
                string model = Android.OS.Build.Model;
                if (model.StartsWith(manufacturer))
                    return capitalize(model);

                return capitalize(manufacturer) + " " + model;
            }
        }

        /// <summary>
        /// Upper-cases only the first character, so "pixel" becomes "Pixel"; null or empty yields
        /// "", and a string already starting in upper case is returned as is.
        /// </summary>
        public static string capitalize(string s)
        {
            if (s == null || s.Length == 0)
                return "";

            char first = s.ToCharArray()[0];
            if (Java.Lang.Character.IsUpperCase(first))
                return s;

            return Java.Lang.Character.ToUpperCase(first) + s.Substring(1);
        }

        /// <summary>
        /// The topic name is lower-cased first, so "News" and "news" are the same topic. Blank
        /// topics are only logged, and Java exceptions are logged instead of thrown.
        /// </summary>
        public static void SubscribeFCM(string topic, bool isSubcribe = true)
        {
            try
            {
                if (CekNotEmpty(topic))
                {
                    if (isSubcribe)
                    {
                        FirebaseMessaging.Instance.SubscribeToTopic(topic.ToLower());
                        ShowLog("Success Subcribe " + topic);
                    }
                    else
                    {
                        FirebaseMessaging.Instance.UnsubscribeFromTopic(topic.ToLower());
                        ShowLog("Success UnSubcribe " + topic);
                    }
                }
                else
                {
                    ShowLog("Topic Kosong " + topic);
                }
            }
            catch (Java.Lang.Exception err)
            {
                ShowLog("Error Subcribe : " + (err).Message);
            }
        }


        /// <summary>
        /// True only when the string has at least one non-whitespace character; null, "" and "   "
        /// all return false.
        /// </summary>
        public static bool CekNotEmpty(string kata)
        {
            return !string.IsNullOrEmpty(kata) && !string.IsNullOrWhiteSpace(kata) && !kata.Replace(" ", "").Equals("");
        }

        /// <summary>
        /// Reports an emulator when Build.RadioVersion is an empty string; when not running on
        /// Android, or when the read throws, strIMEI stays "" and the result is also true.
        /// </summary>
        public static bool isEmulator()
        {
            string strIMEI = "";
            bool isEmulator = false;
            try
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    strIMEI = Android.OS.Build.RadioVersion;
                }
            }
            catch
            {
            }
            if (strIMEI == "")
            {
                isEmulator = true;
            }

            return isEmulator;
        }

        /// <summary>
        /// Returns false while the geolocator is already listening or geolocation is disabled; if
        /// CrossGeolocator throws, the answer stays true.
        /// </summary>
        public static bool cekLokasiAktif()
        {
            bool hasil = true;
            try
            {
                IGeolocator geolocator = CrossGeolocator.Current;
                if (geolocator.IsListening || !geolocator.IsGeolocationEnabled)
                {
                    hasil = false;
                }
            }
            catch
            {
            }
            return hasil;
        }

        /// <summary>
        /// Requests one position with a timeout in seconds and the given desired accuracy. A null
        /// position gives a DLocation whose Message is "Data Kosong"; a Java exception gives one
        /// carrying its message; other exception types propagate to the caller.
        /// </summary>
        public static async Task<DLocation> GetLocation(int timeout = 20, int akurasi = 20)
        {
            try
            {
                var formater = new CultureInfo("en-US");
                var locator = CrossGeolocator.Current;
                locator.DesiredAccuracy = akurasi;
                var _position = await locator.GetPositionAsync(TimeSpan.FromSeconds(timeout));
                if (_position != null)
                {
                    return new DLocation(Convert.ToDouble(_position.Latitude, formater), Convert.ToDouble(_position.Longitude, formater));
                }
                else
                {
                    return new DLocation() { Message = "Data Kosong" };
                }
            }
            catch (Java.Lang.Exception a)
            {
                return new DLocation() { Message = a.Message };
            }
        }

        /// <summary>
        /// On Android 13 (API 33) and later, checks POST_NOTIFICATIONS; if it is not granted, the
        /// system request starts with request code 100001 and false is returned at once, so the
        /// user's answer arrives later through the activity's permission callback. Older versions
        /// and any exception give true.
        /// </summary>
        public static bool CekEnableNotif()
        {
            bool isEnable = true;
            try
            {
                Activity activity = (Activity)MainActivity.context;
                var permission = Android.Manifest.Permission.PostNotifications;
                if ((int)Android.OS.Build.VERSION.SdkInt >= 33)
                {

                    if (activity.CheckSelfPermission(permission) != Permission.Granted)
                    {
                        isEnable = false;
                        activity.RequestPermissions(new string[] { permission }, 100001);
                    }
                }
            }
            catch
            {
                
            }
            return isEnable;
        }
    }

    /// <summary>
    /// Only one answer area is visible at a time: the Entry, the radio, or the checkbox stack,
    /// chosen by IsConfirmMode and by whether checkbox rows exist. IsSelectMode turns the Entry
    /// into a trigger for a search popup over Items.
    /// </summary>
    public class CustomForm : ContentView
    {
        Label labelJudul;
        Entry entryJawab;
        StackLayout layout_utama;
        StackLayout stactCheckBox;
        /// <summary>
        /// Last popup opened by ShowSearchAnswer; isCloseDialog inspects it.
        /// </summary>
        DialogSearchList popupType;
        /// <summary>
        /// Copied into ResultModelUmum.Kode.
        /// </summary>
        public string KodeForm
        {
            get;
            set;
        } = "";
        bool selectMode;
        bool confirmMode;
        /// <summary>
        /// Set by AddCheckBoxView and cleared by ClearCheckBoxView; it decides whether Text reads
        /// the Entry or the checked rows.
        /// </summary>
        bool checkBoxSelectMode;
        /// <summary>
        /// Choices shared by the search popup and by every CheckResult picker; public, so callers
        /// may also replace the list.
        /// </summary>
        public List<ModelUmum> Items;
        List<CheckResult> checkList;
        RFRadioButton radioJawab;

        public CustomForm()
        {
            checkBoxSelectMode = false;
            Items = new List<ModelUmum>();
            checkList = new List<CheckResult>();
            labelJudul = new Label()
            {
                Text = "Type Cust",
                TextColor = Xamarin.Forms.Color.Black,
                FontSize = 18
            };
            entryJawab = new Entry()
            {
                Placeholder = "Type Your Answer",
                Keyboard = Keyboard.Text,
                Text = "",
                TextColor = Xamarin.Forms.Color.Black,
                BackgroundColor = Xamarin.Forms.Color.White
            };

            entryJawab.Completed += ActionTextComplete;
            entryJawab.Focused += EntryJawab_Focused;

            stactCheckBox = new StackLayout() {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false
            };

            radioJawab = new RFRadioButton()
            {
                WidthItem = 20,
                HeightItem = 20,
                TextColor = Xamarin.Forms.Color.Black,
                FontSize = 16,
                IsVisible = false,
            };


            radioJawab.onChecked += RadioJawab_onChecked;
            

            layout_utama = new StackLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                    labelJudul,
                    entryJawab,
                    stactCheckBox,
                    radioJawab
                }
            };

            Frame frame1 = new Frame
            {
                BackgroundColor = Xamarin.Forms.Color.White,
                BorderColor =Xamarin.Forms.Color.LightBlue,
                CornerRadius = 5,
                Padding = 10,
                Margin = new Thickness(0, 0, 0, 10),
                Content = layout_utama,
            };

            base.Content = frame1;

        }

        /// <summary>
        /// Reading it has a side effect: an open search popup is closed and false is returned. It
        /// returns true when no popup was opened, when the popup is already closed, or when closing
        /// throws.
        /// </summary>
        public bool isCloseDialog
        {
            get
            {
                try
                {
                    if (popupType == null)
                    {
                        return true;
                    }

                    if (popupType.isClosedDialog)
                    {
                        return true;
                    }
                    popupType.CloseDialog();
                    return false;
                }
                catch
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// In select mode the keyboard is refused: focus is dropped and the search popup opens
        /// instead, so the answer can only come from Items.
        /// </summary>
        private void EntryJawab_Focused(object sender, FocusEventArgs e)
        {
            if (selectMode)
            {
                entryJawab.Unfocus();
                ShowSearchAnswer("Data");
            }
        }

        /// <summary>
        /// In confirm mode the hidden Entry still carries the answer; the chosen radio label is
        /// written into it, and ResultBoolean and ResultBinary read it from there.
        /// </summary>
        private void RadioJawab_onChecked(object sender, ItemModel e)
        {
            entryJawab.Text = e.Keterangan;
        }

        private void RadioChangeSelected(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Builds one DataPopup per item from Kode and Keterangan, then pushes a DialogSearchList
        /// and keeps it in popupType. Because isResult stays true, the popup opens even when Items
        /// is empty. Being async void, callers cannot await it or catch its errors.
        /// </summary>
        public async void ShowSearchAnswer(string judul = "Data")
        {
            bool isResult = true;
            List<DataPopup> modelList = new List<DataPopup>();

            try
            {
                foreach (ModelUmum model in Items)
                {
                    modelList.Add(new DataPopup(model.Kode, model.Keterangan, true));
                }
            }
            catch (Exception a)
            {
                Global.ShowLog("Error : " + a.Message);
            }

            if (modelList.Count > 0 || isResult)
            {
                popupType = new DialogSearchList(modelList);
                popupType.HasSystemPadding = true;
                popupType.TitleView = judul;
                popupType.CallbackEvent += TimeSelected;
                await PopupNavigation.Instance.PushAsync(popupType, true);
            }
        }

        /// <summary>
        /// The picked item's Kode becomes the answer text; for items added with AddItem, Kode and
        /// Keterangan are the same string.
        /// </summary>
        private void TimeSelected(object sender, DataPopup e)
        {
            string value = e.Value;
            string kode = e.Kode;
            entryJawab.Text = kode;
        }

        private void ActionTextComplete(object sender, EventArgs e)
        {
            
        }

        public string Title
        {
            get { return labelJudul.Text; }
            set { labelJudul.Text = value; }
        }

        /// <summary>
        /// In checkbox mode, checked rows are returned as Kode:Keterangan joined by line breaks, so
        /// rows "A" with "X" and "B" with "Y" give "A:X" then "B:Y"; otherwise the Entry's text is
        /// returned. The setter always writes to the Entry, even in checkbox mode.
        /// </summary>
        public string Text
        {
            get
            {
                string resHasil = "";
                try
                {
                    if (checkBoxSelectMode)
                    {
                        foreach (CheckResult result in checkList)
                        {
                            if (result.IsChecked)
                            {
                                resHasil += (resHasil.Equals("") ? "" : "\n") + result.Kode + ":" + result.Keterangan;
                            }
                        }
                    }
                    else
                    {
                        resHasil = entryJawab.Text;
                    }
                }
                catch
                {

                }
                return resHasil;
            }
            set { entryJawab.Text = value; }
        }

        /// <summary>
        /// True only when the answer equals "ya" ignoring case; a null Text throws inside the try
        /// and yields false.
        /// </summary>
        public bool ResultBoolean
        {
            get
            {
                bool res = false;
                try
                {
                    if (entryJawab.Text.ToLower().Equals("ya"))
                    {
                        res = true;
                    }
                }
                catch { }
                return res;
            }
        }

        /// <summary>
        /// Same test as ResultBoolean, returned as 1 or 0.
        /// </summary>
        public int ResultBinary
        {
            get
            {
                int res = 0;
                try
                {
                    if (entryJawab.Text.ToLower().Equals("ya"))
                    {
                        res = 1;
                    }
                }
                catch { }
                return res;
            }
        }

        /// <summary>
        /// Checked rows serialized with getAllDataAsString and joined with commas; that method
        /// turns commas and dots inside the fields into XkomaX and XtitikX, so the commas here only
        /// separate rows.
        /// </summary>
        public string ResultCheckBox
        {
            get
            {
                string reason = "";
                try
                {
                    foreach (CheckResult result in checkList)
                    {
                        if (result.IsChecked)
                        {
                            reason += (reason.Equals("") ? "" : ",") + result.getAllDataAsString();
                        }
                    }
                }
                catch
                {

                }
                return reason;
            }
        }

        /// <summary>
        /// Packs KodeForm, Title and Text into a new ModelUmum each time it is read.
        /// </summary>
        public ModelUmum ResultModelUmum
        {
            get
            {
                ModelUmum modelUmum = new ModelUmum();
                modelUmum.Kode = KodeForm;
                modelUmum.Keterangan = Title;
                modelUmum.Data = Text;

                return modelUmum;
            }
        }

        public bool IsSelectMode
        {
            get { return selectMode; }
            set { selectMode = value; }
        }

        /// <summary>
        /// Setting true hides the Entry and shows a two-item radio with Tidak checked; setting
        /// false hides the radio again. Each time it is set to true, the radio items are rebuilt.
        /// </summary>
        public bool IsConfirmMode
        {
            get { return confirmMode; }
            set {
                confirmMode = value;
                if (confirmMode)
                {
                    // Reset to "Tidak" so the hidden answer matches the radio item checked by
                    // default below.
                    entryJawab.Text = "Tidak";
                    entryJawab.IsVisible = false;
                    radioJawab.IsVisible = true;
                    List<ItemModel> itemModel = new List<ItemModel>();
                    itemModel.Add(new ItemModel("Tidak") { IsChecked = true });
                    itemModel.Add(new ItemModel("Ya"));
                    radioJawab.Items = itemModel;
                    radioJawab.ReloadView();
                }
                else
                {
                    entryJawab.IsEnabled = true;
                    // Leaving confirm mode shows the Entry again unless checkbox rows are active.
                    entryJawab.IsVisible = !checkBoxSelectMode;
                    radioJawab.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Switches between the checkbox stack and the Entry; the radio is left as it is, so
        /// confirm mode is managed only through IsConfirmMode.
        /// </summary>
        public void ReloadView()
        {
            if (checkBoxSelectMode)
            {
                stactCheckBox.IsVisible = true;
                entryJawab.IsVisible = false;
            }
            else
            {
                stactCheckBox.IsVisible = false;
                entryJawab.IsVisible = true;
            }
        }

        /// <summary>
        /// The same string serves as code and label, so picking this item writes that string back
        /// as the answer.
        /// </summary>
        public void AddItem(string data)
        {
            if (Items == null)
            {
                Items = new List<ModelUmum>();
            }
            Items.Add(new ModelUmum()
            {
                Kode = data, Keterangan = data
            });
        }

        public void ClearItems()
        {
            if(Items == null)
            {
                Items = new List<ModelUmum>();
            }
            if(Items.Count > 0)
            {
                Items.Clear();
            }
        }

        /// <summary>
        /// Leaves checkbox mode first so the Entry is shown again, then removes every row from both
        /// the view and checkList.
        /// </summary>
        public void ClearCheckBoxView()
        {
            if (checkBoxSelectMode)
            {
                checkBoxSelectMode = false;
                ReloadView();
            }            
            stactCheckBox.Children.Clear();
            checkList.Clear();
        }

        public void AddCheckBoxView(string keterangan)
        {
            AddCheckBoxView(keterangan, new List<string>());
        }

        /// <summary>
        /// The first row switches the form to checkbox mode. otherData is handed to the row as
        /// customer code, name and phone. New rows start with an empty picker, so
        /// reloadPilihanCheckBox must run after Items and the rows are in place.
        /// </summary>
        public void AddCheckBoxView(string keterangan, List<string> otherData)
        {
            if (!checkBoxSelectMode)
            {
                checkBoxSelectMode = true;
                ReloadView();
            }
            if (checkList == null)
            {
                checkList = new List<CheckResult>();
            }
            CheckResult result = new CheckResult(keterangan);
            result.setOtherData(otherData);
            checkList.Add(result);
            stactCheckBox.Children.Add(result);
        }

        /// <summary>
        /// Copies each item's Keterangan into every row's picker, replacing what the picker held.
        /// </summary>
        public void reloadPilihanCheckBox()
        {
            Global.ShowLog("Mulai");
            foreach(CheckResult result in checkList)
            {
                Global.ShowLog("Data : " + result.Kode);
                result.reloadPilihan(Items);
            }
        }
    }

    /// <summary>
    /// One checkbox row: a checkbox titled with Kode next to a Picker in two equal columns;
    /// checking the box selects the first picker entry if none is chosen.
    /// </summary>
    public class CheckResult : ContentView
    {
        public string Kode
        {
            get;
            set;
        } = "";

        public string KodeCust
        {
            get;
            set;
        } = "";

        /// <summary>
        /// Read live from the picker, so it is "" until an entry is selected.
        /// </summary>
        public string Keterangan
        {
            get
            {
                return statusPemilik.SelectedItem?.ToString() ?? "";
            }
        }
        public string NamaCust
        {
            get;
            set;
        } = "";

        public string NoTelpn
        {
            get;
            set;
        } = "";

        /// <summary>
        /// Joins Kode, KodeCust, Keterangan, NamaCust and NoTelpn after turning each "." into
        /// XtitikX and each "," into XkomaX. The first three joins use separator and the last one
        /// "#titik#": "A.1", "C", "X", "N", "08" give "AXtitikX1.C.X.N#titik#08". A null field
        /// makes Replace throw, and the text built up to that point is returned.
        /// </summary>
        public string getAllDataAsString(string separator = ".")
        {
            string res = "";

            try
            {
                string[] data = new string[] { Kode, KodeCust, Keterangan, NamaCust, NoTelpn };
                for (int i = 0; i < data.Length; i++)
                {
                    string isi = data[i];
                    isi = isi.Replace(".", "XtitikX");
                    isi = isi.Replace(",", "XkomaX");
                    if (i == 0)
                    {
                        res = isi;
                    }
                    else if (i >= 4)
                    {
                        res += "#titik#" + isi;
                    }
                    else
                    {
                        res += separator + isi;
                    }
                }
            }
            catch
            {

            }
            return res;
        }

        /// <summary>
        /// Mirrors the checkbox through Checkdata_onChecked; setting it from code leaves the
        /// checkbox unchanged.
        /// </summary>
        public bool IsChecked
        {
            get;
            set;
        }

        Picker statusPemilik;
        public CheckResult(string kode, string kodeCust = "")
        {
            Kode = kode;
            KodeCust = kodeCust;
            IsChecked = false;
            RFCheckBox checkBox = new RFCheckBox()
            {
                Title = kode,
                ColorTitle = Xamarin.Forms.Color.Black,
                TitleSize = 16
            };

            checkBox.onChecked += Checkdata_onChecked;
            statusPemilik = new Picker()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };

            Grid grid1 = new Grid()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            grid1.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            grid1.Children.Add(checkBox, 0, 0);
            grid1.Children.Add(statusPemilik, 1, 0);

            base.Content = grid1;
        }

        /// <summary>
        /// Unchecking keeps the picker's current selection.
        /// </summary>
        private void Checkdata_onChecked(object sender, ItemModel e)
        {
            IsChecked = e.IsChecked;
            if (IsChecked && statusPemilik.SelectedIndex < 0)
            {
                statusPemilik.SelectedIndex = 0;
            }
        }

        private void AnswerChecked(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Replaces the picker entries with each item's Keterangan, keeping duplicates and order.
        /// </summary>
        public void reloadPilihan(List<ModelUmum> items)
        {
            if (statusPemilik.Items.Count > 0)
            {
                statusPemilik.Items.Clear();
            }

            foreach (ModelUmum model in items)
            {
                statusPemilik.Items.Add(model.Keterangan);
            }
        }

        /// <summary>
        /// Expects customer code, name and phone at indexes 0, 1 and 2. With one or two entries,
        /// KodeCust is set and the missing index then throws, which is swallowed, so NamaCust and
        /// NoTelpn keep their values. A null or empty list changes nothing.
        /// </summary>
        public void setOtherData(List<string> lsData)
        {
            try
            {
                if (lsData == null)
                {
                    lsData = new List<string>();
                }
                if(lsData.Count > 0)
                {
                    KodeCust = lsData[0];
                    NamaCust = lsData[1];
                    NoTelpn = lsData[2];
                }
            }
            catch
            {

            }
        }
    }
}
