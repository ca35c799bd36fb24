/*
 * Collects a new customer's details on a partial page, checks the note, asks for confirmation, and
 * posts the fields as positional "params[n]" values to "CUSTADDNEW". On success it can look up the
 * saved customer with "CUSTADDLAST", upload a profile photo over FTP with user-driven retries,
 * register it with "CUSTADDPHOTO", and then pop the page. LoadData and LoadSoal fill the page's
 * question and status lists and group the questions into Master_GroupSoal. They then copy the
 * groups for process "S0002" into Items_GroupSoal and build the action radio buttons. Both share
 * these lists and the StaticItems caches with the rest of the class, and each offers to clear them
 * and retry itself after a load failure. The reload toolbar action deletes the locally stored
 * questions so that the next load fetches them again.
 */
#pragma warning disable XFObsolete // Type or member is obsolete
namespace TalsaVex.MainView
{
    using System;
    using System.Collections.Generic;
    using global::Xamarin.Forms;
    using global::Xamarin.Forms.Xaml;

    public partial class Page_AddCust : global::Xamarin.Forms.ContentPage
    {
        /// <summary>
        /// The note comes from entryCatatanCust unless showCatatanOnHeader is set, in which case
        /// the header's TextCatatan replaces it. An empty note stops here, before the confirmation
        /// prompt and before any network call.
        /// </summary>
        private async void OnButtonNextReview_Clicked(object sender, System.EventArgs e) {
  string catatanCust = StaticItems.getDataText( this.entryCatatanCust.Text );
   bool checkCatatan;
  if(this.showCatatanOnHeader )  catatanCust = StaticItems.getDataText( this.detailCust.TextCatatan );
  checkCatatan = StaticItems.CekNotEmpty( catatanCust );
  if( ! checkCatatan ) 
   {
    await DisplayAlert( "Info", "Silahkan isi Catatan Customer yang anda tambahkan." , "Ok") ;
    return;
   }
  bool answer = await DisplayAlert("Confirm", "Do you want to save this Customer?", "Yes", "No");
  if (answer) {
          // The loading dialog is disposed whenever the using block exits, including the early
          // return after a successful save and the path through the catch below.
          using (Acr.UserDialogs.UserDialogs.Instance.Loading("Loading...", null, "Cancel", true, null)) {
              try {
                   string custPhone = StaticItems.getDataText( this.entryCustPhone.Text );
                   custPhone = StaticItems.formatPhone( custPhone , "0" );
                   string custAdress = StaticItems.getDataText( this.entryCustAddress.Text ); 
                   string kelurahan = StaticItems.getDataText( this.entryCustKelurahan.Text );
                   string kecamatan = StaticItems.getDataText( this.entryCustKecamatan.Text );
                   string city = StaticItems.getDataText( this.entryCustCity.Text );
                   string userlogin = MelsaFen.App.staffLogin.UserName;
                   string kodeStatus = getKodeStatus( this.radioAction.TextSelected );
                   string carModel = getCarModel( kodeStatus );
                   
                   // kodecust is read from the logged-in staff's KodeStaff, not from any customer
                   // field, and the same value is sent as params[0] in all three API calls.
                   string kodecust = MelsaFen.App.staffLogin.KodeStaff;
                   List<Service.Respons.Jawaban>listdefault = getDataLastUnit();
                   
                   int count = 1;
                   string jawaban = "";
                   // Answers are joined as "Kode.JawabanUser" pairs, with a comma written only
                   // before the second and later entries. For example, questions Q1 and Q2 with
                   // answers A and B give "Q1.A,Q2.B". An empty Items_Review leaves jawaban as "".
                   foreach(Service.Respons.Pertanyaan item in this.Items_Review)
                   {
                       jawaban += ( ( jawaban.Equals( "" ) ) ? "" : "," ) + cekString( item.Kode ) + "." + cekString( item.JawabanUser );
                    }
                   
                   // Vehicle entries are numbered from 1 by count and take the form
                   // "n.Kode.Keterangan.Tahun". For example, two entries give "1.a.b.c,2.d.e.f".
                   string kendaraan = "";
                   foreach(Service.Respons.Jawaban item in listdefault)
                   {
                       kendaraan += ( ( kendaraan.Equals( "" ) ) ? "" : "," ) + count.ToString() + "." + cekString( item.Kode ) + "." + cekString( item.Keterangan ) + "." + cekString( item.Tahun );
                       count ++;
                    } 
                   // The server receives these values only by their index, so the order of the
                   // keys must stay as it is. Only the name and the address pass through CekPetik.
                   // params[10] takes the demographic radio's ValueSelected, while kodeStatus
                   // comes from the action radio's TextSelected.
                   Dictionary<string, string> parameters = new Dictionary<string, string>{ 
                           { "params[0]", kodecust },
                           { "params[1]",  userlogin },
                           { "params[2]",  StaticItems.CekPetik(this.entryCustName.Text) },
                           { "params[3]",  kodeStatus },
                           { "params[4]",  custPhone },
                           { "params[5]",  StaticItems.CekPetik(custAdress) },
                           { "params[6]",  kelurahan },
                           { "params[7]",  kecamatan},
                           { "params[8]",  city },
                           { "params[9]",  carModel },
                           { "params[10]",  this.radioDemografi.ValueSelected },
                           { "params[11]",  jawaban },
                           { "params[12]",  kendaraan },
                           { "params[13]",  catatanCust },   
                       };
                       // The final argument is false in every PostApiLoad call in this page. After
                       // each call, WebService.pesan holds the transport outcome that the
                       // following checks read.
                       var result = await WebService.PostApiLoad<Service.ResponseMain>( "CUSTADDNEW" , parameters, false );
                       // The save counts as successful only when WebService.pesan equals "success"
                       // and the response status equals "true", both compared case-insensitively.
                       // Any other combination goes to the else branch, which builds its message
                       // from WebService.pesan.
                       if( WebService.pesan.ToLower().Equals( "success" ) && result.status.ToLower().Equals( "true" ) )
                        {
                            Global.ShowLog( "Sukses Simpan " );
                            
                            bool done;
                            // The photo step runs only when path_file holds non-whitespace text.
                            // Without a photo, the save goes straight to the success alert.
                            if( ( !String.IsNullOrEmpty(this.path_file) && !String.IsNullOrWhiteSpace(this.path_file) ) )
                             {
                                  string filename = "" ;
                                  var checkparameters = new Dictionary<string, string>{ 
                                               { "params[0]", kodecust }, 
                                               { "params[1]", userlogin }, 
                                       };
                                  
                                  // The just-saved customer is found by querying with the staff
                                  // code and user name. The file name is built from the Kode of
                                  // the last row returned, for example "C01_PROFILE.jpg". If no
                                  // rows come back, filename stays "".
                                  var checkresult = await WebService.PostApiLoad<Service.Respons.Customer>( "CUSTADDLAST" , checkparameters, false );
                                  if( WebService.pesan.ToLower().Equals( "success" ) && checkresult.result.Count > 0 )
                                   {
                                        foreach(Service.Respons.Customer item in checkresult.result)
                                         {
                                           filename = item.Kode + "_PROFILE.jpg" ;
                                          }
                                    }
                                  done = false;
                                  // This loop repeats until Upload returns true or the user
                                  // declines another try; only an uploaded photo is registered.
                                  while( !done ) 
                                   {
                                     // Upload gets the local path, a second path made by inserting
                                     // "2" before the .jpg or .png extension (for example "x.jpg"
                                     // becomes "x2.jpg"), and the remote file name. Replace
                                     // changes every occurrence of ".jpg" or ".png" in the path,
                                     // not only the extension.
                                     done = await  new FTPConnect().Upload( this.path_file, this.path_file.Replace( ".jpg", "2.jpg" ).Replace( ".png", "2.png" ), filename ) ;
                                     if( !done && !await DisplayAlert( "Warning", "Gagal Upload Foto, Apakah anda ingin upload ulang?", "Ya", "Tidak" ) ) {
                                       break;
                                      }
                                    }
                                  Dictionary<string, string> parametersPhoto = new Dictionary<string, string>{ 
                                           { "params[0]", kodecust }, 
                                           { "params[1]", userlogin }, 
                                           { "params[2]", "PROFILE" }, 
                                           { "params[3]", filename }, 
                                       };
                                   // CUSTADDPHOTO is called only after an upload has succeeded.
                                   // Its result is not read, so a failure to register the photo
                                   // still leads to the success alert.
                                   if( done ) {
                                   var resultphoto = await WebService.PostApiLoad<Service.ResponseMain>( "CUSTADDPHOTO" , parametersPhoto, false );
                                    }
                                 
                            }
                            
                            
                            // The flag is set and the success alert is shown whether or not the
                            // photo was uploaded, because the customer record is already saved at
                            // this point.
                            StaticItems.adaCustBaru = true;
                            await DisplayAlert("Success", "Success Add Customer!", "Oke");
                            // An error from PopAsync is swallowed, so the user stays on this page,
                            // and the return still ends the handler.
                            try {   
                                await Navigation.PopAsync();
                            }
                            catch { 
                                }
                            return;
                        }
                        else {
                            Global.ShowLog( "Gagal Simpan : " + WebService.pesan  + " <> " + result.pesan);
                            // The value 1 and the fallback text go to getErrMessage together with
                            // the raw WebService.pesan. The fallback matches the message used in
                            // the catch below.
                            string defaultErrorMessage = StaticItems.getErrMessage( WebService.pesan , 1, "Some Proses Failed, Please Submit again!" );
                            await DisplayAlert("Info", defaultErrorMessage, "Oke");
                         }
                        
                    }
                catch (Exception ee)
                {
                    // Any exception thrown while reading fields, posting, looking up or uploading
                    // lands here. That includes a null response object whose status is read above.
                    await DisplayAlert("Warning", "Some Proses Failed, Please Submit again!", "Oke");
                    Global.ShowLog( "Gagal Simpan : " + ee.Message );
                }
            }
        }
    }
    
