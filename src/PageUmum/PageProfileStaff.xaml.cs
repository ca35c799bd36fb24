/*
 * Shows the logged-in staff member's profile and lets them change their password, using two
 * layouts on one page that are swapped by toggling visibility. The toolbar's Password item opens
 * the password layout, and the back button closes it instead of leaving the page. Saving checks
 * that the entries are filled, that the old password matches App.StaffLogin ignoring case, and
 * that the new and confirm values match. It then asks for confirmation and posts an UPDATE
 * statement through WebService. On success it returns to the profile layout.
 */
using System;
using Acr.UserDialogs;
using TalsaVex.Service;
using MelsaFen;
using SuaveControls.MaterialForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TalsaVex.PageUmum
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PageProfileStaff : ContentPage
    {
        public PageProfileStaff()
        {
            InitializeComponent();
            Title = "Staff Profile";
            // Fields are filled once from App.staffLogin at construction; a null staff sets every
            // field to null through the ?. chain.
            initData(App.staffLogin);

            ToolbarItem ChangePassword = new ToolbarItem();
            ChangePassword.Text = "Password";
            ChangePassword.Clicked += ToolbarItemPassword_Clicked;
            ToolbarItems.Add(ChangePassword);
        }

        /// <summary>
        /// Returning true tells Xamarin.Forms the back press was handled, so the page stays open
        /// and only the profile layout comes back.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (layoutPassword.IsVisible)
            {
                layoutPassword.IsVisible = false;
                layoutProfile.IsVisible = true;
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        /// <summary>
        /// A sender that is not an Entry throws on the cast, and the empty catch turns that into a
        /// no-op.
        /// </summary>
        void ActionEntryUnFocus(object sender, EventArgs e)
        {
            try
            {
                ((Entry)sender).Unfocus();
            }
            catch { }
        }

        private void ToolbarItemPassword_Clicked(object sender, EventArgs e)
        {
            layoutPassword.IsVisible = true;
            layoutProfile.IsVisible = false;
        }

        void ActionSimpanPassword(object sender, EventArgs e)
        {
            bool valid = StaticItems.CekEntrysNotEmpty(edt_oldPass,edt_newPass,edt_confPass);

            if (valid)
            {
                try
                {
                    string oldPass = edt_oldPass.Text;
                    string newPass = edt_newPass.Text;
                    string confpass = edt_confPass.Text;
        
                    // If App.StaffLogin or its Password is null, the right side is null, Equals
                    // returns false, and the user sees Invalid Password.
                    if (oldPass.ToLower().Equals(App.StaffLogin?.Password?.ToLower()))
                    {
                        // Unlike the old-password check, this comparison is case-sensitive, so
                        // "Abc" and "abc" do not match.
                        if (newPass.Equals(confpass))
                        {
                            // ActionChangePassword is async void and is not awaited, so this
                            // handler returns before the confirm dialog closes.
                            ActionChangePassword(newPass);
                        }
                        else
                        {
                            DisplayAlert("Info", "New Password and Confirm Password not same", "OK");
                        }
                    }
                    else
                    {
                        DisplayAlert("Info", "Invalid Password", "OK");
                    }
                }
                catch
                {
                    DisplayAlert("Info","please try againt","OK");
                }
            }
            else
            {
                DisplayAlert("Info", "please insert your password", "OK");

            }
        }

        public void initData(MasterStaff staff)
        {
            try
            {
                edt_Kode.Text = staff?.kodesales;
                edt_Nama.Text = staff?.NamaLengkap;
                edt_alamat.Text = staff?.Alamat;
                edt_telp.Text = staff?.Telp;
                edt_spv.Text = staff?.kodesupervisior;
                edt_jabatan.Text = staff?.Jabatan;
                edt_username.Text = staff?.UserName;
            }
            catch {}
        }

        async void ActionChangePassword(string newpassword)
        {
            bool isValid = await DisplayAlert("Confirm", "Are you sure to change your password?", "Yes", "No");
            if (isValid)
            {
                // The loading dialog is disposed when the using block ends, including through the
                // early return in the failure branch.
                using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true))
                {
                    // Single quotes are doubled so each value stays inside its SQL string literal;
                    // for example, O'Neil becomes O''Neil.
                    string sql = " UPDATE MasterStaff SET Password ='" + newpassword?.Replace("'", "''") + "' WHERE UserName ='" + App.staffLogin?.UserName?.Replace("'", "''") + "'";
                    ResponseMain response = await WebService.PostData<ResponseMain>(1, sql);

                    // Both the static WebService.pesan, read after the call, and the response
                    // status must pass, compared case-insensitively.
                    if (WebService.pesan.ToLower().Equals("success") && response.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");
                        await DisplayAlert("Success", "Sukses Update Password", "Oke");
                        layoutPassword.IsVisible = false;
                        layoutProfile.IsVisible = true;
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + response.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                        return;
                    }
                }
            }
        }
    }
}
