/*
 * Holds one chat thread summary and derives a status label, its colour and a short last-message
 * time for listing.
 */
using System;
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    public class MasterChat:ResponseMain
    {
		public string Kode { get; set; }
		public string KodePelanggan { get; set; }
		public string NamaCust { get; set; }
		public string KodeStaff { get; set; }
		public string NamaStaff { get; set; }
		public int StClose { get; set; }
		public DateTime LastChat { get; set; }
		public string Chatting { get; set; }
		public List<MasterChat> result { get; set; }
        public string StatusChat {
            get
            {
                try
                {
                    // Closed takes priority over Free. A null KodeStaff throws inside the try and
                    // yields an empty label, and so does an assigned staff code.
                    if (StClose == 1) {
						return "Closed";
					}

					if (KodeStaff.Equals("")) {
						return "Free";
					}
				}
				catch { }
				return "";
			}
		}
		public System.Drawing.Color ColorStatusChat
		{
			get
			{
				try
				{
					if (StClose == 1)
					{
						return System.Drawing.Color.Red;
					}

					if (KodeStaff.Equals(""))
					{
						return System.Drawing.Color.Green;
					}
				}
				catch { }
				return System.Drawing.Color.Transparent;
			}
		}
		public string DateChat {
			get {
				// Messages from today show only the time, and older ones show the day and
				// abbreviated month.
				if(LastChat.Date == DateTime.Today)
                {
					return LastChat.ToString("HH:mm");
                }else
                {
					return LastChat.ToString("dd-MMM");
				}
			}
		} 
	}
}
