/*
 * Appends timestamped messages to a log file under the web application's root, whose path is
 * resolved from the current HTTP request when the class is first used. Before each write, a file
 * larger than 200,000 bytes is deleted, so the log starts over instead of growing.
 */
using System;
using System.Web;
using System.IO;

public class SystemError1
{
    private static string m_fileName = System.Web.HttpContext.Current.Server.MapPath("~/CmsSystemlog.log");

    public static string FileName
    {
        get 
        { 
            return m_fileName; 
        }       
        set 
        { 
            // Null or empty values are ignored and the previous path is kept.
            if (!string.IsNullOrEmpty(value))
            {            
                m_fileName = value;
            }            
        }
    }   

    // One writer at a time: a second open of the log while it is written fails with a sharing violation.
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
    public static void CreateErrorLog(string message)
    {
        if (System.IO.File.Exists(m_fileName))
        {
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(m_fileName);
            // A 201,000-byte log is deleted here, and the check below then creates a fresh file.
            if (fileInfo.Length > 200 * 1000)
            {
                fileInfo.Delete();
            }
        }
        if (System.IO.File.Exists(m_fileName))
        {
            StreamWriter sw = System.IO.File.AppendText(FileName);
            // Writes "\n" plus a line terminator, leaving a blank gap before each entry.
            sw.WriteLine("\n");
            sw.WriteLine(System.DateTime.Now.ToString() + message);
            sw.Close();
        }
        else
        {
            StreamWriter sw = System.IO.File.CreateText(FileName);
            sw.WriteLine("\n");
            sw.WriteLine(System.DateTime.Now.ToString() + message);
            sw.Close();
        }
    }
}