    /// <summary>
    /// For the group at index counterSOal, each question takes JawabanUser from the first entry in
    /// listJawabanUser with an equal Kode. Questions with no match keep their current answer. The
    /// objects are changed in place, so every list that holds them sees the new answers. A bad
    /// index or a null Kode is logged and stops the copy partway.
    /// </summary>
    public void setJawaban( List<Service.Respons.Pertanyaan> listJawabanUser , int counterSOal ) {
     try {
      foreach (Service.Respons.Pertanyaan item in Items_GroupSoal[ counterSOal ].ListPertanyaan) {
        foreach ( Service.Respons.Pertanyaan act in listJawabanUser ) {
          if( item.Kode.Equals( act.Kode ) ) {
            item.JawabanUser = act.JawabanUser;
            break;
          }
         }
        }
       } catch (Exception ex) {
        Global.ShowLog( "Gagal : " + ex.Message );
        }
      }
    
    /// <summary>
    /// Appends to Items_GroupSoal every master group whose Proses equals next, ignoring case, and
    /// returns how many were added. An empty next adds nothing and returns 0. A null next throws
    /// inside the try and also returns 0. Calling it twice with the same code adds the same groups
    /// twice.
    /// </summary>
    public int NextQuestionProses( string next ) {
     int counter = 0 ;
     try{
     if( ! next.Equals( "" ) ) {
     foreach (Service.Respons.GroupPertanyaan item in Master_GroupSoal) {
       if( ( item.Proses ).ToUpper().Equals( next.ToUpper() ) ) {
         Items_GroupSoal.Add( item );
         counter ++;
          }
        }
       }
      }
      catch {
       }
    return counter;
    }
    
