/*
 * Drives each call of the Dox proxy against a fresh in-memory back end started for that test and
 * disposed by await using, so no Dox, file or grid from one test is seen by another. Every test
 * logs in first, because the back end's dox routes answer 401 without a session that login issued.
 * Uploads go through UploadAsync, which fixes the bytes, name and directory, and the tests then
 * read the results back through the grid, original, preview, search, index and mail calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using com.galnotia.sw.model.local.morpheus;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace com.galnotia.sw.client.proxy.standard.tests
{
    // The Dox proxy's calls against the stand-in sw back end
    public class DoxTests
    {
        /// <summary>
        /// Begins with the four bytes the back end checks to treat a stored file as its own PDF
        /// preview, so a Dox made from these bytes has a preview and a text upload has none.
        /// </summary>
        private static readonly byte[] Pdf = Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");

        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own proxy.
        /// </summary>
        private readonly local.morpheus.Dox DoxProxy = new local.morpheus.Dox();

        /// <summary>
        /// Args go after the "--urls" argument that BackEndHost adds, so a test can override a
        /// setting, as the mail test does with the pickup folder.
        /// </summary>
        private async Task<WebApplication> StartAsync(params string[] Args)
        {
            WebApplication App = await BackEndHost.StartAsync(Args);
            await BackEndHost.LoginAsync();
            return App;
        }


        /// <summary>
        /// The text is stored as UTF-8, which the back end's search decodes again and appends to
        /// the file name when it matches words.
        /// </summary>
        private async Task<Dox> UploadAsync(string Text, string FileName, Guid DirectoryId)
        {
            return await DoxProxy.UploadFileAsync(Encoding.UTF8.GetBytes(Text), FileName, new DoxInput() { DirectoryId = DirectoryId });
        }


        /// <summary>
        /// Beyond a normal upload, the test asserts null for empty data and for any upload after
        /// the session has ended.
        /// </summary>
        [Fact]
        public async Task Upload_AnswersNewDoxAndNullForEmptyDataOrEndedSession()
        {
            await using WebApplication App = await StartAsync();
            Guid DirectoryId = Guid.NewGuid();

            Dox Dox = await UploadAsync("invoice", "a.txt", DirectoryId);

            Assert.NotEqual(Guid.Empty, Dox.Id);
            Assert.Equal("a.txt", Dox.FileName);
            Assert.Equal(DirectoryId, Dox.DirectoryId);
            Assert.Null(await DoxProxy.UploadFileAsync(new byte[0], "b.txt"));

            // Logout removes the session id on the back end, so the next request is refused with
            // 401 before it reaches the upload route.
            await Server.LogoutAsync();
            Assert.Null(await UploadAsync("invoice", "c.txt", DirectoryId));
        }


        /// <summary>
        /// The back end replaces the stored bytes and the Dox's FileName in place, keeping the same
        /// Dox id.
        /// </summary>
        [Fact]
        public async Task UpdateFile_ReplacesBytesAndName()
        {
            await using WebApplication App = await StartAsync();
            Dox Dox = await UploadAsync("old", "old.txt", Guid.Empty);

            Assert.True(await DoxProxy.UpdateFileAsync(Encoding.UTF8.GetBytes("new"), "new.txt", Dox.Id));

            DoxFile Original = await DoxProxy.GetFileOriginalByDoxIdAsync(Dox.Id);
            Assert.Equal("new.txt", Original.FileName);
            Assert.Equal("new", Encoding.UTF8.GetString(Original.Data));
        }


        /// <summary>
        /// Guids from NewGuid make the two directories distinct, so the third Dox must not show up
        /// in the first directory's grid.
        /// </summary>
        [Fact]
        public async Task Grid_HoldsOnlyItsDirectorysDoxs()
        {
            await using WebApplication App = await StartAsync();
            Guid DirectoryId = Guid.NewGuid();
            Dox First = await UploadAsync("1", "1.txt", DirectoryId);
            Dox Second = await UploadAsync("2", "2.txt", DirectoryId);
            await UploadAsync("3", "3.txt", Guid.NewGuid());

            DoxViewGrid Grid = await DoxProxy.GetGridByDirectoryIdAsync(DirectoryId);

            // The back end's in-memory store gives no fixed order, so both sides are sorted before
            // they are compared.
            Assert.Equal(new[] { First.Id, Second.Id }.OrderBy(Id => Id), Grid.Doxs.Select(Dox => Dox.Id).OrderBy(Id => Id));
        }


        [Fact]
        public async Task Original_AnswersUploadedBytes()
        {
            await using WebApplication App = await StartAsync();
            Dox Dox = await DoxProxy.UploadFileAsync(Pdf, "a.pdf");

            // xUnit compares the two byte arrays element by element.
            Assert.Equal(Pdf, (await DoxProxy.GetFileOriginalByDoxIdAsync(Dox.Id)).Data);
        }


        /// <summary>
        /// The PDF Dox previews as its own bytes, and the Base64 call fills Data64 with those same
        /// bytes encoded; the text Dox has no preview, the back end answers 404, and both calls are
        /// asserted to give null.
        /// </summary>
        [Fact]
        public async Task Preview_AnswersPdfAndBase64ButNullForText()
        {
            await using WebApplication App = await StartAsync();
            Dox PdfDox = await DoxProxy.UploadFileAsync(Pdf, "a.pdf");
            Dox TextDox = await UploadAsync("text", "a.txt", Guid.Empty);

            Assert.Equal(Pdf, (await DoxProxy.GetFilePreviewPdfByDoxIdAsync(PdfDox.Id)).Data);
            Assert.Equal(Convert.ToBase64String(Pdf), (await DoxProxy.GetFilePreview64PdfByDoxIdAsync(PdfDox.Id)).Data64);
            Assert.Null(await DoxProxy.GetFilePreviewPdfByDoxIdAsync(TextDox.Id));
            Assert.Null(await DoxProxy.GetFilePreview64PdfByDoxIdAsync(TextDox.Id));
        }


        /// <summary>
        /// Search text is the file name, a space and the decoded bytes, matched without case, and a
        /// Dox must hold every word: "a.txt Invoice for Morpheus" holds "invoice" and "MORPHEUS",
        /// "b.txt Invoice only" lacks the second, and "c.txt morpheus invoice" matches although it
        /// lies in another directory.
        /// </summary>
        [Fact]
        public async Task Search_FindsDoxsHoldingEveryWordAndGridSearchOnlyTheLastGrid()
        {
            await using WebApplication App = await StartAsync();
            Guid DirectoryId = Guid.NewGuid();
            Dox Match = await UploadAsync("Invoice for Morpheus", "a.txt", DirectoryId);
            await UploadAsync("Invoice only", "b.txt", DirectoryId);
            Dox Outside = await UploadAsync("morpheus invoice", "c.txt", Guid.NewGuid());

            List<Dox> Found = await DoxProxy.SearchFilesFullTextAsync(new List<string>() { "invoice", "MORPHEUS" });
            Assert.Equal(new[] { Match.Id, Outside.Id }.OrderBy(Id => Id), Found.Select(Dox => Dox.Id).OrderBy(Id => Id));

            // No grid has been fetched yet in this session, so the back end has no active
            // directory and the grid search answers an empty list.
            Assert.Empty(await DoxProxy.SearchFilesGridFullTextAsync(new List<string>() { "invoice" }));
            // Fetching the grid makes this directory the session's active grid, so the grid search
            // below looks only at Match and the "Invoice only" Dox, of which only Match holds both
            // words.
            await DoxProxy.GetGridByDirectoryIdAsync(DirectoryId);
            Assert.Equal(new[] { Match.Id }, (await DoxProxy.SearchFilesGridFullTextAsync(new List<string>() { "invoice", "morpheus" })).Select(Dox => Dox.Id));
        }


        /// <summary>
        /// Both calls use the same ItemIndexId, so the second value replaces the first instead of
        /// adding a second index to the Dox.
        /// </summary>
        [Fact]
        public async Task UpdateRangeIndexs_ShowsValuesInGrid()
        {
            await using WebApplication App = await StartAsync();
            Guid DirectoryId = Guid.NewGuid();
            Guid ItemIndexId = Guid.NewGuid();
            Dox Dox = await UploadAsync("1", "1.txt", DirectoryId);
            List<Guid> DoxIds = new List<Guid>() { Dox.Id };

            Assert.True(await DoxProxy.UpdateRangeIndexsAsync(new DoxsIndexs() { DoxIds = DoxIds, DoxIndexs = new List<DoxIndex>() { new DoxIndex() { ItemIndexId = ItemIndexId, Value = "first" } } }));
            Assert.True(await DoxProxy.UpdateRangeIndexsAsync(new DoxsIndexs() { DoxIds = DoxIds, DoxIndexs = new List<DoxIndex>() { new DoxIndex() { ItemIndexId = ItemIndexId, Value = "second" } } }));

            // The directory holds only this one Dox, so Doxs[0] is it, and Assert.Single fails if
            // the replaced index was kept beside the new one.
            DoxIndex Shown = Assert.Single((await DoxProxy.GetGridByDirectoryIdAsync(DirectoryId)).Doxs[0].DoxIndexs);
            Assert.Equal(ItemIndexId, Shown.ItemIndexId);
            Assert.Equal("second", Shown.Value);
        }


        /// <summary>
        /// The pickup folder is a new absolute path under the temp folder; Path.Combine drops the
        /// back end's base directory when the second part is rooted, so the mail lands exactly
        /// here.
        /// </summary>
        [Fact]
        public async Task Email_WritesMailWithAttachmentAndRefusesEmptyTo()
        {
            string PickupDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // "--Mail:PickupDirectory=..." is read by the command-line configuration and overrides
            // the Mail:PickupDirectory setting.
            await using WebApplication App = await StartAsync("--Mail:PickupDirectory=" + PickupDirectory);
            Dox Dox = await UploadAsync("text", "report.txt", Guid.Empty);

            // An empty To makes the back end answer 400 before any mail is written, and the proxy
            // is asserted to give false.
            Assert.False(await DoxProxy.EmailFilesAsync(new DoxEmail() { To = "", DoxIds = new List<Guid>() { Dox.Id } }));
            Assert.True(await DoxProxy.EmailFilesAsync(new DoxEmail() { To = "reader@example.org", DoxIds = new List<Guid>() { Dox.Id } }));

            // Only the accepted call writes a mail, so exactly one .eml file must be in the
            // folder, naming the recipient and the attachment.
            string Mail = File.ReadAllText(Assert.Single(System.IO.Directory.GetFiles(PickupDirectory, "*.eml")));
            Assert.Contains("reader@example.org", Mail);
            Assert.Contains("report.txt", Mail);
            System.IO.Directory.Delete(PickupDirectory, true);
        }

    }

}
