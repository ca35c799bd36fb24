/*
 * Carries a spare part row of code, name and quantity as strings, plus a result list of the same
 * type.
 */
using TalsaVex.Service;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace TalsaVex.Models
{
    public class SparepartSOLVENO : ResponseMain
    {
        public List<SparepartSOLVENO> result { get; set; } = new List<SparepartSOLVENO>();
        public String Brg { get; set; }
        public String NamaBarang { get; set; }
        public String Jml { get; set; }
        /// <summary>
        /// Leaves all three properties null.
        /// </summary>
        public SparepartSOLVENO() { }

        public SparepartSOLVENO(string Brg, string NamaBarang, string Jml)
        {
            this.Brg = Brg;
            this.NamaBarang = NamaBarang;
            this.Jml = Jml;
        }
    }
}
