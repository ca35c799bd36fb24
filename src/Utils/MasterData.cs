/*
 * Loads and caches the app's master data: module access and menu lists, survey questions with
 * their answers, region lists, and a phone lookup that opens a chat message. Each loader first
 * checks an in-memory list in StaticItems, then the local SQLite tables, then the web service. The
 * outcome of each web call is read from WebService.pesan straight after the call. Questions and
 * answers fetched from the server are upserted by Kode into MasterSoal and DetailSoal, so a later
 * GetDataPertanyaanLokal can rebuild them offline. Exceptions are caught inside each method, and
 * callers see an empty list, adaErrorLoad or a false result instead.
 */
using Xamarin.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Plugin.Connectivity;
using Acr.UserDialogs;

using SQLite;
using TalsaVex.Service.Respons;
using TalsaVex.Dialog;
using Rg.Plugins.Popup.Services;
using TalsaVex.Utils;

namespace TalsaVex.Utils
{
	/// <summary>
	/// Every member is static, so adaErrorLoad, listJawaban and the popup fields are process-wide
	/// state shared by all callers.
	/// </summary>
	public class MasterData
	{
		/// <summary>
		/// Returns the StaticItems.Items_ModulAkses list object itself once it is filled, so a
		/// caller that edits the result edits the cache. With the default ulang of 1, a first
		/// failed request leads to one recursive call with 0. If that call also fails, it returns a
		/// new empty list.
		/// </summary>
		public async static Task<List<ModulAkses>> GetModulAkses(int ulang = 1)
		{
			try
			{
				// A non-empty cache returns at once, so the service is asked only while the cache
				// is empty.
				if (StaticItems.Items_ModulAkses.Count > 0)
				{
					return StaticItems.Items_ModulAkses;
				}

				ModulAkses mdata = await WebService.PostApiLoad<ModulAkses>("MODULAKSES", null, false);

				// WebService.pesan holds the status of the last call. It is compared
				// case-insensitively, and "no internet" ends the attempt with an empty list. Any other
				// failure is asked again ulang more times, then ends the same way.
				if (WebService.pesan.ToLower().Equals("success"))
				{
					Global.ShowLog("modul akses : " + mdata.result.Count.ToString());
					// A successful reply with zero rows falls through to the empty list, and the
					// cache stays empty, so the next call asks the server again.
					if (mdata.result.Count > 0)
					{
						foreach (ModulAkses modul in mdata.result)
						{
							StaticItems.Items_ModulAkses.Add(modul);
						}
						return StaticItems.Items_ModulAkses;
					}
				}
				else if (ulang > 0 && !WebService.pesan.ToLower().Equals("no internet"))
				{
					List<ModulAkses> hasil = await GetModulAkses(ulang - 1);
					return hasil;
				}
			}
			catch
			{

			}

			return new List<ModulAkses>();
		}

		/// <summary>
		/// Fills Items_Menu from the MasterMenu table first and requests PAGEMENU only when both
		/// are empty. The cache check ignores jabatan, so a cached menu is returned whatever
		/// jabatan is passed. Each row from the server is cached and also written to MasterMenu
		/// through simpanTLocal.
		/// </summary>
		public async static Task<List<ModulAkses>> GetMenuData(string jabatan, int ulang = 1)
		{
			try
			{
				await GetMenuDataLokal();
				if (StaticItems.Items_Menu.Count > 0)
				{
					return StaticItems.Items_Menu;
				}

				Dictionary<string, string> parms = new Dictionary<string, string>();

				parms.Add("params[0]", jabatan);
				ModulAkses mdata = await WebService.PostApiLoad<ModulAkses>("PAGEMENU", parms, false);

				if (WebService.pesan.ToLower().Equals("success"))
				{
					Global.ShowLog("modul akses : " + mdata.result.Count.ToString());
					if (mdata.result.Count > 0)
					{
						foreach (ModulAkses modul in mdata.result)
						{
							StaticItems.Items_Menu.Add(modul);
							simpanTLocal(modul);
						}
						return StaticItems.Items_Menu;
					}
				} 
				else if(ulang > 0 && !WebService.pesan.ToLower().Equals("no internet")) 
				{
					// hit ulang Servicenya 
					List<ModulAkses> hasil = await GetMenuData(jabatan, ulang - 1);
					return hasil;
				}
			}
			catch
            {

            }

			return new List<ModulAkses>();
		}