    /// <summary>
    /// Statuses come from the StaticItems cache when it is non-empty. Otherwise they are fetched
    /// and stored both here and in the cache. Questions are fetched on every call.
    /// </summary>
    public async void LoadData() {
     bool adaErrorLoad = false;
     using ( Acr.UserDialogs.UserDialogs.Instance.Loading( "Loading..." , null , "Cancel" , true , null ) ) {
            try {
    
            //Load Status
            if( StaticItems.Items_Status.Count <= 0 ) {
              var respons = await WebService.PostApiLoad<Service.Respons.Jawaban>( "STATUSCUST" , null , false );
              if( WebService.pesan.ToLower().Equals( "success" ) ) {
                Global.ShowLog( "Status : " + respons.result.Count.ToString() );
                // A successful but empty status response changes neither list and does not count
                // as a load error.
                if( respons.result.Count > 0 ) {
                  if( Items_Status.Count > 0 ) Items_Status.Clear();
                  foreach ( Service.Respons.Jawaban itemResult in respons.result ) {
                    Items_Status.Add( itemResult );
                     }
                if( StaticItems.Items_Status.Count > 0 ) StaticItems.Items_Status.Clear();
                  foreach (Service.Respons.Jawaban item in Items_Status) {
                     StaticItems.Items_Status.Add( item );
                   }
                 }
                
               }
               else {
                adaErrorLoad = true;
                }
              
              }
              else {
               if( Items_Status.Count > 0 ) Items_Status.Clear();
               Global.ShowLog( "Status Temp : " + Items_Status.Count.ToString() );
               foreach (Service.Respons.Jawaban item in StaticItems.Items_Status) {
                Items_Status.Add( item );
                }
              }
            
            
            //Load Pertanyaan
            Items_soal = await TalsaVex.Utils.MasterData.GetDataPertanyaan(); 
             // Errors inside GetDataPertanyaan are reported through the static
             // MasterData.adaErrorLoad flag rather than thrown. The flag is therefore read right
             // after the call.
             if( TalsaVex.Utils.MasterData.adaErrorLoad ) {
              adaErrorLoad = true;
             }
            
            }
           catch ( Exception eX ) {
             adaErrorLoad = true;
             Global.ShowLog( "Pesan errX: " + eX.Message );
             }
             
           // Grouping runs in its own try even after a load error, so whatever data did arrive
           // still fills the page before the retry prompt.
           try {
            
            // Each question is offered to every existing group through cekData. A new group is
            // created from the question only when no group accepts it. Master_GroupSoal therefore
            // grows as the loop runs, and later questions are also checked against groups created
            // earlier in the same loop.
            if( Items_soal.Count>0) {
             foreach ( Service.Respons.Pertanyaan item in Items_soal ) {
                    bool found = false ;
                    foreach (Service.Respons.GroupPertanyaan group in Master_GroupSoal) {
                       // found stays true once any group matches, so a matched item does not
                       // create a new group.
                       found = group.cekData( item ) || found; 
                      }
                     if( ! found ) {
                         Master_GroupSoal.Add( new Service.Respons.GroupPertanyaan( item ) );
                       }
                }
             }
            NextQuestionProses( "S0002" ); 
            
            //Radio Button
            if( this.Items_Status.Count > 0 ) {
             this.radioAction.ClearItems( );
              int counter = 0;
              foreach ( Service.Respons.Jawaban item in this.Items_Status ) {
                  // Only the first status is checked, so radioAction has a selection when its
                  // TextSelected is passed to cekShowDemografi just below.
                  this.radioAction.AddItem( new MelsaFen.EvraRex.ItemModel( item.Keterangan, item.NextProses ){ IsChecked = ( counter == 0 ) } );
                  counter ++;
              }
             }
             this.cekShowDemografi( this.radioAction.TextSelected );
             }
            catch ( Exception e ) {
             Global.ShowLog( "Pesan err: " + e.Message );
            }
           }
           
     // A retry clears all four lists and calls LoadData again without awaiting it. This repeats
     // for as long as loads fail and the user answers Yes.
     if( adaErrorLoad ) {
             bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
            if (answer) {
                Items_soal.Clear();
                Master_GroupSoal.Clear();
                Items_GroupSoal.Clear();
                Items_Status.Clear();
                LoadData();
            } 
        }
        else {
                // Only a load without errors marks the page as loaded and copies the questions
                // into the StaticItems.Items_soal cache, replacing its previous contents.
                this.isloadData = true;
                StaticItems.Items_soal.Clear();
                foreach( var item in Items_soal ) { StaticItems.Items_soal.Add( item ); }
            }
        
  }
  
