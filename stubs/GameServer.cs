// Stand-in for the game server, which is not rebuilt: HTTP on 127.0.0.1 at a free port, answering
// from a data file kept in memory once read, with a line to standard error for each request.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Web;

public class GameServer
{
    private readonly HttpListener listener = new HttpListener();
    private readonly JsonObject data;
    public readonly string Url;

    public GameServer(string dataPath)
    {
        data = JsonNode.Parse(File.ReadAllText(dataPath)).AsObject();
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        listener.Prefixes.Add(Url);
        listener.Start();
        Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (true)
        {
            var context = await listener.GetContextAsync();
            var form = HttpUtility.ParseQueryString(await new StreamReader(context.Request.InputStream).ReadToEndAsync());
            string reply;
            try
            {
                reply = Answer(context.Request.Url.Segments.Last(), form).ToJsonString();
            }
            catch (Exception e)
            {
                context.Response.StatusCode = 500;
                reply = e.Message;
            }
            Console.Error.WriteLine("server: {0} {1} -> {2}", context.Request.Url.AbsolutePath, form, reply);
            await context.Response.OutputStream.WriteAsync(Encoding.UTF8.GetBytes(reply));
            context.Response.Close();
        }
    }

    /// <summary>
    /// grantCoinConsumeBonus turns the tier with that consume_count from status 1 to 2 and adds its
    /// orbs to the balance; for any other tier it answers result false.
    /// </summary>
    private JsonNode Answer(string method, NameValueCollection form)
    {
        if (method == "getCoinConsumeGrantItems")
        {
            var list = data.DeepClone().AsObject();
            list.Remove("orb");
            return list;
        }
        if (method == "getOrbStore")
        {
            return new JsonObject { ["result"] = true, ["orb"] = data["orb"].DeepClone() };
        }
        var tier = data["items"].AsArray().FirstOrDefault(t => t["consume_count"].ToString() == form["consume_count"] && (int)t["status"] == 1);
        if (method != "grantCoinConsumeBonus" || tier == null)
        {
            return new JsonObject { ["result"] = false };
        }
        tier["status"] = 2;
        data["orb"] = (long)data["orb"] + tier["bonus"].AsArray().Where(b => (string)b["type"] == "orb").Sum(b => (long)b["count"]);
        return new JsonObject { ["result"] = true };
    }
}
