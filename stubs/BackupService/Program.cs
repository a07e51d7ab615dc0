// Stand-in for the backup service that the test page talks to: listens at the page's address,
// saves each request's Bytes under its Filename in a folder (the first argument, else "backup")
// and answers Number1 + Number2, all as XML.
using System.Net;
using System.Xml.Linq;

BackupService.Start("http://127.0.0.1:8037/BackupVoiceMemo/", args.FirstOrDefault() ?? "backup");
Console.WriteLine("backup service listening at http://127.0.0.1:8037/BackupVoiceMemo/");
Thread.Sleep(Timeout.Infinite);

public static class BackupService
{
    public static HttpListener Start(string address, string folder)
    {
        Directory.CreateDirectory(folder);
        var listener = new HttpListener();
        listener.Prefixes.Add(address);
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    var context = listener.GetContext();
                    var request = XElement.Load(new StreamReader(context.Request.InputStream));
                    File.WriteAllBytes(Path.Combine(folder, (string)request.Element("Filename")), Convert.FromBase64String((string)request.Element("Bytes")));
                    using var writer = new StreamWriter(context.Response.OutputStream);
                    writer.Write(new XElement("int", (int)request.Element("Number1") + (int)request.Element("Number2")));
                }
            }
            catch (HttpListenerException) { } // stopped
        }) { IsBackground = true }.Start();
        return listener;
    }
}