  /// <summary>
  /// Works like LoadData, except that statuses are neither fetched nor cleared. The radio buttons
  /// are rebuilt from whatever Items_Status already holds, and a retry keeps those statuses.
  /// </summary>
  public async void LoadSoal() {
     bool adaErrorLoad = false;
     using ( Acr.UserDialogs.UserDialogs.Instance.Loading( "Loading..." , null , "Cancel" , true , null ) ) {
            try {
            
            //Load Pertanyaan
            Items_soal = await TalsaVex.Utils.MasterData.GetDataPertanyaan(); 
             if( TalsaVex.Utils.MasterData.adaErrorLoad ) {
              adaErrorLoad = true;
             }
            
            }
           catch ( Exception e ) {
             adaErrorLoad = true;
             Global.ShowLog( "Pesan errX: " + e.Message );
             }
             
           try {
            
            if( Items_soal.Count>0) {
             foreach ( Service.Respons.Pertanyaan item in Items_soal ) {
                    bool found = false ;
                    foreach (Service.Respons.GroupPertanyaan group in Master_GroupSoal) {
                       found = group.cekData( item ) || found; 
                      }
                     if( ! found ) {
                         Master_GroupSoal.Add( new Service.Respons.GroupPertanyaan( item ) );
                       }
                }
             }
            NextQuestionProses( "S0002" ); 
            
            //Radio Button
            if( this.Items_Status.Count > 0 ) {
             this.radioAction.ClearItems( );
              int counter = 0;
              foreach ( Service.Respons.Jawaban item in this.Items_Status ) {
                  this.radioAction.AddItem( new MelsaFen.EvraRex.ItemModel( item.Keterangan, item.NextProses ){ IsChecked = ( counter == 0 ) } );
                  counter ++;
              }
             }
             this.cekShowDemografi( this.radioAction.TextSelected );
             }
            catch ( Exception e ) {
             Global.ShowLog( "Pesan err: " + e.Message );
            }
           }
           
     if( adaErrorLoad ) {
             bool answer = await DisplayAlert("Confirm", "Ada Proses Load data yang gagal, apakah kamu mau load ulang", "Yes", "No");
            if (answer) {
                Items_soal.Clear();
                Master_GroupSoal.Clear();
                Items_GroupSoal.Clear();
                LoadSoal();
            } 
        }
        else {
                this.isloadData = true;
                StaticItems.Items_soal.Clear();
                foreach( var item in Items_soal ) { StaticItems.Items_soal.Add( item ); }
            }
        
  }
   
 /// <summary>
 /// After confirmation, the MasterSoal and DetailSoal tables, the question cache and the control's
 /// cache are emptied, so the next question load has no stored questions to reuse. Page 2 of the
 /// main page is then shown.
 /// </summary>
 private async void ToolbarReloadSoal_Clicked(object sender, System.EventArgs e)
        {
          try {
             
            bool answer = await DisplayAlert("Konfirmasi", "Apakah anda yakin ingin merefresh pertanyaan?. Jika iya, Halaman ini akan di restart.", "Ya", "Tidak");
            if (answer) {
                 SQLiteDB.DBLite.Execute( "DELETE FROM MasterSoal" );
                 SQLiteDB.DBLite.Execute( "DELETE FROM DetailSoal" );
                 StaticItems.Items_soal.Clear();
                 this.customPertanyaan.ClearCache() ; 
                 // PopAsync is not awaited; any error is swallowed by the empty catch. It comes
                 // first, so the push of the new page waits for it and the pop takes this page.
                 Navigation.PopAsync()  ;
                 MelsaFen.App.pageutama.ShowPage( 2 ); 
            }
             } catch {  
            }
            
        } 
    }
}
#pragma warning restore XFObsolete // Type or member is obsolete