		/// <summary>
		/// Each MasterMenu row is copied field by field into a ModulAkses and appended to the
		/// shared cache. If an exception stops the loop partway, the cache keeps the rows added so
		/// far, while the caller gets a fresh empty list.
		/// </summary>
		public async static Task<List<ModulAkses>> GetMenuDataLokal()
		{
			try
			{
				if (StaticItems.Items_Menu.Count > 0)
				{
					return StaticItems.Items_Menu;
				}
				List<MasterMenu> masterMenu = SQLiteDB.DBLite.Query<MasterMenu>("SELECT * FROM MasterMenu");
				foreach (MasterMenu m in masterMenu)
				{
					ModulAkses modul = (ModulAkses)SQLiteDB.CopyObjectValue(m, new ModulAkses());
					StaticItems.Items_Menu.Add(modul);
				}
				return StaticItems.Items_Menu;
			}
			catch { }

			return new List<ModulAkses>();
		}

		/// <summary>
		/// GetDataPertanyaan resets this to false at the start of each call and sets it to true
		/// when any request or step fails. Until the first call it reads true.
		/// </summary>
		public static bool adaErrorLoad = true; 

		/// <summary>
		/// Tries three sources in order. If StaticItems.Items_soal has items, they are copied into
		/// a new list. Otherwise the local tables are tried, and their questions are copied into
		/// that cache. Otherwise questions and answers are fetched from the server. Questions
		/// fetched from the server go only into the returned list and the database, not into
		/// StaticItems.Items_soal, so the next call loads them from the local tables.
		/// </summary>
		public async static Task<List<Pertanyaan>> GetDataPertanyaan()
		{
			List<Pertanyaan> Items_soal = new List<Pertanyaan>();
			adaErrorLoad = false;
			try
			{
				if (StaticItems.Items_soal.Count <= 0)
				{
					Items_soal = await GetDataPertanyaanLokal();
					if (Items_soal.Count > 0)
					{
						foreach (Pertanyaan m in Items_soal)
						{
							StaticItems.Items_soal.Add(m);
						}
					} 
					else
					{
						Pertanyaan mdata = await WebService.PostApiLoad<Pertanyaan>("ADDCUSTGETSOAL", null, false); 
						if (WebService.pesan.ToLower().Equals("success"))
						{
							Global.ShowLog("Pertanyaan : " + mdata.result.Count.ToString());
							if (mdata.result.Count > 0)
							{
								foreach (Pertanyaan soal in mdata.result)
								{
									Items_soal.Add(soal);
									try
									{
										SimpanSoal(soal);
									}
									catch { }
								}
							}
						}
						else
						{
							adaErrorLoad = true;
						}

						List<Jawaban> list_query = new List<Jawaban>();

						Jawaban jawaban = await WebService.PostApiLoad<Jawaban>("ADDCUSTGETJAWABAN", null, false);
						if (WebService.pesan.ToLower().Equals("success"))
						{
							Global.ShowLog("Jawaban : " + jawaban.result.Count.ToString());
							if (jawaban.result.Count > 0)
							{
								foreach (Jawaban jwb in jawaban.result)
								{
									// Answers with LoadQuery "1" whose Keterangan contains
									// ":kodelink" are attached directly. Other "1" answers are
									// queued for the paged requests below. Any other LoadQuery is
									// attached directly. The search stops at the first question
									// whose cekData returns true. Every answer is saved whichever
									// branch it takes.
									if (jwb.LoadQuery.Equals("1"))
									{
										if (jwb.Keterangan.ToLower().Contains(":kodelink"))
										{
											foreach (Pertanyaan s in Items_soal)
											{
												if (s.cekData(jwb))
												{
													break;
												}
											}
										} else
										{
											list_query.Add(jwb);
										}
									} 
									else
									{
										foreach (Pertanyaan s in Items_soal)
										{
											if (s.cekData(jwb))
											{
												break;
											}
										}
									}
									try
									{
										SimpanJawaban(jwb);
									}
									catch { }
								}
							}
						}
						else
						{
							adaErrorLoad = true;
						}

						if (list_query.Count > 0)
						{
							foreach (Jawaban dataQuery in list_query)
							{
								try
								{
									// Pages start at 1 and the loop repeats while a page returns
									// 100 or more rows. For example, pages of 100 and then 37 rows
									// make two requests. A failed request leaves loadedData at 0,
									// which ends the loop for that query after one try.
									int page = 1;
									int loadedData = 0; 
									do
									{
										loadedData = 0;
										try
										{
											Dictionary<string, string> parms = new Dictionary<string, string>();
											parms.Add("token", "YOUR_API_TOKEN");
											parms.Add("kode", dataQuery.Kode);
											parms.Add("page", page.ToString());
											Jawaban jawabanx = await WebService.PostApiURL<Jawaban>("getJawabanQuery2", parms);
											if (WebService.pesan.ToLower().Equals("success"))
											{
												Global.ShowLog("Jawaban : " + dataQuery.Kode + " <> " + jawabanx.result.Count.ToString());
												if (jawabanx.result.Count > 0)
												{
													foreach (Jawaban add in jawabanx.result)
													{
														try
														{
															// When StaticItems.CekNotEmpty(add.Kode) is true,
															// Kode is first replaced by LinkedCode with spaces
															// turned into "-" and "/" into "_". The question
															// code and the normalised Keterangan are then put in
															// front. For example, KodePertanyaan "Q1",
															// Keterangan "Kota A/B" and Kode "7" give
															// "Q1Kota-A_B7". This keeps the same option under
															// different questions from sharing one DetailSoal
															// key. If any of these fields throws, Kode keeps
															// whatever value it had reached.
															if (StaticItems.CekNotEmpty(add.Kode))
															{
																add.Kode = add.LinkedCode.Replace(" ", "-").Replace("/", "_");
															}
															add.Kode = dataQuery.KodePertanyaan + add.Keterangan.Replace(" ", "-").Replace("/", "_") + add.Kode;
														}
														catch { }
														// The expanded answer takes the question code and
														// NextProses of the answer that produced it, so it
														// is stored under that answer's question.
														add.KodePertanyaan = dataQuery.KodePertanyaan;
														add.NextProses = dataQuery.NextProses;
														foreach (Pertanyaan s in Items_soal)
														{
															if (s.cekData(add))
															{
																break;
															}
														}
														try
														{
															SimpanJawaban(add);
														}
														catch { }
													}
												}
												loadedData = jawabanx.result.Count;
												page++;
											}
											else
											{
												adaErrorLoad = true;
											}
										}
										catch
										{
											adaErrorLoad = true;
										}
									} while (loadedData >= 100);
								}
								catch
								{
									adaErrorLoad = true;
								}
							}

						}
					}
				}
				else
				{
					foreach (Pertanyaan m in StaticItems.Items_soal)
					{
						Items_soal.Add(m);
					}
				}
			}
			catch
			{
				adaErrorLoad = true;
			}

			return Items_soal; 
		}

