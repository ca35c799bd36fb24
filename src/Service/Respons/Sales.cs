/*
 * Holds one staff record deserialized from a service response, inheriting the common response
 * fields from ResponseMain. It also carries a nested result list of further Sales records, so one
 * type serves both a single record and a list response.
 */
using System.Collections.Generic;

namespace TalsaVex.Service.Respons
{
    public class Sales: ResponseMain
    {
        public string KodeStaff { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string NamaLengkap { get; set; }
        public string Alamat { get; set; }
        public string Telp { get; set; }
        public string Jabatan { get; set; }
        public string kodesales { get; set; }
        public string kodesupervisior { get; set; }
        public string TokenFireBase { get; set; }
        public string LastPing { get; set; }
        public int Aktif { get; set; }
        public int LogedIn { get; set; }
        public string DeviceID { get; set; }
        public string DeviceName { get; set; }
        public string DeviceOS { get; set; }
        public string TglMasuk { get; set; }
        public string TglResign { get; set; }
        public int JmlSales { get; set; }
        public string Agama { get; set; }
        public string SubJabatan { get; set; }
        public string TglLahir { get; set; }
        public string NamaJabatan { get; set; }
        public string NIP { get; set; }

        /// <summary>
        /// Filled when the response returns several staff records rather than one.
        /// </summary>
        public List<Sales> result { get; set; }

        /// <summary>
        /// Display label built from JmlSales, so a count of 5 gives "Sales : 5".
        /// </summary>
        public string showJmlSales
        {
            get
            {
                return "Sales : " + JmlSales.ToString();
            }
        }
    }
}
