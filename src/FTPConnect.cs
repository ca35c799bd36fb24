using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

#pragma warning disable SYSLIB0014

namespace TalsaVex
{
    /// <summary>
    /// Customer photos on the FTP server named by the setting TALSAVEX_FTP, e.g.
    /// "ftp://user:pass@127.0.0.1:2121/"; files sit in that folder under their own names.
    /// </summary>
    public class FTPConnect
    {
        string internalPath = Global.getResource();

        /// <summary>
        /// Folder that Download writes into.
        /// </summary>
        public void setInternalPath(string path)
        {
            internalPath = path;
        }

        /// <summary>
        /// Sends a copy of sourceFile shrunk into resizeFile (or sourceFile itself when it can't
        /// be shrunk) as namaFile. False when the transfer fails.
        /// </summary>
        public async Task<bool> Upload(string sourceFile, string resizeFile, string namaFile)
        {
            try
            {
                string kirim = sourceFile;
                try
                {
                    new Global().ResizeImage(sourceFile, resizeFile, 1024);
                    if (File.Exists(resizeFile))
                    {
                        kirim = resizeFile;
                    }
                }
                catch (Exception ex)
                {
                    Global.ShowLog("Error Resize : " + ex.Message);
                }

                FtpWebRequest request = CreateRequest(namaFile, WebRequestMethods.Ftp.UploadFile);
                using (Stream tujuan = await request.GetRequestStreamAsync())
                using (FileStream file = File.OpenRead(kirim))
                {
                    await file.CopyToAsync(tujuan);
                }
                using (var response = (FtpWebResponse)await request.GetResponseAsync())
                {
                    Global.ShowLog("Upload " + namaFile + " : " + response.StatusDescription);
                }
                return true;
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Upload : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Saves namaFile from the server into the internal path. False when the transfer fails.
        /// </summary>
        public async Task<bool> Download(string namaFile)
        {
            try
            {
                FtpWebRequest request = CreateRequest(namaFile, WebRequestMethods.Ftp.DownloadFile);
                using (var response = (FtpWebResponse)await request.GetResponseAsync())
                using (Stream sumber = response.GetResponseStream())
                using (FileStream file = File.Create(Path.Combine(internalPath, namaFile)))
                {
                    await sumber.CopyToAsync(file);
                }
                return true;
            }
            catch (Exception ex)
            {
                Global.ShowLog("Error Download : " + ex.Message);
                return false;
            }
        }

        FtpWebRequest CreateRequest(string namaFile, string method)
        {
            string alamat = Environment.GetEnvironmentVariable("TALSAVEX_FTP");
            if (string.IsNullOrEmpty(alamat))
            {
                throw new InvalidOperationException("TALSAVEX_FTP belum diisi");
            }
            Uri server = new Uri(alamat.EndsWith("/") ? alamat : alamat + "/");
            Uri file = new UriBuilder(new Uri(server, Uri.EscapeDataString(namaFile))) { UserName = "", Password = "" }.Uri;

            var request = (FtpWebRequest)WebRequest.Create(file);
            request.Method = method;
            request.UseBinary = true;
            string[] user = server.UserInfo.Split(new[] { ':' }, 2);
            if (user[0] != "")
            {
                request.Credentials = new NetworkCredential(Uri.UnescapeDataString(user[0]), user.Length > 1 ? Uri.UnescapeDataString(user[1]) : "");
            }
            return request;
        }
    }
}