		/// <summary>
		/// Downloads all questions and answers again and upserts them into MasterSoal and
		/// DetailSoal using the same rules and paging as GetDataPertanyaan. It does not touch
		/// StaticItems.Items_soal or adaErrorLoad. It returns false if any request failed or threw,
		/// although rows saved before the failure stay saved. Answers containing ":kodelink" are
		/// only saved, not queued.
		/// </summary>
		public async static Task<System.Boolean> SyncronUlangDataPertanyaan()
		{
			System.Boolean isSuccess = true;
			try
			{
				
				Pertanyaan mdata = await WebService.PostApiLoad<Pertanyaan>("ADDCUSTGETSOAL", null, false);
				if (WebService.pesan.ToLower().Equals("success"))
				{
					Global.ShowLog("Pertanyaan : " + mdata.result.Count.ToString());
					if (mdata.result.Count > 0)
					{
						foreach (Pertanyaan soal in mdata.result)
						{
							try
							{
								SimpanSoal(soal);
							}
							catch { }
						}
					}
				}
				else
				{
					isSuccess = false;
				}

				List<Jawaban> list_query = new List<Jawaban>();

				Jawaban jawaban = await WebService.PostApiLoad<Jawaban>("ADDCUSTGETJAWABAN", null, false);
				if (WebService.pesan.ToLower().Equals("success"))
				{
					Global.ShowLog("Jawaban : " + jawaban.result.Count.ToString());
					if (jawaban.result.Count > 0)
					{
						foreach (Jawaban jwb in jawaban.result)
						{
							if (jwb.LoadQuery.Equals("1"))
							{
								if (jwb.Keterangan.ToLower().Contains(":kodelink"))
								{
									
								}
								else
								{
									list_query.Add(jwb);
								}
							}
							
							try
							{
								SimpanJawaban(jwb);
							}
							catch { }
						}
					}
				}
				else
				{
					isSuccess = false;
				}

				if (list_query.Count > 0)
				{
					foreach (Jawaban dataQuery in list_query)
					{
						try
						{
							int page = 1;
							int loadedData = 0;
							do
							{
								// Reset before each request so that a failed page leaves 0 and
								// ends the loop.
								loadedData = 0;
								Dictionary<string, string> parms = new Dictionary<string, string>();
								parms.Add("token", "YOUR_API_TOKEN");
								parms.Add("kode", dataQuery.Kode);
								parms.Add("page", page.ToString());
								Jawaban jawabanx = await WebService.PostApiURL<Jawaban>("getJawabanQuery2", parms);
								if (WebService.pesan.ToLower().Equals("success"))
								{
									Global.ShowLog("Jawaban : " + dataQuery.Kode + " <> " + jawabanx.result.Count.ToString());
									if (jawabanx.result.Count > 0)
									{
										foreach (Jawaban add in jawabanx.result)
										{
											try
											{
												if (StaticItems.CekNotEmpty(add.Kode))
												{
													add.Kode = add.LinkedCode.Replace(" ", "-").Replace("/", "_");
												}
												add.Kode = dataQuery.KodePertanyaan + add.Keterangan.Replace(" ", "-").Replace("/", "_") + add.Kode;
											}
											catch { }
											add.KodePertanyaan = dataQuery.KodePertanyaan;
											add.NextProses = dataQuery.NextProses;
											try
											{
												SimpanJawaban(add);
											}
											catch { }
										}
									}
									loadedData = jawabanx.result.Count;
									page++;
								}
								else
								{
									isSuccess = false;
								}
							} while (loadedData >= 100);
						}
						catch
						{
							isSuccess = false;
						}
					}

				}
				
			}
			catch
			{
				isSuccess = false;
			}

			return isSuccess;
		}

