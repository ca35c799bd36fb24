using TalsaVex.Utils;
using Xamarin.Forms;

namespace TalsaVex.Dialog
{
    /// <summary>
    /// One choice of DialogSearchList / DialogMultySearch. A value "Nama#DETAIL#Jabatan" shows
    /// Nama as Value and Jabatan as Detail.
    /// </summary>
    public class DataPopup
    {
        const string TagDetail = "#DETAIL#";
        readonly string isi;

        public string Kode { get; set; }
        public bool isCheck { get; set; }

        public DataPopup(string kode, string value) : this(kode, value, false)
        {
        }

        public DataPopup(string kode, string value, bool check)
        {
            Kode = kode;
            isi = value;
            isCheck = check;
        }

        public string Value
        {
            get
            {
                int posisi = isi?.IndexOf(TagDetail) ?? -1;
                return posisi < 0 ? isi : isi.Substring(0, posisi);
            }
        }

        public string Detail
        {
            get
            {
                int posisi = isi?.IndexOf(TagDetail) ?? -1;
                return posisi < 0 ? "" : isi.Substring(posisi + TagDetail.Length);
            }
        }

        public string DataValue => Value;
        public string Name => Value;

        public ImageSource ImgCheck => isCheck ? Icon64.getIcon(Icon64.Check) : null;
    }
}
