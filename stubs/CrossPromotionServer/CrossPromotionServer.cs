// Replacement of the cross-promotion server (the ad API at CrossPromotionConfig.ROOT_URL that CrossPromotionHandler calls):
// a local HTTP server on 127.0.0.1 that answers the encrypted REQUEST and CLICK actions from campaigns.json,
// serves the campaign's icon and records every action it received.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using DalraVo.Security;
using StbImageWriteSharp;

public class CrossPromotionServer
{
    public record ReceivedAction(string Type, string Json);

    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    readonly JsonNode data;
    readonly byte[] icon = MakeIcon();
    readonly List<ReceivedAction> actions = new List<ReceivedAction>();
    HttpListener listener;

    // The root URL without a trailing slash, as CrossPromotionConfig.ROOT_URL takes it; set by Start.
    public string RootUrl { get; private set; }

    public CrossPromotionServer()
    {
        data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "campaigns.json")));
    }

    // A copy of the actions received so far, oldest first.
    public List<ReceivedAction> Actions
    {
        get { lock (actions) return new List<ReceivedAction>(actions); }
    }

    public string Start()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        RootUrl = "http://127.0.0.1:" + port;
        listener = new HttpListener();
        listener.Prefixes.Add(RootUrl + "/");
        listener.Start();
        Task.Run(Serve);
        Console.WriteLine("CrossPromotionServer: listening on " + RootUrl);
        return RootUrl;
    }

    public void Stop()
    {
        listener.Close();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }

            try { Handle(context); }
            catch (Exception e) { Console.WriteLine("CrossPromotionServer: " + e.Message); }
        }
    }

    void Handle(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        if (path.StartsWith("/image/"))
        {
            Reply(context, 200, "image/png", icon);
            return;
        }
        if (path != "/api/v1/ad" && path != "/api/v1/action")
        {
            Error(context, 404, "NOT_FOUND", "no such endpoint " + path);
            return;
        }
        if (context.Request.QueryString["api_key"] != (string)data["api_key"])
        {
            Error(context, 401, "INVALID_API_KEY", "wrong api key");
            return;
        }

        string secret = (string)data["api_secret"];
        JsonNode action;
        string type;
        try
        {
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            action = JsonNode.Parse(DalraVoSecurity.DecryptStringAES((string)JsonNode.Parse(body)["data"], secret));
            type = (string)action["type"];
        }
        catch (Exception e)
        {
            Error(context, 400, "INVALID_DATA", "unreadable data: " + e.Message);
            return;
        }
        lock (actions) actions.Add(new ReceivedAction(type, action.ToJsonString(jsonOptions)));

        JsonObject response;
        if (type == "REQUEST")
        {
            string bundleId = (string)action["meta"]?["bundle_id"] ?? string.Empty;
            JsonNode app = data["campaigns"]?[bundleId];
            string reqId = Guid.NewGuid().ToString("N");
            if (app == null)
            {
                response = new JsonObject { ["status"] = "NO_FILL", ["req_id"] = reqId };
            }
            else
            {
                JsonNode campaign = app["campaign"].DeepClone();
                campaign["image_url"] = RootUrl + "/image/" + (string)campaign["id"] + ".png";
                response = new JsonObject
                {
                    ["status"] = "FILL",
                    ["req_id"] = reqId,
                    ["project"] = app["project"].DeepClone(),
                    ["campaign"] = campaign,
                    ["strategy"] = app["strategy"].DeepClone()
                };
            }
            Console.WriteLine("CrossPromotionServer: REQUEST from " + bundleId + " -> " + response["status"]);
        }
        else
        {
            response = new JsonObject { ["status"] = "OK", ["req_id"] = (string)action["data"]?["req_id"] };
            Console.WriteLine("CrossPromotionServer: " + type + " recorded for " + response["req_id"]);
        }

        string encrypted = DalraVoSecurity.EncryptStringAES(response.ToJsonString(jsonOptions), secret);
        Reply(context, 200, "application/json", Encoding.UTF8.GetBytes("{\"data\":\"" + encrypted + "\"}"));
    }

    void Error(HttpListenerContext context, int statusCode, string code, string message)
    {
        Console.WriteLine("CrossPromotionServer: " + statusCode + " " + message);
        JsonObject error = new JsonObject { ["status"] = "ERROR", ["req_id"] = string.Empty, ["code"] = code, ["message"] = message };
        Reply(context, statusCode, "application/json", Encoding.UTF8.GetBytes(error.ToJsonString(jsonOptions)));
    }

    static void Reply(HttpListenerContext context, int statusCode, string contentType, byte[] body)
    {
        context.Response.StatusCode = statusCode;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    // A 64x64 icon: a light disc on a blue ground.
    static byte[] MakeIcon()
    {
        const int size = 64;
        byte[] pixels = new byte[size * size * 4];
        for (int y = 0; y < size; y++)
        {
            for (int x = 0; x < size; x++)
            {
                int i = (y * size + x) * 4;
                bool disc = (x - 32) * (x - 32) + (y - 32) * (y - 32) < 20 * 20;
                pixels[i] = (byte)(disc ? 250 : 30);
                pixels[i + 1] = (byte)(disc ? 200 : 90);
                pixels[i + 2] = (byte)(disc ? 60 : 200);
                pixels[i + 3] = 255;
            }
        }
        using MemoryStream stream = new MemoryStream();
        new ImageWriter().WritePng(pixels, size, size, ColorComponents.RedGreenBlueAlpha, stream);
        return stream.ToArray();
    }
}
