/*
 * Opens a new sqlite-net connection to a fixed .db3 file in the Personal folder on every call,
 * with storeDateTimeAsTicks true. The caller owns the returned connection and must close it.
 * SQLiteDB keeps one in a static field.
 */
using System;
using SQLite;
using Xamarin.Forms;
using TalsaVex;

[assembly: Dependency(typeof(SQLite_Connect))]

namespace TalsaVex
{
    public class SQLite_Connect : ISQLite
    {
        public SQLite_Connect() { }
        public SQLiteConnection GetConnection()
        {
            var sqliteFilename = "TORLEVEXSales.db3";
            string documentspath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            string libraryPath = documentspath;
            var path = System.IO.Path.Combine(libraryPath, sqliteFilename);

            var conn = new SQLite.SQLiteConnection(path, true);
            return conn;
        }
    }
}