		/// <summary>
		/// Rebuilds questions and their answers from rows with StatusData 0. Answers are read
		/// ordered by KodePertanyaan and then InitialTAM, so they reach cekData in that order. Rows
		/// with LoadQuery "0" are attached. Rows with any other LoadQuery value are attached only
		/// when Keterangan contains ":kodelink". The expanded child rows therefore count only when
		/// their own LoadQuery is "0". If an error occurs partway, the questions built so far are
		/// returned.
		/// </summary>
		public async static Task<List<Pertanyaan>> GetDataPertanyaanLokal()
		{
			List<Pertanyaan> Items_soal = new List<Pertanyaan>();
			try
			{
				List<MasterSoal> masterSoal = SQLiteDB.DBLite.Query<MasterSoal>("Select * From  MasterSoal Where StatusData=0  ");
				foreach (MasterSoal m in masterSoal)
				{
					Pertanyaan modul = (Pertanyaan)SQLiteDB.CopyObjectValue(m, new Pertanyaan());
					Items_soal.Add(modul);
				}
				Global.ShowLog("Jml Soal : " + masterSoal.Count.ToString());
				List<DetailSoal> detilSoal = SQLiteDB.DBLite.Query<DetailSoal>("Select * From  DetailSoal Where StatusData=0 ORDER BY KodePertanyaan ASC, InitialTAM ASC "); 
				foreach (DetailSoal m in detilSoal)
				{
					Jawaban modul = (Jawaban)SQLiteDB.CopyObjectValue(m, new Jawaban());
					if (modul.LoadQuery.Equals("0"))
					{
						foreach (Pertanyaan s in Items_soal)
						{
							if (s.cekData(modul))
							{
								break;
							}
						}	
					} else
					{
						if (modul.Keterangan.ToLower().Contains(":kodelink"))
						{
							foreach (Pertanyaan s in Items_soal)
							{
								if (s.cekData(modul))
								{
									break;
								}
							}
						}	
					}
				}
				Global.ShowLog("Jml Jawaban : " + detilSoal.Count.ToString());
			}
			catch (Exception e)
			{
				Global.ShowLog("Gagal Simpan : " + e.Message);
			}

			return Items_soal;
		}

