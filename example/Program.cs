// The library's example: a session and a document against the sw back end (here the stand-in in stubs/BackEnd).
// Arguments: host port user password; defaults 127.0.0.1 5080 and the stand-in's user.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using com.galnotia.sw.client.proxy.standard;
using com.galnotia.sw.model.client.system;
using com.galnotia.sw.model.local.morpheus;

string Host = args.Length > 0 ? args[0] : "127.0.0.1";
int Port = args.Length > 1 ? int.Parse(args[1]) : 5080;
string Username = args.Length > 2 ? args[2] : "demo";
string Password = args.Length > 3 ? args[3] : "demo";

// 1.) Server's static constructor reads the stored settings first; then this connection replaces them
RuntimeHelpers.RunClassConstructor(typeof(Server).TypeHandle);
await com.galnotia.sw.client.proxy.standard.system.CacheGlobal.InitAsync(new List<ClientConnection>() { new ClientConnection() { Hostname = Host, Port = Port } });

// 2.) Session: ping, login, mandates
Console.WriteLine($"Ping: {await Server.PingAsync()}");
Console.WriteLine($"Login: {await Server.LoginAsync(new Credential() { Username = Username, Password = Password })}, session {Server.Session.Id}");

List<Mandate> Mandates = await new Server().GetMandateAsync() ?? new List<Mandate>();
Console.WriteLine($"Mandates: {string.Join(", ", Mandates.Select(Mandate => Mandate.Name))}");
if (Mandates.Count > 0) Console.WriteLine($"Register {Mandates[0].Name}: {await new Server().RegisterMandateAsync(Mandates[0].Id)}");

// 3.) Documents: upload into a new directory, its grid, a full-text search
com.galnotia.sw.client.proxy.standard.local.morpheus.Dox DoxProxy = new com.galnotia.sw.client.proxy.standard.local.morpheus.Dox();
Guid DirectoryId = Guid.NewGuid();

Dox Dox = await DoxProxy.UploadFileAsync(Encoding.UTF8.GetBytes("Invoice 4711 for Morpheus"), "invoice.txt", new DoxInput() { DirectoryId = DirectoryId });
Console.WriteLine($"Upload: {Dox?.FileName} as {Dox?.Id}");

DoxViewGrid Grid = await DoxProxy.GetGridByDirectoryIdAsync(DirectoryId);
Console.WriteLine($"Grid of {DirectoryId}: {string.Join(", ", Grid?.Doxs?.Select(GridDox => GridDox.FileName) ?? new string[0])}");

List<Dox> Found = await DoxProxy.SearchFilesFullTextAsync(new List<string>() { "invoice" });
Console.WriteLine($"Search 'invoice': {string.Join(", ", Found?.Select(FoundDox => FoundDox.FileName) ?? new string[0])}");

// 4.) Logout
Console.WriteLine($"Logout: {await Server.LogoutAsync()}");
