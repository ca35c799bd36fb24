/*
 * Holds two pieces of static state shared across the app: the report list fetched at start and a
 * flag. CustomIsi's SBE tile checks and sets the flag. LoadMasterReport records rows and clears
 * the flag on failure. A tile tap reads the list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TalsaVex.Service.Respons;

namespace TalsaVex.MainView
{
    //data global, untuk menyimpan task-task report saat start application sekali saja

    static class DataMaster
    {

        
        private static List<MasterReport> _lists;
       

        /// <summary>
        /// The flag is false until setFinish is called, and setLoadFalse sets it back to false.
        /// </summary>
        private static bool dataFinish;
    
        static DataMaster()
        {
            _lists = new List<MasterReport>();
        }
    

        /// <summary>
        /// The method has no await, so it completes at once. It returns the live list itself, so
        /// later Record or ClearData calls change what callers hold.
        /// </summary>
        public static async Task<List<MasterReport>> getList()
        {
            return _lists;
        }

        public static void Record(MasterReport dataku)
        {
            _lists.Add(dataku);
        }

        public static void ClearData()
        {
            _lists.Clear();
        }

        /// <summary>
        /// Sets the flag to true and returns true.
        /// </summary>
        public static bool setFinish()
        {
            return dataFinish =  true;
            
        }

        public static bool readLoad()
        {
            
            return dataFinish;

        }

        public static bool setLoadFalse()
        {

            return dataFinish = false;

        }




    }

}