		/// <summary>
		/// Returns the MasterWilayah rows whose KodeMaster equals kode, which defaults to "2", as
		/// DataPopup items built from Kode and Keterangan with true. If an error occurs, the items
		/// built so far are returned.
		/// </summary>
		public async static Task<List<DataPopup>> GetDataWilayahLokal(String kode="2")
		{
			List<DataPopup> Items_Provinsi = new List<DataPopup>(); 
			try
			{
				List<MasterWilayah> masterProvinsi = SQLiteDB.DBLite.Query<MasterWilayah>("Select * From MasterWilayah Where KodeMaster=? ", kode);
				foreach (MasterWilayah m in masterProvinsi)
				{
					Items_Provinsi.Add(new DataPopup(m.Kode, m.Keterangan, true));
				}
				Global.ShowLog("Jml Wilayah : " + masterProvinsi.Count.ToString());
			}
			catch (Exception e)
			{
				Global.ShowLog("Gagal Simpan : " + e.Message);
			}
			return Items_Provinsi;
		}

		public static void SimpanWilayah(MasterWilayah wilayah)
		{
			try
			{
				// Any status other than "1" is stored as "0". After an existence check by Kode,
				// the row is updated if found and inserted otherwise.
				if (wilayah.StatusData != "1")
				{
					wilayah.StatusData = "0";
				}
				List<MasterWilayah> cekExist = SQLiteDB.DBLite.Query<MasterWilayah>("SELECT * FROM MasterWilayah WHERE Kode = ? ", wilayah.Kode);
				int retInt = -1;
				if (cekExist.Count > 0)
				{
					retInt = SQLiteDB.DBLite.Update(wilayah);
				}
				else
				{
					retInt = SQLiteDB.DBLite.Insert(wilayah);
				}
			}
			catch (Exception e)
			{
				Global.ShowLog("Gagal Simpan : " + e.Message);
			}
		}

		public static void SimpanSoal(Pertanyaan soalX)
		{
			try
			{
				// cek kode klo sdh ada ganti , klo blm tambah
				MasterSoal soal = (MasterSoal)SQLiteDB.CopyObjectValue(soalX, new MasterSoal());
				// Any status other than 1 becomes 0. GetDataPertanyaanLokal reads only rows with
				// 0, so a question saved with 1 is hidden from the local load.
				if (soal.StatusData != 1) {
					soal.StatusData = 0;
				}

				List<MasterSoal> cekExist = SQLiteDB.DBLite.Query<MasterSoal>("SELECT * FROM MasterSoal WHERE Kode = ? ", soal.Kode);
				int retInt = -1;
				if (cekExist.Count > 0)
				{
					retInt = SQLiteDB.DBLite.Update(soal);
				}
				else
				{
					retInt = SQLiteDB.DBLite.Insert(soal);
				}
			}
			catch (Exception e)
			{
				Global.ShowLog("Gagal Simpan : " + e.Message);
			}
		}

