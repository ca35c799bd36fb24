/*
 * Represents one chat message and derives bubble layout and colours from whether the message
 * counts as the logged-in user's own. isMyChat drives MarginChat, posisiChat, ColorChat and
 * TextColorChat, so changing its rule moves and recolours every bubble. CekDate and CekId set
 * showDate and IsContinue by comparing this message with a date and a sender ID supplied by the
 * caller.
 */
using System;
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    public class DetailChat:ResponseMain
    {
		public string Kode { get; set; }
		public string Chatting { get; set; }
		public string Pengirim { get; set; }
		public string id_asal { get; set; }
		public string id_tujuan { get; set; }
		public DateTime ChatDate { get; set; }
		public List<DetailChat> result { get; set; }
		public bool showDate { get; set; }
		public string StatusMessage { get; set; } = "S"; //  S: Sent / kirim, D: Deliverd / AtDevice, R : Read / atChat
		public string IsAdmin { get; set; } = "";
		public string DateChat {
			get
			{
				// The month name depends on the current culture. Today and the previous day are
				// replaced by words, and the whole result is upper-cased, e.g. "TODAY".
				string result = ChatDate.ToString("MMMM dd, yyyy");
				if (ChatDate.Date == DateTime.Today) {
					result = "Today";
				}
				else if (ChatDate.Date == DateTime.Today.AddDays(-1))
				{
					result = "Yesterday";
				}
				
				return result.ToUpper();
			}
		}
		public string TimeChat { 
			get {
				return ChatDate.ToString("HH:mm");
			}
		}
		public bool isMyChat
        {
            get
            {
				bool result = true;
                try
                {
					Global.ShowLog("IsAdmin:" + IsAdmin);
					// A message with IsAdmin "1" always counts as mine. Otherwise it must match
					// the logged-in staff code after trimming and lower-casing. If StaffLogin or
					// its KodeStaff is null the comparison is false, and a null IsAdmin or id_asal
					// throws and leaves the default true.
					if (!IsAdmin.ToLower().Equals("1"))
					{
						if (!id_asal.Trim().ToLower().Equals(MelsaFen.App.StaffLogin?.KodeStaff?.Trim().ToLower()))
                        {
							result = false;
                        }
					}

				}
				catch { }
				return result;
            }
        }
		public Xamarin.Forms.Thickness MarginChat
        {
            get
            {
                if (isMyChat) {
					// An 80-unit left margin pushes own messages to the right, matching the End
					// alignment in posisiChat.
					return new Xamarin.Forms.Thickness(80,1,1,1);
				}
				return new Xamarin.Forms.Thickness(1, 1, 80, 1);
			}
        }
		public Xamarin.Forms.LayoutOptions posisiChat
		{
			get
			{
				if (isMyChat)
				{
					return Xamarin.Forms.LayoutOptions.End;
				}
				return Xamarin.Forms.LayoutOptions.Start;
			}
		}
		public Xamarin.Forms.Color ColorChat
        {
            get
            {
                if (isMyChat)
                {
					return Xamarin.Forms.Color.White;
				}
				return Xamarin.Forms.Color.FromHex("#2196F3");
			}
        }
		public Xamarin.Forms.Color StatusColor
        {
            get
            {
                switch (StatusMessage.Trim())
                {
					case "Admin":
						return Xamarin.Forms.Color.White;
					case "You":
						return Xamarin.Forms.Color.Black;
					case "N":
						return Xamarin.Forms.Color.Black;
					case "S":
						return Xamarin.Forms.Color.DarkBlue;
						case "D":
						return Xamarin.Forms.Color.Blue;
						case "R":
						return Xamarin.Forms.Color.Green;
						case "F":
						return Xamarin.Forms.Color.Red;

						default:
						return Xamarin.Forms.Color.Black;
				}
            }
        }
		public Xamarin.Forms.Color TextColorChat
		{
			get
			{
				if (isMyChat)
				{
					return Xamarin.Forms.Color.Black;
				}
				return Xamarin.Forms.Color.White;
			}
		}
		public bool IsContinue { get; set; }
        #region chat
        public void CekDate(DateTime date) {
            try
            {
				// Only the calendar dates are compared, so two messages on the same day at
				// different times give false.
				showDate = !(ChatDate.Date == date.Date);
			}
            catch
            { }
        }
        #endregion
        internal void CekId(string lastSenderID)
        {
			// True when this sender differs from lastSenderID. A null id_asal throws here, since
			// this method has no catch.
			IsContinue = !id_asal.Equals(lastSenderID);
		}
    }
}
