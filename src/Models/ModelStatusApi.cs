/*
 * Tracks a fixed number of success flags, all false at first; SetSuccess marks one, reset clears
 * all, and CekStatus reads one.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace TalsaVex.Models
{
    public class ModelStatusApi
    {
        public List<bool> lsStatus = new List<bool>();

        public ModelStatusApi(int jmlStatus = 1)
        {
            lsStatus = new List<bool>();
            for (int a = 0; a < jmlStatus; a++) { lsStatus.Add(false); }
        }

        public bool CekStatus(int index)
        {
            // Any index at or past the end reads as true. For example, with 3 flags CekStatus(5)
            // is true, while CekStatus(1) stays false until SetSuccess(1) is called.
            return (index < lsStatus.Count) ? lsStatus[index] : true;
        }

        public void SetSuccess(int index)
        {
            if (index < lsStatus.Count) { lsStatus[index] = true; }
        }

        public void reset()
        {
            for (int a = 0; a < lsStatus.Count; a++) { lsStatus[a] = false; }
        }
    }
}
