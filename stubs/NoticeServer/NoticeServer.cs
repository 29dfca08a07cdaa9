// Stand-in for the game's notice server on 127.0.0.1: notices, ad types and data-transfer codes.
// Settings: NOTICE_SERVER_PORT (8931), NOTICE_SERVER_DATA (the data folder beside the binary),
// which holds notices.json and adtypes.json, and codes.json with every code issued.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;
using System.Web;

public static class NoticeServer
{
    class Saved
    {
        public string name { get; set; }
        public string user_id { get; set; }
        public DateTime date { get; set; }
    }

    static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, WriteIndented = true };

    public static int Port { get { return int.Parse(Environment.GetEnvironmentVariable("NOTICE_SERVER_PORT") ?? "8931"); } }
    public static string DataDir
    {
        get { return Environment.GetEnvironmentVariable("NOTICE_SERVER_DATA") ?? Path.Combine(AppContext.BaseDirectory, "data"); }
    }

    public static void Main()
    {
        Start(Port, DataDir);
        Console.WriteLine("notice server on http://127.0.0.1:" + Port + "/, data in " + DataDir);
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Serves on a background thread until the listener is stopped.</summary>
    public static HttpListener Start(int port, string dataDir)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Thread thread = new Thread(() =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); }
                catch (Exception) { return; }
                Answer(context, dataDir);
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, string dataDir)
    {
        NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query);
        string body;
        context.Response.StatusCode = 200;
        switch (context.Request.Url.AbsolutePath.Trim('/'))
        {
            case "":
                body = File.ReadAllText(Path.Combine(dataDir, "notices.json"));
                break;
            case "adType_index":
                body = File.ReadAllText(Path.Combine(dataDir, "adtypes.json"));
                break;
            case "dataTransfer_add":
                body = AddCode(dataDir, query["name"], query["user_id"]);
                break;
            case "dataTransfer_get":
                body = GetCode(dataDir, query["code"]);
                break;
            default:
                context.Response.StatusCode = 404;
                body = "not found";
                break;
        }
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.ContentType = "application/json; charset=utf-8";
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    static Dictionary<string, Saved> Codes(string dataDir)
    {
        string file = Path.Combine(dataDir, "codes.json");
        return File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, Saved>>(File.ReadAllText(file)) : new Dictionary<string, Saved>();
    }

    static string AddCode(string dataDir, string name, string userId)
    {
        Dictionary<string, Saved> codes = Codes(dataDir);
        string code;
        do { code = Random.Shared.Next(10000000, 100000000).ToString(); } while (codes.ContainsKey(code));
        codes[code] = new Saved { name = name, user_id = userId, date = DateTime.Now };
        File.WriteAllText(Path.Combine(dataDir, "codes.json"), JsonSerializer.Serialize(codes, Json));
        return JsonSerializer.Serialize(new Dictionary<string, string> {
            { "title", "機種変更コードを発行しました" },
            { "text", "機種変更コード：" + code + "\n新しい端末でこのコードを入力してください。" },
            { "code", code } }, Json);
    }

    /// <summary>An unknown code is answered with plain text, which the game takes as an error.</summary>
    static string GetCode(string dataDir, string code)
    {
        Saved saved;
        if (code == null || !Codes(dataDir).TryGetValue(code, out saved)) return "error: unknown code";
        return JsonSerializer.Serialize(new Dictionary<string, string> {
            { "name", saved.name },
            { "date_text", saved.date.ToString("yyyy/MM/dd HH:mm") + " に保存したデータ" } }, Json);
    }
}
