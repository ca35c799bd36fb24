/*
 * Lets the user edit one stored answer of a customer and writes the change back as a batch of SQL
 * statements posted through WebService. The page starts on the edited question alone (groupSoal).
 * If the stored answer was "tunai" and the new one is "kredit", it steps through question groups
 * whose Proses is "S0006", taken from StaticItems.Items_soal, one group per Submit. counterSoal
 * tracks which screen is shown, and setJawaban must run before any move so the answers on screen
 * are kept. The save adds insert-or-update statements for those follow-up questions.
 */
using System;
using System.Collections.Generic;
using TalsaVex.Service;
using TalsaVex.Service.Respons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Acr.UserDialogs;
using System.Linq;
using System.Globalization;


namespace TalsaVex.DetailView
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PageEditJawaban : ContentPage
	{
        /// <summary>
        /// Customer code placed in the WHERE clause and in the insert values of every statement in
        /// the saved batch.
        /// </summary>
        private String KodeCust = "";
        Pertanyaan datasoal;
        Jawaban datajawab;
        /// <summary>
        /// Wraps only the edited question; it is shown when counterSoal is 0, and each of its
        /// questions always gets an UPDATE on save.
        /// </summary>
        GroupPertanyaan groupSoal ;
        List<GroupPertanyaan> Items_GroupSoal;
        /// <summary>
        /// Flattened follow-up questions, filled only after the user confirms in ProsesNext; when
        /// it is non-empty, the save adds insert-or-update statements.
        /// </summary>
        public List<Pertanyaan> Items_Review;
        /// <summary>
        /// 0 means groupSoal is on screen; k means Items_GroupSoal[k-1] is on screen.
        /// </summary>
        int counterSoal;
        /// <summary>
        /// Stored answer before editing; it is the baseline for choosing the follow-up flow and for
        /// the S0006 delete.
        /// </summary>
        private String last_answer = "";

        public PageEditJawaban(Pertanyaan soal,Jawaban jawab,String cust)
        {
            InitializeComponent ();
            Title = "Edit Jawaban";
            KodeCust = cust;
            datasoal = soal;
            datajawab = jawab;
            Items_GroupSoal = new List<GroupPertanyaan>();
            Items_Review = new List<Pertanyaan>();
            
            // Copies the stored answer into the question before the first LoadData, so the edit
            // starts from the current value.
            datasoal.JawabanUser = datajawab.Keterangan;
            last_answer = datajawab.Keterangan;
            
            groupSoal = new GroupPertanyaan(datasoal);
            customPertanyaan.LoadData(groupSoal.ListPertanyaan,false);
            counterSoal = 0; 
            
        }

        /// <summary>
        /// Steps back one screen. Example: with counterSoal 3, ProsesBack gets the Proses of groups
        /// 2 and 1, the counter drops to 2 and group 1 is loaded.
        /// </summary>
        void OnButtonBack_Clicked(System.Object sender, System.EventArgs e)
        {
            try
            {
                if (counterSoal > 1)
                {
                    ProsesBack(Items_GroupSoal[counterSoal-1].Proses, Items_GroupSoal[counterSoal-2].Proses);
                    counterSoal--;
                    customPertanyaan.LoadData(Items_GroupSoal[counterSoal-1].ListPertanyaan,false);

                }
                else if (counterSoal > 0)
                {
                    // Going back to the edited question drops every follow-up group, so the next
                    // Submit collects them again (collection runs only on an empty list).
                    Items_GroupSoal.Clear();
                    counterSoal--;
                    customPertanyaan.LoadData(groupSoal.ListPertanyaan, false);
                }
                else
                {
                    Navigation.PopAsync();
                }
            }
            catch { 
                    
            }
            
        }

        async void OnButtonSubmit_Clicked(System.Object sender, System.EventArgs e)
        {
            if (customPertanyaan.HasAnswer())
            {
                // Stores the answers on screen before deciding, so the check below sees the new
                // value.
                setJawaban(customPertanyaan.listJawabanUser);
                Global.ShowLog("Next Proses : "+ customPertanyaan.nextProses);
                bool kondisi=false;
                try{
                    // Inside try so a null answer leaves kondisi false instead of throwing.
                    kondisi = groupSoal.ListPertanyaan[0].JawabanUser.ToLower().Equals("kredit");
                }catch{}
               
                // Only a change from "tunai" to "kredit" (any letter case) opens the follow-up
                // flow; any other change goes straight to confirm and save.
                if ((last_answer.ToLower().Equals("tunai")) && (kondisi))
                {
                    if (StaticItems.Items_soal.Count > 0 && Items_GroupSoal.Count==0)
                    {
                        foreach (Pertanyaan p in StaticItems.Items_soal)
                        {
                            if (p.Proses.ToUpper().Equals("S0006"))
                            {
                                bool ada = false;
                                foreach (GroupPertanyaan p1 in Items_GroupSoal)
                                {
                                    // ada is overwritten on each pass, so only the result from the
                                    // last group in the list counts.
                                    ada = p1.cekData(p);
                                }
                                if (ada == false)
                                {
                                    Items_GroupSoal.Add(new GroupPertanyaan(p));
                                }
                            }
                        }
                    }
                    ProsesNext();
                }else{
                    bool answer = await DisplayAlert("Confirm", "Apakah anda ingin mengimpan FollowUp ini?", "Yes", "No");

                    if (answer == true)
                        simpanPerubahan();
                }

                
                
            }
            else
            {
                await DisplayAlert("Warning", "Please Select your Answer!", "Ok");
            }
        
        }

        /// <summary>
        /// Sets the button label from the counter before advancing. Example with 2 groups: counter
        /// 0 gives NEXT and moves to 1; counter 1 gives NEXT and moves to 2; counter 2 gives
        /// SUBMIT, and because 3 &lt; 3 is false, it asks to save.
        /// </summary>
        public async void ProsesNext()
        {
            if (counterSoal == (Items_GroupSoal.Count))
            {
                buttonSubmit.Text = "SUBMIT";
            }
            else
            {
                buttonSubmit.Text = "NEXT";
            }

            // Same as counterSoal < Items_GroupSoal.Count.
            if ((counterSoal + 1) < (Items_GroupSoal.Count + 1))
            {
                counterSoal++;
                customPertanyaan.LoadData(Items_GroupSoal[counterSoal-1].ListPertanyaan, false);
            }
            else
            {
                bool answer = await DisplayAlert("Confirm", "Apakah anda ingin mengimpan FollowUp ini?", "Yes", "No");
                if (answer == true)
                {
                    // Rebuilt from all groups, so answers changed by going back and forth are
                    // picked up in their latest state.
                    Items_Review.Clear();
                    foreach (GroupPertanyaan p in Items_GroupSoal)
                    {
                        foreach (Pertanyaan p1 in p.ListPertanyaan)
                        {
                            Global.ShowLog("Review Jawab :" + p1.JawabanUser);
                            Items_Review.Add(p1);
                        }
                    }
                    simpanPerubahan();
                }
            }
        }

        /// <summary>
        /// When the two codes differ, it resets customPertanyaan.nextProses to kodelast and removes
        /// every group whose Proses equals kodelast, ignoring case. The loop runs from the end, so
        /// RemoveAt does not shift indices still to be visited. Equal codes remove nothing.
        /// </summary>
        public void ProsesBack(String kodelast,String kodenew)
        { 
            try{
                if (!kodelast.ToUpper().Equals(kodenew.ToUpper()))
                {
                    customPertanyaan.nextProses = kodelast;                    
                    for (int i = Items_GroupSoal.Count - 1; i >= 0; i--)
                    {
                        try
                        {
                            if(Items_GroupSoal[i].Proses.ToUpper().Equals(kodelast.ToUpper()))
                            {
                                Global.ShowLog("Clear Proses : "+ kodelast + " <> " +Items_GroupSoal[i].GroupPage.ToString());
                                Items_GroupSoal.RemoveAt(i);
                            }
                        }
                        catch (Exception ex) {
                            Global.ShowLog("error Clear Proses : " + kodelast + "<>" + ex.Message );
                             }

                    }
                }

                
            }catch{
            } 
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside its '...' literal, for example O'Neil
        /// becomes O''Neil; null is passed through.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        private async void simpanPerubahan()
        {          

            // The loading dialog stays up for the whole save and closes when the using block ends.
            using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null))
            {
                try{
                    bool cek = true;

                if (cek)
                {
                    string UserName = MelsaFen.App.staffLogin.UserName;
                    string[] separator = UserName.Split('@');
                    // Set before the request is sent, so it stays set whatever the outcome.
                    StaticItems.adaPerubahanDetailCust = true;
                    string query = "";
                    bool adacmsucc = false;
                    // One UPDATE for each edited question; adacmsucc records whether any new
                    // answer is "tunai".
                    foreach (Pertanyaan p in groupSoal.ListPertanyaan)
                    {
                        query = query + "  UPDATE DetailCustomer SET Keterangan='" + EscapeSql(p.JawabanUser) + "', Operator = '" + EscapeSql(UserName) + "', TglEntry = GETDATE() WHERE KodeCust='" + EscapeSql(KodeCust) + "' and KodeSoal='" + EscapeSql(p.Kode) + "'  ";
                        if (p.JawabanUser.ToLower().Equals("tunai"))
                        {
                            adacmsucc = true;
                        }
                    }

                    // A change from "kredit" to "tunai" deletes this customer's rows whose
                    // KodeSoal is "S0006" followed by at least one character, because the LIKE
                    // underscore matches exactly one character.
                    if ((last_answer.ToLower().Equals("kredit")) && (adacmsucc))
                    {
                        query = query+ "  DELETE FROM DetailCustomer  WHERE KodeCust='" + EscapeSql(KodeCust) + "' AND KodeSoal LIKE 'S0006_%'     ";

                    }
                        if (Items_Review.Count > 0)
                    {
                        
                        // One timestamp is shared by every inserted row; the new Kode is the
                        // question code, an underscore and this value.
                        string timpath = DateTime.Now.ToString("yyyyMMddHHmmssffff", CultureInfo.InvariantCulture);
                        foreach (Pertanyaan p in Items_Review)
                        {
                            // Inserts the answer row if this customer has none for the question;
                            // otherwise it updates Keterangan, Operator and TglEntry.
                            query = query +" IF(NOT EXISTS(Select Kode FROM DetailCustomer WHERE KodeCust='" + EscapeSql(KodeCust) +
                                                    "' and KodeSoal='" + EscapeSql(p.Kode) + "' )) BEGIN " +
                                                    " INSERT INTO DetailCustomer " +
                                                    " (KodeCust,KodeSoal,Kode,Keterangan,CreateBy,Operator) " +
                                                    " VALUES " +
                                                    " ('" + EscapeSql(KodeCust) + "','" + EscapeSql(p.Kode) + "','" + EscapeSql(p.Kode) + "_"+timpath+"','" + EscapeSql(p.JawabanUser) + "','" + EscapeSql(UserName) + "','" + EscapeSql(UserName) + "') " +
                                                    " END ELSE BEGIN " +
                                                    " UPDATE DetailCustomer SET Keterangan='" + EscapeSql(p.JawabanUser) + "'"+
                                                    ", Operator = '" + EscapeSql(UserName) + "', TglEntry = GETDATE() WHERE KodeCust='" + EscapeSql(KodeCust) + "' and KodeSoal='" + EscapeSql(p.Kode) + "' END ";
                        }
                    }

                        // The whole batch goes out in a single request.
                        string jsondata = WebService.getQueryMasterCommit(query);

                        ResponseMain data = await WebService.PostData<ResponseMain>(1, jsondata, "");
                    
                        
                        

                    // Success needs both the WebService.pesan text "success" and a response status
                    // of "true".
                    if (WebService.pesan.ToLower().Equals("success") && data.status.ToLower().Equals("true"))
                    {
                        Global.ShowLog("Sukses Simpan ");

                            StaticItems.adaFolllowUpBaru = true;
                            await DisplayAlert("Success", "Sukses Update Data!", "Oke");
                            try{
                                // The page is popped only after the success dialog is closed; a
                                // failed pop is ignored.
                                await Navigation.PopAsync();
                            }catch{                           
                                        
                                        
                            }
                            
                    }
                    else
                    {
                        Global.ShowLog("Gagal Simpan : " + WebService.pesan+" <> "+ data.pesan);
                        await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
                    }
                }                               
                    
           }catch(Exception)
           {
                await DisplayAlert("Info", "Some Proses Failed, Please Submit again!", "Oke");
           }      

           }

        }

        /// <summary>
        /// Copies answers by matching Kode into the group on screen: groupSoal when counterSoal is
        /// 0, otherwise Items_GroupSoal[counterSoal-1]. A question with no match keeps its earlier
        /// answer, and the first match ends the inner search.
        /// </summary>
        public void setJawaban(List<Pertanyaan> listJawabanUser)
        {
            try
            {

                if (counterSoal > 0)
                {
                    foreach (Pertanyaan p in Items_GroupSoal[counterSoal - 1].ListPertanyaan)
                    {
                        foreach (Pertanyaan p1 in listJawabanUser)
                        {
                            if (p.Kode.Equals(p1.Kode))
                            {
                                p.JawabanUser = p1.JawabanUser;
                                Global.ShowLog("Jawab :" + p1.JawabanUser);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    foreach (Pertanyaan p in groupSoal.ListPertanyaan)
                    {
                        foreach (Pertanyaan p1 in listJawabanUser)
                        {
                            if (p.Kode.Equals(p1.Kode))
                            {
                                p.JawabanUser = p1.JawabanUser;
                                Global.ShowLog("Jawab1 :" + p1.JawabanUser);
                                break;
                            }
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // Failures such as a null Kode are only logged, and the answers copied before the
                // failure stay in place.
                Global.ShowLog("Gagal : " + ex.Message);
            }
        }
	}
}
