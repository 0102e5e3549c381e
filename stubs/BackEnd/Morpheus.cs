// Stand-in for the sw back end's document service, which can't be had here. It renders nothing: a stored PDF is its own
// preview, any other file has none (404). It extracts no text: a Dox's full text is its FileName and its bytes read as UTF-8.
// Mail goes through .NET's SmtpClient into the pickup folder of the settings; no mail server is run.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Text.Json;
using com.galnotia.sw.model.local.morpheus;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Configuration;

namespace BackEnd
{
    public static class Morpheus
    {
        public static void Map(RouteGroupBuilder DoxGroup, IConfiguration Configuration)
        {
            ConcurrentDictionary<Guid, Dox> Doxs = new ConcurrentDictionary<Guid, Dox>();
            ConcurrentDictionary<Guid, byte[]> Files = new ConcurrentDictionary<Guid, byte[]>();
            ConcurrentDictionary<Guid, Guid> ActiveGrids = new ConcurrentDictionary<Guid, Guid>();

            Func<Guid, DoxFile> Preview = DoxId =>
                Files.TryGetValue(DoxId, out byte[] Data) && Encoding.ASCII.GetString(Data.Take(4).ToArray()) == "%PDF"
                    ? new DoxFile() { FileName = Doxs[DoxId].FileName, Data = Data } : null;

            Func<IEnumerable<Dox>, List<string>, List<Dox>> Search = (Candidates, FullTexts) => Candidates
                .Where(Dox => FullTexts.All(FullText => (Dox.FileName + " " + Encoding.UTF8.GetString(Files[Dox.Id])).Contains(FullText, StringComparison.OrdinalIgnoreCase)))
                .ToList();

            // 1.) FileUpload erzeugt einen Dox
            DoxGroup.MapPost("/upload/file", async (HttpRequest Request) =>
            {
                IFormCollection Form = await Request.ReadFormAsync();
                IFormFile File = Form.Files["File"];
                if (File == null) return Results.BadRequest();

                string Input = Form["DoxInput"];
                DoxInput DoxInput = string.IsNullOrEmpty(Input) ? new DoxInput() : JsonSerializer.Deserialize<DoxInput>(Input, JsonSerializerOptions.Web);

                Dox Dox = new Dox() { Id = Guid.NewGuid(), DirectoryId = DoxInput.DirectoryId, FileName = Form["FileName"], DoxIndexs = new List<DoxIndex>() };
                Files[Dox.Id] = await ReadAsync(File);
                Doxs[Dox.Id] = Dox;
                return Results.Ok(Dox);
            });

            // 2.) Neue Datei zu einem Dox
            DoxGroup.MapPost("/update/file/{DoxId:guid}", async (Guid DoxId, HttpRequest Request) =>
            {
                IFormCollection Form = await Request.ReadFormAsync();
                if (!Doxs.TryGetValue(DoxId, out Dox Dox)) return Results.NotFound();
                if (Form.Files["File"] == null) return Results.BadRequest();

                Files[DoxId] = await ReadAsync(Form.Files["File"]);
                Dox.FileName = Form["FileName"];
                return Results.Ok();
            });

            // 3.) Grid eines Directory, das die aktive Grid der Session wird
            DoxGroup.MapGet("/get/grid/{DirectoryId:guid}", (Guid DirectoryId, HttpContext Context) =>
            {
                ActiveGrids[App.SessionIdOf(Context)] = DirectoryId;
                return Results.Ok(new DoxViewGrid() { DirectoryId = DirectoryId, Doxs = Doxs.Values.Where(Dox => Dox.DirectoryId == DirectoryId).ToList() });
            });

            // 4.) Original
            DoxGroup.MapGet("/get/file/original/{DoxId:guid}", (Guid DoxId) =>
                Doxs.TryGetValue(DoxId, out Dox Dox) ? Results.Ok(new DoxFile() { FileName = Dox.FileName, Data = Files[DoxId] }) : Results.NotFound());

            // 5.) und 6.) Preview als PDF, auch in Base64
            DoxGroup.MapGet("/get/file/preview/pdf/{DoxId:guid}", (Guid DoxId) =>
                Preview(DoxId) is DoxFile DoxFile ? Results.Ok(DoxFile) : Results.NotFound());
            DoxGroup.MapGet("/get/file/preview64/pdf/{DoxId:guid}", (Guid DoxId) =>
            {
                DoxFile DoxFile = Preview(DoxId);
                if (DoxFile == null) return Results.NotFound();

                DoxFile.Data64 = Convert.ToBase64String(DoxFile.Data);
                return Results.Ok(DoxFile);
            });

            // 7.) und 8.) Volltextsuche, in allen Doxs und in der aktiven Grid
            DoxGroup.MapPost("/search/files/fulltexts", (List<string> FullTexts) => Results.Ok(Search(Doxs.Values, FullTexts)));
            DoxGroup.MapPost("/search/files/grid/fulltexts", (List<string> FullTexts, HttpContext Context) =>
                Results.Ok(ActiveGrids.TryGetValue(App.SessionIdOf(Context), out Guid DirectoryId)
                    ? Search(Doxs.Values.Where(Dox => Dox.DirectoryId == DirectoryId), FullTexts) : new List<Dox>()));

            // 9.) DoxIndexs auf jeden genannten Dox setzen; ein Wert zur selben ItemIndexId wird ersetzt
            DoxGroup.MapPost("/update/range/indexs", (DoxsIndexs DoxsIndexs) =>
            {
                if (DoxsIndexs.DoxIds == null || DoxsIndexs.DoxIds.Any(DoxId => !Doxs.ContainsKey(DoxId))) return Results.NotFound();

                foreach (Guid DoxId in DoxsIndexs.DoxIds)
                {
                    foreach (DoxIndex DoxIndex in DoxsIndexs.DoxIndexs ?? new List<DoxIndex>())
                    {
                        Doxs[DoxId].DoxIndexs.RemoveAll(Current => Current.ItemIndexId == DoxIndex.ItemIndexId);
                        Doxs[DoxId].DoxIndexs.Add(new DoxIndex() { ItemIndexId = DoxIndex.ItemIndexId, Value = DoxIndex.Value });
                    }
                }
                return Results.Ok();
            });

            // 10.) Doxs per E-Mail in den Pickup-Ordner
            DoxGroup.MapPost("/email/files", (DoxEmail DoxEmail) =>
            {
                if (string.IsNullOrWhiteSpace(DoxEmail.To) || DoxEmail.DoxIds == null || DoxEmail.DoxIds.Count == 0) return Results.BadRequest();
                if (DoxEmail.DoxIds.Any(DoxId => !Doxs.ContainsKey(DoxId))) return Results.NotFound();

                string PickupDirectory = Path.Combine(AppContext.BaseDirectory, Configuration["Mail:PickupDirectory"]);
                System.IO.Directory.CreateDirectory(PickupDirectory);

                using (MailMessage MailMessage = new MailMessage(Configuration["Mail:From"], DoxEmail.To) { Subject = "Doxs" })
                using (SmtpClient SmtpClient = new SmtpClient() { DeliveryMethod = SmtpDeliveryMethod.SpecifiedPickupDirectory, PickupDirectoryLocation = PickupDirectory })
                {
                    foreach (Guid DoxId in DoxEmail.DoxIds) MailMessage.Attachments.Add(new Attachment(new MemoryStream(Files[DoxId]), Doxs[DoxId].FileName));
                    SmtpClient.Send(MailMessage);
                }
                return Results.Ok();
            });
        }


        private static async System.Threading.Tasks.Task<byte[]> ReadAsync(IFormFile File)
        {
            using (MemoryStream MemoryStream = new MemoryStream())
            {
                await File.CopyToAsync(MemoryStream);
                return MemoryStream.ToArray();
            }
        }

    }

}
