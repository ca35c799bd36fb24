using System.Collections.Generic;

namespace TalsaVex.Dialog
{
    /// <summary>
    /// Result of DialogMultySearch: Status false is a cancel; AllData is true when every item was
    /// ticked.
    /// </summary>
    public class CallBackMultySelect
    {
        public bool Status { get; set; }
        public bool AllData { get; set; }
        public List<DataPopup> ListData { get; set; } = new List<DataPopup>();

        public CallBackMultySelect(bool status)
        {
            Status = status;
        }

        public void Add(DataPopup data)
        {
            ListData.Add(data);
        }
    }
}
