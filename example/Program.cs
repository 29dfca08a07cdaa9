using System;
using System.Net;
using UnityEngine;

/// <summary>
/// The start: brings up the notice-server stand-in, loads the first scene and reads commands, one
/// a line, until quit or the end of input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        try
        {
            NoticeServer.Start(NoticeServer.Port, NoticeServer.DataDir);
        }
        catch (HttpListenerException e)
        {
            Console.WriteLine("notice server not started (" + e.Message + "); using the one on port " + NoticeServer.Port);
        }
        Console.WriteLine("save file: " + PlayerPrefs.FilePath);
        Console.WriteLine("commands: " + Commands.Help);
        Commands.Start();
        string line;
        while ((line = Console.ReadLine()) != null && Commands.Run(line))
        {
        }
        PlayerPrefs.Save();
    }
}
