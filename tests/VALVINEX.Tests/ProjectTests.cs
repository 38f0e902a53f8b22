/*
 * Exercises the project, company, repository, automation, document and order mail template
 * endpoints through signed-in HTTP clients. Each test makes its own projects and users with unique
 * names, so tests depend neither on one another nor on leftovers in the shared database. The
 * static helpers take the client explicitly. Call requires success and returns parsed JSON, a
 * plain string value or null, while Status returns only the status code so that refusals can be
 * asserted. Form builds multipart uploads from an actionData JSON part and a file part.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;
using static VALVINEX.Tests.AppFixture;

namespace VALVINEX.Tests
{
    [Collection("app")]
    public class ProjectTests
    {
        private readonly AppFixture _app;

        public ProjectTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// No client is kept in a field: each call signs in and the caller holds the client, so the
        /// admin and other users can act side by side.
        /// </summary>
        private Task<HttpClient> ClientAsync(string login = "admin", string password = "secret") => _app.SignInAsync(login, password, licensed: true);

        private static async Task<JToken> Call(HttpClient client, string method, string url, object body = null)
        {
            // A body that is already HttpContent, such as a multipart form from Form, is sent as
            // is; any other object goes through Json.
            var response = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = body as HttpContent ?? (body == null ? null : Json(body)) });
            // EnsureSuccessStatusCode throws on any error status, failing the test.
            var text = await response.EnsureSuccessStatusCode().Content.ReadAsStringAsync();
            // An empty body gives null and JSON media types are parsed. Anything else, such as the
            // Success or Failed text of a repository test, is wrapped as a string JValue.
            return text.Length == 0 ? null : response.Content.Headers.ContentType.MediaType.Contains("json") ? JToken.Parse(text) : new JValue(text);
        }

        /// <summary>
        /// Does not fail on an error status, so refused requests can be checked by their code.
        /// </summary>
        private static async Task<HttpStatusCode> Status(HttpClient client, string method, string url, object body = null) =>
            (await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = body == null ? null : Json(body) })).StatusCode;

        /// <summary>
        /// The first ten hex digits of a new GUID, keeping names, short names and prefixes unique
        /// in the shared database.
        /// </summary>
        private static string Unique() => Guid.NewGuid().ToString("N").Substring(0, 10);

        private static async Task<JToken> AddProjectAsync(HttpClient admin, string company = null)
        {
            var name = Unique();
            // Without a company name, a new company is named from the same unique part: for abc
            // this gives project Pabc, short name Sabc, prefix Xabc and company Cabc.
            return await Call(admin, "POST", "api/Project", new { name = "P" + name, shortName = "S" + name, packagePrefix = "X" + name, companyName = company ?? "C" + name });
        }

        /// <summary>
        /// Looks up the role id by name and creates a user whose password is sent as Md5("pw");
        /// ClientAsync(email, "pw") later signs in as that user.
        /// </summary>
        private static async Task<(int Id, string Email)> AddUserAsync(HttpClient admin, string role)
        {
            var email = $"p{Unique()}@test.local";
            var roleId = JArray.Parse(await admin.GetStringAsync("api/User/roles")).First(r => (string)r["name"] == role)["id"];
            var user = await Call(admin, "POST", "api/User", new { email, fullName = "N " + email, password = Md5("pw"), roleId });
            return ((int)user["id"], email);
        }

        private static MultipartFormDataContent Form(object actionData, string fileName, string content)
        {
            // actionData carries the JSON fields and file carries the upload under fileName.
            return new MultipartFormDataContent
            {
                { new StringContent(JToken.FromObject(actionData).ToString()), "actionData" },
                { new ByteArrayContent(Encoding.UTF8.GetBytes(content)), "file", fileName }
            };
        }

        [Fact]
        public async Task ProjectIsCreatedReadUpdatedFoundListedAndRemoved()
        {
            var admin = await ClientAsync();
            var project = await AddProjectAsync(admin);
            var id = (int)project["id"];
            Assert.Equal("admin", (string)project["creatorName"]);
            // A new project gets a package template at once.
            Assert.NotNull((int?)project["packageTemplateId"]);

            // The update sends every field, with only the name changed.
            var updated = await Call(admin, "PUT", $"api/Project/{id}", new { name = project["name"] + "u", shortName = project["shortName"], packagePrefix = project["packagePrefix"], companyId = project["companyId"] });
            Assert.Equal(project["name"] + "u", (string)(await Call(admin, "GET", $"api/Project/{id}"))["name"]);
            Assert.Equal(id, (int)(await Call(admin, "GET", $"api/Project/find?shortName={project["shortName"]}"))["id"]);
            Assert.Equal(id, (int)(await Call(admin, "GET", $"api/Project/findpackageprefix?packagePrefix={project["packagePrefix"]}"))["id"]);
            // exists is asked with the updated name in the project's company and answers true.
            Assert.True((bool)await Call(admin, "GET", $"api/Project/{id}/exists?companyId={project["companyId"]}&projectName={updated["name"]}"));
            Assert.Contains(id, (await Call(admin, "GET", "api/Project/projects/list")).Select(p => (int)p["id"]));
            Assert.Equal(id, (int)(await Call(admin, "GET", $"api/Project/search?term={project["shortName"]}")).Single()["id"]);

            // OData query on the paged list; the single match carries the company name given at
            // creation.
            var page = await Call(admin, "GET", $"api/Project/projects?$filter=name eq '{updated["name"]}'&$count=true&$orderby=createDate desc");
            Assert.Equal(1, (int)page["count"]);
            Assert.Equal((string)project["companyName"], (string)page["items"][0]["companyName"]);

            await Call(admin, "DELETE", $"api/Project/{id}");
            Assert.Equal(HttpStatusCode.NotFound, await Status(admin, "GET", $"api/Project/{id}"));
            // After deletion, find returns an empty body, which Call turns into null.
            Assert.Null(await Call(admin, "GET", $"api/Project/find?shortName={project["shortName"]}"));
        }

        [Fact]
        public async Task ProjectIsRefusedWithATakenNameOrNoCompanyAndToNonAdministrators()
        {
            var admin = await ClientAsync();
            var project = await AddProjectAsync(admin);
            // A name already used in the same company is refused.
            Assert.Equal(HttpStatusCode.BadRequest, await Status(admin, "POST", "api/Project", new { name = project["name"], shortName = "other", companyId = project["companyId"] }));
            // An unknown company id is refused, and so is a project with neither a company id nor
            // a company name.
            Assert.Equal(HttpStatusCode.BadRequest, await Status(admin, "POST", "api/Project", new { name = Unique(), companyId = 999999 }));
            Assert.Equal(HttpStatusCode.BadRequest, await Status(admin, "POST", "api/Project", new { name = Unique() }));
            var (_, email) = await AddUserAsync(admin, "Engineer");
            // Only administrators may create projects, so the Engineer gets 403.
            Assert.Equal(HttpStatusCode.Forbidden, await Status(await ClientAsync(email, "pw"), "POST", "api/Project", new { name = Unique(), companyName = Unique() }));
        }

        [Fact]
        public async Task ProjectIsCopiedWithItsMembersRepositoriesFoldersAutomationsAndTemplate()
        {
            var admin = await ClientAsync();
            var id = (int)(await AddProjectAsync(admin))["id"];
            var (userId, _) = await AddUserAsync(admin, "Engineer");
            // Sets up one of each kind of project content so the copy can be checked for all of
            // them.
            await Call(admin, "POST", $"api/Project/{id}/user", new { user = new { id = userId } });
            await Call(admin, "POST", $"api/Project/{id}/repository/delivery/share", new { name = "out", path = "/tmp" });
            await Call(admin, "POST", $"api/Project/{id}/folders", new { foldersTemplate = new[] { new { name = "bin", folders = new[] { new { name = "x64" } } } } });
            await Call(admin, "POST", $"api/Project/{id}/automation/cmd", new { name = "build", commandLine = "make" });
            await Call(admin, "PUT", $"api/Project/{id}/orderemailtemplate", new { subject = "S", header = "H", item = "I", footer = "F" });
            // A list attribute with the single value a; its id is kept so that the original can be
            // deleted later.
            var list = await Call(admin, "POST", $"api/Project/{id}/package/attribute", new { name = "L", displayName = "L", type = 5, values = new[] { "a" } });

            var name = Unique();
            // POST to an existing project's id copies it under the new name, short name and
            // company.
            var copy = (int)(await Call(admin, "POST", $"api/Project/{id}", new { name, shortName = name, companyName = "C" + name }))["id"];
            Assert.Equal(userId, (int)(await Call(admin, "GET", $"api/Project/{copy}/users"))["items"].Single()["id"]);
            Assert.Equal("out", (string)(await Call(admin, "GET", $"api/Project/{copy}/repository/delivery")).Single()["name"]);
            Assert.Equal("x64", (string)(await Call(admin, "GET", $"api/Project/{copy}/folders"))[0]["folders"][0]["name"]);
            Assert.Equal("make", (string)(await Call(admin, "GET", $"api/Project/{copy}/automations"))["items"][0]["commandLine"]);
            Assert.Equal("I", (string)(await Call(admin, "GET", $"api/Project/{copy}/orderemailtemplate"))["item"]);
            // Deleting the original's attribute leaves the copy untouched: the copy's L still has
            // a domain whose first value is a.
            await Call(admin, "DELETE", $"api/Project/package/attribute/{list["id"]}");
            var domain = (await Call(admin, "GET", $"api/Project/{copy}/package/attributes")).Single(a => (string)a["name"] == "L")["domain"];
            Assert.Equal("a", (string)(await Call(admin, "GET", $"api/Data/domain/{domain}"))[0]["value"]);
        }

        [Fact]
        public async Task CompaniesAreSearchedForTheUserAndForAll()
        {
            var admin = await ClientAsync();
            var company = "Co" + Unique();
            var project = await AddProjectAsync(admin, company);
            var companyId = (int)project["companyId"];
            // all/search finds the company even with a lower-case term.
            Assert.Equal(companyId, (int)(await Call(admin, "GET", $"api/Company/all/search?term={company.ToLower()}")).Single()["id"]);
            Assert.Equal(companyId, (int)(await Call(admin, "GET", $"api/Company/search?term={company}")).Single()["id"]);
            // exists answers whether the company with this id has the given name.
            Assert.True((bool)await Call(admin, "GET", $"api/Company/{companyId}/exists?companyName={company}"));
            Assert.False((bool)await Call(admin, "GET", $"api/Company/{companyId}/exists?companyName=other"));

            var (userId, email) = await AddUserAsync(admin, "Customer");
            var customer = await ClientAsync(email, "pw");
            // A Customer outside the project finds no company; once added as a member, the same
            // customer can check the company's existence.
            Assert.Empty(await Call(customer, "GET", $"api/Company/search?term={company}"));
            await Call(admin, "POST", $"api/Project/{project["id"]}/user", new { user = new { id = userId } });
            Assert.True((bool)await Call(customer, "GET", $"api/Company/{companyId}/exists?companyName={company}"));
        }

        [Fact]
        public async Task MembersAreAddedListedBlockedAndRemovedWithMails()
        {
            var admin = await ClientAsync();
            var project = await AddProjectAsync(admin);
            var id = (int)project["id"];
            var (userId, email) = await AddUserAsync(admin, "Engineer");
            var engineer = await ClientAsync(email, "pw");
            // Before membership the Engineer gets 404 for the project, with or without
            // checkAccess, 403 for business rules and an empty search.
            Assert.Equal(HttpStatusCode.NotFound, await Status(engineer, "GET", $"api/Project/{id}?checkAccess=true"));
            Assert.Equal(HttpStatusCode.NotFound, await Status(engineer, "GET", $"api/Project/{id}"));
            Assert.Equal(HttpStatusCode.Forbidden, await Status(engineer, "POST", $"api/Project/{id}/businessrules", new { name = "Rule" }));
            Assert.Empty(await Call(engineer, "GET", $"api/Project/search?term={project["shortName"]}"));

            // A local SMTP listener receives the project mails, and MailOnAsync runs the block
            // with mail sending aimed at its port.
            using var smtp = new SmtpListener();
            await AppFixture.MailOnAsync(admin, smtp.Port, async () =>
            {
                await Call(admin, "POST", $"api/Project/{id}/user", new { user = new { id = userId } });
                // WaitFor is given the member's address and a text the mail must hold, here the
                // project name.
                smtp.WaitFor(email, (string)project["name"]);
                // Adding the same member twice is refused.
                Assert.Equal(HttpStatusCode.BadRequest, await Status(admin, "POST", $"api/Project/{id}/user", new { user = new { id = userId } }));
                Assert.Equal(id, (int)(await Call(engineer, "GET", $"api/Project/{id}?checkAccess=true"))["id"]);
                // As a member, the engineer sees the project among the order projects of its
                // company.
                Assert.Equal(id, (int)(await Call(engineer, "GET", $"api/Order/projects?company={project["companyId"]}")).Single()["id"]);
                Assert.Equal(email, (string)(await Call(admin, "GET", $"api/Project/{id}/users?$filter=id eq {userId}&$count=true"))["items"].Single()["email"]);
                Assert.Equal(userId, (int)(await Call(admin, "GET", $"api/Project/{id}/user/{userId}"))["id"]);
                Assert.Equal(userId, (int)(await Call(engineer, "GET", $"api/Project/{id}/users/short")).Single()["id"]);
                // The detailed list with includeSystemUsers also holds the system user admin.
                var all = await Call(engineer, "GET", $"api/Project/{id}/users/detailed?includeSystemUsers=true");
                Assert.Contains(all, u => (string)u["email"] == "admin" && (bool)u["isSystem"]);

                // Blocking mails the member and makes the project answer 404 to them until it is
                // unblocked.
                await Call(admin, "PUT", $"api/Project/block/{id}");
                smtp.WaitFor(email, "Subject: Project " + project["name"] + " blocked");
                Assert.Equal(HttpStatusCode.NotFound, await Status(engineer, "GET", $"api/Project/{id}?checkAccess=true"));
                await Call(admin, "PUT", $"api/Project/unblock/{id}");
                smtp.WaitFor(email, "unblocked");

                // Removing a member mails them, and reading that member afterwards gives an empty
                // body.
                await Call(admin, "DELETE", $"api/Project/{id}/user/{userId}");
                smtp.WaitFor(email, "removed from project");
                Assert.Null(await Call(admin, "GET", $"api/Project/{id}/user/{userId}"));
                // The user is added back so that deleting the project also mails them.
                await Call(admin, "POST", $"api/Project/{id}/user", new { user = new { id = userId } });
                await Call(admin, "DELETE", $"api/Project/{id}");
                smtp.WaitFor(email, "Subject: Project " + project["name"] + " removed");
            });
        }

        [Fact]
        public async Task RepositoriesAreAddedListedOrderedUpdatedFoundTestedAndDeleted()
        {
            var admin = await ClientAsync();
            var id = (int)(await AddProjectAsync(admin))["id"];
            // The share repository points to a real folder so that its connection test can
            // succeed.
            var folder = Directory.CreateDirectory(Path.Combine(DataFolder, Unique())).FullName;
            var share = await Call(admin, "POST", $"api/Project/{id}/repository/operational/share", new { name = "share", path = folder, login = "u", password = "secret1" });
            // The password is not returned in the response.
            Assert.Null(share["password"]);
            var ftp = await Call(admin, "POST", $"api/Project/{id}/repository/operational/ftp", new { name = "ftp", address = "127.0.0.1", port = 1, path = "/in" });
            // displayOrder sets the list order, here ftp first and share second.
            await Call(admin, "PUT", "api/Project/repository/order", new[] { new { id = (int)ftp["id"], displayOrder = 0 }, new { id = (int)share["id"], displayOrder = 1 } });
            Assert.Equal(new[] { "ftp", "share" }, (await Call(admin, "GET", $"api/Project/{id}/repository/operational")).Select(r => (string)r["name"]));
            Assert.Empty(await Call(admin, "GET", $"api/Project/{id}/repository/artifacts"));
            Assert.Equal(1, (int)(await Call(admin, "GET", $"api/Repository/{ftp["id"]}"))["port"]);
            // Shares are found by path without a project id, and other kinds by name and type
            // within the project. A wrong type gives an empty body, hence null.
            Assert.Equal((int)share["id"], (int)(await Call(admin, "GET", $"api/Project/repository/find?path={folder}&type=Share"))["id"]);
            Assert.Equal((int)ftp["id"], (int)(await Call(admin, "GET", $"api/Project/{id}/repository/find?name=ftp&type=Ftp"))["id"]);
            Assert.Null(await Call(admin, "GET", $"api/Project/{id}/repository/find?name=ftp&type=Sftp"));

            // The update sends no password, and the database check below shows the stored one is
            // kept.
            await Call(admin, "PUT", $"api/Project/repository/operational/share/{share["id"]}", new { name = "renamed", path = folder, login = "u" });
            using (var scope = _app.Services.CreateScope())
                Assert.Equal("secret1", scope.ServiceProvider.GetRequiredService<AppDbContext>().ProjectRepositories.Find((int)share["id"]).Password);
            // Connection tests answer in plain text: Success for an existing folder, and text
            // starting with Failed for a missing folder or for FTP and SFTP on port 1, even for
            // repository id 0.
            Assert.Equal("Success", (string)await Call(admin, "PUT", $"api/Project/repository/{share["id"]}/test/share", new { path = folder }));
            Assert.StartsWith("Failed", (string)await Call(admin, "PUT", $"api/Project/repository/{share["id"]}/test/share", new { path = folder + "-missing" }));
            Assert.StartsWith("Failed", (string)await Call(admin, "PUT", $"api/Project/repository/{ftp["id"]}/test/ftp", new { address = "127.0.0.1", port = 1 }));
            Assert.StartsWith("Failed", (string)await Call(admin, "PUT", $"api/Project/repository/0/test/sftp", new { address = "127.0.0.1", port = 1, login = "u" }));

            await Call(admin, "DELETE", $"api/Project/repository/{ftp["id"]}");
            Assert.Equal(HttpStatusCode.NotFound, await Status(admin, "GET", $"api/Repository/{ftp["id"]}"));
            // other is not a repository kind, so the request is refused.
            Assert.Equal(HttpStatusCode.BadRequest, await Status(admin, "POST", $"api/Project/{id}/repository/other/share", new { name = "x" }));
        }

        [Fact]
        public async Task FolderTemplateIsSavedAndRead()
        {
            var admin = await ClientAsync();
            var id = (int)(await AddProjectAsync(admin))["id"];
            var body = new { foldersTemplate = new object[] { new { name = "src", folders = new[] { new { name = "lib" } } }, new { name = "doc" } } };
            // Posting the same template twice replaces it rather than appending, so the read
            // returns the two top folders only once.
            await Call(admin, "POST", $"api/Project/{id}/folders", body);
            var saved = await Call(admin, "POST", $"api/Project/{id}/folders", body);
            var read = await Call(admin, "GET", $"api/Project/{id}/folders");
            Assert.Equal(saved.ToString(), read.ToString());
            Assert.Equal("lib", (string)read[0]["folders"][0]["name"]);
            Assert.Equal(2, read.Count());
        }

        [Fact]
        public async Task AutomationsAreAddedListedUpdatedSwitchedFoundAndDeleted()
        {
            var admin = await ClientAsync();
            var id = (int)(await AddProjectAsync(admin))["id"];
            // The script text comes from the uploaded file, not from the script field in
            // actionData.
            var script = await Call(admin, "POST", $"api/Project/{id}/automation/script", Form(new { name = "ps", script = "ignored" }, "a.ps1", "Write-Host 1"));
            Assert.Equal("Write-Host 1", (string)script["script"]);
            var cmd = await Call(admin, "POST", $"api/Project/{id}/automation/cmd", new { name = "cmd", commandLine = "echo 1" });

            // An update carrying only actionData and no file keeps the existing script.
            var updated = await Call(admin, "PUT", $"api/Project/automation/script/{script["id"]}", new MultipartFormDataContent { { new StringContent("{\"name\":\"ps2\"}"), "actionData" } });
            Assert.Equal("Write-Host 1", (string)updated["script"]);
            Assert.Equal("echo 2", (string)(await Call(admin, "PUT", $"api/Project/automation/cmd/{cmd["id"]}", new { name = "cmd", commandLine = "echo 2" }))["commandLine"]);
            // After the status call the cmd automation is disabled, making it the only match of
            // isEnabled eq false.
            await Call(admin, "PUT", $"api/Project/automation/status/{cmd["id"]}");

            var list = await Call(admin, "GET", $"api/Project/{id}/automations?$filter=isEnabled eq false&$count=true");
            Assert.Equal("cmd", (string)list["items"].Single()["name"]);
            // The lookup by term finds the script under its new name.
            Assert.Equal((int)script["id"], (int)(await Call(admin, "GET", $"api/Project/{id}/automation?term=ps2"))["id"]);
            await Call(admin, "DELETE", $"api/Project/automation/{script["id"]}");
            Assert.Null(await Call(admin, "GET", $"api/Project/{id}/automation?term=ps2"));
            // The deleted script's id is unknown to the cmd update as well.
            Assert.Equal(HttpStatusCode.NotFound, await Status(admin, "PUT", $"api/Project/automation/cmd/{script["id"]}", new { name = "x" }));
        }

        [Fact]
        public async Task DocumentsAreUploadedLinkedListedDownloadedUpdatedAndDeleted()
        {
            var admin = await ClientAsync();
            var id = (int)(await AddProjectAsync(admin))["id"];
            // An uploaded document, whose file downloads as hello, and a link document marked
            // internal.
            var file = await Call(admin, "POST", $"api/Project/{id}/document/uploaded", Form(new { document = new { name = "spec" } }, "spec.txt", "hello"));
            var link = await Call(admin, "POST", $"api/Project/{id}/document/link", new { name = "wiki", link = "http://127.0.0.1/wiki", isInternal = true });
            Assert.Equal("hello", await admin.GetStringAsync($"api/Project/document/{file["id"]}/file"));
            Assert.Equal(2, (int)(await Call(admin, "GET", $"api/Project/document?$filter=projectId eq {id}&$count=true"))["count"]);
            Assert.Equal((int)link["id"], (int)(await Call(admin, "GET", $"api/Project/{id}/document/find?name=wiki&isInternal=true"))["id"]);

            var (userId, email) = await AddUserAsync(admin, "Customer");
            await Call(admin, "POST", $"api/Project/{id}/user", new { user = new { id = userId } });
            var customer = await ClientAsync(email, "pw");
            // The customer member sees only the uploaded document; the internal link is hidden
            // from them and their delete of it gives 404.
            Assert.Equal("spec", (string)(await Call(customer, "GET", $"api/Project/document?$filter=projectId eq {id}"))["items"].Single()["name"]);
            Assert.Equal(HttpStatusCode.NotFound, await Status(customer, "DELETE", $"api/Project/document/{link["id"]}"));

            Assert.Equal("wiki2", (string)(await Call(admin, "PUT", $"api/Project/document/{link["id"]}", new { name = "wiki2", link = "http://127.0.0.1/w", isInternal = false }))["name"]);
            // Once the link is no longer internal, the customer sees both documents.
            Assert.Equal(2, (await Call(customer, "GET", $"api/Project/document?$filter=projectId eq {id}"))["items"].Count());
            await Call(admin, "DELETE", $"api/Project/document/{file["id"]}");
            // After deletion the document's file can no longer be downloaded.
            Assert.Equal(HttpStatusCode.NotFound, await Status(admin, "GET", $"api/Project/document/{file["id"]}/file"));
        }

        [Fact]
        public async Task OrderEmailTemplateIsReadSavedAndReset()
        {
            var admin = await ClientAsync();
            var id = (int)(await AddProjectAsync(admin))["id"];
            var url = $"api/Project/{id}/orderemailtemplate";
            // With nothing saved, the standard template is returned, with an {OrderNumber}
            // placeholder in its subject.
            var standard = await Call(admin, "GET", url);
            Assert.Contains("{OrderNumber}", (string)standard["subject"]);
            await Call(admin, "PUT", url, new { subject = "S", header = "H", item = "I", footer = "F" });
            Assert.Equal("S", (string)(await Call(admin, "GET", url))["subject"]);
            // DELETE resets the template and returns the standard one, which GET then returns
            // again.
            Assert.Equal(standard.ToString(), (await Call(admin, "DELETE", url)).ToString());
            Assert.Equal(standard.ToString(), (await Call(admin, "GET", url)).ToString());
        }
    }
}
