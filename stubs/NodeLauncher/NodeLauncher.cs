// Stand-in for the node launcher: the web service on the game's machines that started a game server when the lobby
// asked (LobbyCmdHandler.RequestNodeServerFromLobby posts RnGCmd=RngStartServer&serverID=N to https://localhost:8000/).
// It listens there over HTTPS with a certificate that it makes for localhost when it starts, and answers RngStartServer
// by starting the game server through host/ (`server N`) in its own environment; the answer names the server started.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;

static class NodeLauncher
{
    // The servers started; each keeps its console input open (a host program ends at the end of its input).
    static readonly List<Process> s_Servers = new List<Process>();

    static void Main(string[] args)
    {
        WebApplicationBuilder builder = WebApplication.CreateSlimBuilder(args);
        builder.WebHost.ConfigureKestrel(k => k.ListenLocalhost(8000, l => l.UseHttps(Certificate())));
        WebApplication app = builder.Build();
        app.MapPost("/", async (HttpRequest request) =>
        {
            IFormCollection form = await request.ReadFormAsync();
            if (form["RnGCmd"] != "RngStartServer") return Results.BadRequest("Unknown RnGCmd " + form["RnGCmd"]);
            return Results.Text(StartServer(form["serverID"]));
        });
        app.Run();
    }

    static X509Certificate2 Certificate()
    {
        using (RSA key = RSA.Create(2048))
        {
            CertificateRequest request = new CertificateRequest("CN=localhost", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            SubjectAlternativeNameBuilder names = new SubjectAlternativeNameBuilder();
            names.AddDnsName("localhost");
            request.CertificateExtensions.Add(names.Build());
            return request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
        }
    }

    static string StartServer(string serverId)
    {
        ProcessStartInfo psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, UseShellExecute = false };
        psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "host.dll"));
        psi.ArgumentList.Add("server");
        psi.ArgumentList.Add(serverId);
        Process server = Process.Start(psi);
        lock (s_Servers) s_Servers.Add(server);
        string started = "Started game server " + serverId + " (process " + server.Id + ")";
        Console.WriteLine(started);
        return started;
    }
}
