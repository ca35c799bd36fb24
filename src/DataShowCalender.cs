/*
 * Test page that shows a CalenderView opened on today and, when a date button is clicked, logs and
 * alerts the value stored in that button's ClassId.
 */
using TalsaVex.Dialog;
using TalsaVex.Utils;
using MelsaFen.EvraRex;
using System;
using Xamarin.Forms;

namespace TalsaVex
{
    public class DataShowCalender : ContentPage
    {
        public DataShowCalender()
        {
            Title = "Test Calender";
            CalenderView calenderView = new CalenderView();
            calenderView.ClickedCommand += Btn_tgl_Clicked;
            calenderView.DateShow = DateTime.Now;

            Content = calenderView;
        }

        private void Btn_tgl_Clicked(object sender, EventArgs e)
        {
            // The sender must be a Button, otherwise this cast throws.
            string tglSelected = ((Button)sender).ClassId;
            Global.ShowLog("Show DateX : " + tglSelected);
            DisplayAlert("Success", "Load Tgl " + tglSelected, "OK");
        }
    }
}