		public static void SimpanJawaban(Jawaban jwb)
		{
			try
			{
				// cek kode klo sdh ada ganti , klo blm tambah
				DetailSoal detilSoal = (DetailSoal)SQLiteDB.CopyObjectValue(jwb, new DetailSoal());
				// The same rule as for questions applies. An answer stored with StatusData 1 is
				// skipped by GetDataPertanyaanLokal.
				if (detilSoal.StatusData != 1)
				{
					detilSoal.StatusData = 0;
				}

				List<DetailSoal> cekExist = SQLiteDB.DBLite.Query<DetailSoal>("SELECT * FROM DetailSoal WHERE Kode = ? ", detilSoal.Kode);
				int retInt = -1;
				if (cekExist.Count > 0)
				{
					retInt = SQLiteDB.DBLite.Update(detilSoal);
				}
				else
				{
					retInt = SQLiteDB.DBLite.Insert(detilSoal);
				}
			}
			catch (Exception e)
			{
				Global.ShowLog("Gagal Simpan : " + e.Message);
			}
		}

		/// <summary>
		/// SQLiteDB.createQueryLite builds SQL text for MasterMenu keyed on "Kode", and
		/// SQLiteDB.Execute runs it. If this fails, the error is logged and the menu item exists
		/// only in the memory cache.
		/// </summary>
		public static void simpanTLocal(ModulAkses menu)
		{
			try
			{
				MasterMenu model = (MasterMenu)SQLiteDB.CopyObjectValue(menu, new MasterMenu());
				string query = SQLiteDB.createQueryLite(model, new string[] { "Kode" }, 1, "MasterMenu");
				int i = SQLiteDB.Execute(query);
			}
			catch (Exception e)
			{
				Global.ShowLog("Gagal Simpan : " + e.Message);
			}
		}

		/// <summary>
		/// Filled only by addJawaban and read by getJawaban. No method here clears it.
		/// </summary>
		public static List<Jawaban> listJawaban = new List<Jawaban>();

		/// <summary>
		/// Skips an answer when one with the same Keterangan and LinkedCode is already held, so the
		/// first copy wins. For example, adding ("A", "L1") twice keeps one entry, while ("A",
		/// "L2") is added. A null list is recreated before the check.
		/// </summary>
		public static void addJawaban(Jawaban jwb)
		{
			if (listJawaban == null)
			{
				listJawaban = new List<Jawaban>();
			}
			bool isFound = false;
			foreach (Jawaban jwbs in listJawaban)
			{
				if (jwbs.Keterangan.Equals(jwb.Keterangan) && jwbs.LinkedCode.Equals(jwb.LinkedCode)) 
				{
					isFound = true;
					break;
				}
			} 
			if (!isFound)
			{
				listJawaban.Add(jwb); 
			}
		}

		/// <summary>
		/// Returns a new list of the held answers whose LinkedCode matches linkKode exactly,
		/// including case. It is empty when CekNotEmpty rejects linkKode or when an entry throws
		/// during comparison.
		/// </summary>
		public static List<Jawaban> getJawaban(String linkKode)
		{
			List<Jawaban> datas = new List<Jawaban>();
			try
			{
				if (StaticItems.CekNotEmpty(linkKode))
				{
					foreach (Jawaban jwbs in listJawaban)
					{
						if (jwbs.LinkedCode.Equals(linkKode))
						{
							datas.Add(jwbs);
						}
					}
				}
			}
			catch { }
			return datas;
		}

		/// <summary>
		/// These fields carry state from GetWhatsAppData to the OtherSelected callback, which runs
		/// after the async method has already returned.
		/// </summary>
		static DialogSearchList popupType = null;
		static List<ModelUmum> Items_whatsapps = new List<ModelUmum>();

