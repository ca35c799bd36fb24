/*
 * Carries customer and vehicle suggestion data as strings, with a result list of the same type;
 * the class is internal to its assembly.
 */
using TalsaVex.Service;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TalsaVex.Models
{
    class SuggestCustSparepartSOLVENO : ResponseMain
    {
        public List<SuggestCustSparepartSOLVENO> result { get; set; } = new List<SuggestCustSparepartSOLVENO>();
        public String Cust { set; get; }
        public String NoPol { set; get; }
        public String NoRangka { set; get; }
        public String JenisKendaraan { set; get; }

        public String NamaCust { set; get; }

        public String Alamat { set; get; }

        /// <summary>
        /// The parameterless constructor leaves every property null, while the six-argument one
        /// copies each argument into the property of the same name.
        /// </summary>
        public SuggestCustSparepartSOLVENO() { }

        public SuggestCustSparepartSOLVENO(string Cust, string NoPol, string NoRangka, string JenisKendaraan,string NamaCust,string Alamat)
        {
            this.Cust = Cust;
            this.NoPol = NoPol;
            this.NoRangka = NoRangka;
            this.JenisKendaraan = JenisKendaraan;
            this.NamaCust = NamaCust;
            this.Alamat = Alamat;
        }
    }
}