		/// <summary>
		/// Because the method is async void, callers cannot await it, and errors surface only as
		/// messages. The request sends the item's Kode, IDData as params[0], and the logged-in
		/// staff's code and username. More than one result opens a picker, exactly one result is
		/// sent at once, and none shows "Data Tidak Ditemukan". The loading dialog closes once the
		/// picker has been pushed, not once a choice has been made.
		/// </summary>
		public async static void GetWhatsAppData(ModelUmum data, string IDData="")
		{
			using (UserDialogs.Instance.Loading("Loading...", null, "Cancel", true)) 
			{
				try
				{
					Dictionary<string, string> parms = new Dictionary<string, string>();
					parms.Add("kode", data.Kode);
					parms.Add("token", "YOUR_API_TOKEN");
					parms.Add("params[0]", IDData); // id plus / id rule
					parms.Add("kodestaff", MelsaFen.App.StaffLogin.KodeStaff);
					parms.Add("username", MelsaFen.App.StaffLogin.UserName);
					ModelUmum rder = await WebService.PostApiURL<ModelUmum>("detailReportAction", parms);
					if (WebService.pesan.ToLower().Equals("success"))
					{
						List<DataPopup> nLs = new List<DataPopup>();
						// The list is emptied on every success, so OtherSelected matches only the
						// latest results.
						if (Items_whatsapps == null)
						{
							Items_whatsapps = new List<ModelUmum>();
						}
						else if (Items_whatsapps.Count > 0)
						{
							Items_whatsapps.Clear();
						}
						foreach (ModelUmum umum in rder.result)
						{
							Items_whatsapps.Add(umum);
							nLs.Add(new DataPopup(umum.Kode, umum.Keterangan,true));
						}
						if (nLs.Count > 1)
						{
							// A new popup is created on each call, and the handler is attached
							// only to this instance.
							popupType = new DialogSearchList(nLs);
							popupType.HasSystemPadding = true;
							popupType.TitleData = "Pilih NoHP";
							popupType.ShowSearch = false;
							popupType.CallbackEvent += OtherSelected;
							await PopupNavigation.Instance.PushAsync(popupType, true);
						}
						else if (nLs.Count == 1)
						{
							SendWhatsAppNow(Items_whatsapps[0]);
						}
						else 
						{
							StaticItems.ShowMessage("Info", "Data Tidak Ditemukan");
						}
						
					}
					else
					{
						Global.ShowLog("Gagal Simpan : " + WebService.pesan + " <> " + rder.pesan);
						string mpesan = StaticItems.getErrMessage(WebService.pesan, 1, "Some Proses Failed, Please Submit again!");
						StaticItems.ShowMessage("Info", mpesan);
					}
				}
				catch (Exception ex)
				{
					StaticItems.ShowMessage("Warning", "Some Proses Failed, Please Submit again!");
					Global.ShowLog("Gagal Simpan : " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Sends the first stored entry whose Kode equals the chosen item's Kode. If nothing
		/// matches, nothing happens.
		/// </summary>
		private static void OtherSelected(object sender, DataPopup e)
		{
			foreach (ModelUmum mdl in Items_whatsapps)
			{
				if (mdl.Kode.Equals(e.Kode))
				{
					SendWhatsAppNow(mdl);
					break;
				}
			}
		}

		/// <summary>
		/// Kode is the number, formatted by StaticItems.formatPhone with "62", and Data is the
		/// message text, both placed into a whatsapp send URI. Any failure, including an unopenable
		/// URI, is ignored without a message.
		/// </summary>
		public async static void SendWhatsAppNow(ModelUmum item)
		{
			try
			{
				string phone = StaticItems.formatPhone(item.Kode, "62"); 
				var msg = item.Data;

				Uri uri = new Uri("whatsapp://send?phone=" + phone + "&text=" + msg);
				await StaticItems.ExecuteUri(uri);

			} catch { }
		}
	}

}
