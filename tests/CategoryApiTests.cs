/*
 * Drives the category HTTP API and its SignalR hub end to end through the in-memory test server.
 * Call sends a request under /v1/category, asserts the status and parses the JSON body, Data
 * unwraps its "data" member, and Create posts a category and returns its id. Each test builds its
 * own categories and then checks what the routes return, log or broadcast.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.SignalR.Client;
using GALREVAN.BaseService.NewApis.SignalRHubs;
using GALREVAN.Framework.SignalRUtils.Enums;
using Xunit;

namespace GALREVAN.BaseService.Tests
{
    public class CategoryApiTests : IClassFixture<CategoryApiFactory>
    {
        private const string Type = "a-category-type-of-25-chr";
        private readonly CategoryApiFactory _factory;
        private readonly HttpClient _client;
        /// <summary>
        /// xUnit builds a new instance for each test, so every test sends fresh user and
        /// application ids while sharing one factory and its database.
        /// </summary>
        private readonly Guid _userId = Guid.NewGuid();
        private readonly Guid _appId = Guid.NewGuid();

        public CategoryApiTests(CategoryApiFactory factory)
        {
            _factory = factory;
            _client = factory.CreateClient();
            // Default headers pass the identity check on every call; without X-User-Id the API
            // answers 401.
            _client.DefaultRequestHeaders.Add("X-User-Id", _userId.ToString());
            _client.DefaultRequestHeaders.Add("X-Application-Id", _appId.ToString());
        }

        private async Task<JsonElement> Call(HttpMethod method, string path, object body = null, HttpStatusCode status = HttpStatusCode.OK)
        {
            var response = await _client.SendAsync(new HttpRequestMessage(method, "/v1/category" + path) { Content = body == null ? null : JsonContent.Create(body) });
            Assert.Equal(status, response.StatusCode);
            // Error responses are parsed too; their body is a Response with code and message.
            return await response.Content.ReadFromJsonAsync<JsonElement>();
        }

        private async Task<JsonElement> Data(HttpMethod method, string path, object body = null)
        {
            return (await Call(method, path, body)).GetProperty("data");
        }

        private static string Text(JsonElement element, string name)
        {
            return element.GetProperty(name).GetString();
        }

        private async Task<string> Create(string name, Guid? parentId = null, int order = 0, byte status = 0, object aclObject = null)
        {
            // The code is the lowercased name, so "Taken" gets "taken". The single label and the
            // description "d" are what the patch test expects to survive.
            var body = new { name, type = Type, code = name.ToLower(), parentId, order, statusObj = status, aclObject, description = "d", labelsObjs = new[] { new { name } } };
            return Text(await Data(HttpMethod.Post, $"/{Type}", body), "id");
        }

        private static string[] Names(JsonElement response)
        {
            return response.GetProperty("data").EnumerateArray().Select(x => Text(x, "name")).ToArray();
        }

        [Fact]
        public async Task Create_ThenGetById_AndNameIsRequired()
        {
            var id = await Create("Topic");
            var category = await Data(HttpMethod.Get, $"/{Type}/{id}");
            Assert.Equal("Topic", Text(category, "name"));
            Assert.Equal(Type, Text(category, "type"));
            // The body has no name, and the test expects a 400.
            await Call(HttpMethod.Post, $"/{Type}", new { type = Type }, HttpStatusCode.BadRequest);
        }

        [Fact]
        public async Task Update_ReplacesFieldsAndCompletePath_UnknownIdIsNotFound()
        {
            var parent = await Create("Parent");
            var id = await Create("Child");
            var body = new { name = "Renamed", type = Type, code = "renamed", parentId = parent };
            var category = await Data(HttpMethod.Put, $"/{Type}/{id}", body);
            // Parent is a root, so its CompleteName is "Parent" and the child's becomes
            // "Parent/Renamed".
            Assert.Equal("Parent/Renamed", Text(category, "completeName"));
            Assert.Equal($"{parent}/{id}", Text(category, "completePath"));
            // The test expects a 400 whose message is the not-found code.
            var error = await Call(HttpMethod.Put, $"/{Type}/{Guid.NewGuid()}", body, HttpStatusCode.BadRequest);
            Assert.Equal("CategoryNotFound", Text(error, "message"));
        }

        [Fact]
        public async Task List_FiltersByParentStatusAndAccessList_SortsAndPages()
        {
            // Builds Root (order 2, status 1, user u1/alice) → Child (order 1, status 0) →
            // Grandchild (order 0, status 1, role r1/admin).
            var root = await Create("Root", order: 2, status: 1, aclObject: new { users = new[] { new { id = "u1", code = "alice" } } });
            var child = await Create("Child", Guid.Parse(root), order: 1);
            await Create("Grandchild", Guid.Parse(child), status: 1, aclObject: new { roles = new[] { new { id = "r1", code = "admin" } } });

            // Without recursive, only the direct children of Root come back.
            Assert.Equal(new[] { "Child" }, Names(await Call(HttpMethod.Get, $"/{Type}?parentId={root}")));
            // Recursive gives Child and Grandchild, and -name sorts them descending, with
            // "Grandchild" before "Child".
            Assert.Equal(new[] { "Grandchild", "Child" }, Names(await Call(HttpMethod.Get, $"/{Type}?parentId={root}&recursive=true&sort=-name")));
            Assert.Equal(new[] { "Root" }, Names(await Call(HttpMethod.Get, $"/{Type}?aclObjectId=u1")));
            // Only Grandchild holds the admin role, and its status is 1.
            Assert.Equal(new[] { "Grandchild" }, Names(await Call(HttpMethod.Get, $"/{Type}?aclObjectCode=admin&statusObj=1")));

            // The filter asks for StatusObj 1, which matches Root and Grandchild, so totalCount is
            // 2. Sorted by name they are Grandchild, Root, and page 2 of size 1 holds Root.
            var page = await Call(HttpMethod.Get, $"?type={Type}&sort=name&page=2&size=1&filter={Uri.EscapeDataString("{\"StatusObj\":1}")}");
            Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
            Assert.Equal(new[] { "Root" }, Names(page));
        }

        [Fact]
        public async Task Tree_NestsChildrenUnderParents()
        {
            var root = await Create("Root");
            await Create("Child", Guid.Parse(root));
            var roots = await Data(HttpMethod.Get, $"/{Type}/tree");
            // One root is expected, with Child as its only child.
            Assert.Equal("Child", Assert.Single(Assert.Single(roots.EnumerateArray()).GetProperty("children").EnumerateArray()).GetProperty("name").GetString());
        }

        [Fact]
        public async Task Reorder_ChangesListOrder()
        {
            var first = await Create("First", order: 1);
            var second = await Create("Second", order: 2);
            // First moves to order 3 and Second to 0, so the default Order sort puts Second first.
            await Call(HttpMethod.Put, $"/{Type}/reorder", new[] { new { id = first, order = 3 }, new { id = second, order = 0 } });
            Assert.Equal(new[] { "Second", "First" }, Names(await Call(HttpMethod.Get, $"/{Type}")));
        }

        [Fact]
        public async Task Patch_ChangesOnlyTheFieldsSent()
        {
            var id = await Create("Before", order: 4);
            // Only name is sent; description, order and the label set at creation must stay as
            // they were.
            var category = await Data(HttpMethod.Patch, $"/{Type}/{id}", new { name = "After", type = Type });
            Assert.Equal("After", Text(category, "name"));
            Assert.Equal("d", Text(category, "description"));
            Assert.Equal(4, category.GetProperty("order").GetInt32());
            Assert.Equal("Before", Text(category.GetProperty("labelsObjs")[0], "name"));
        }

        [Fact]
        public async Task Acl_IsSavedAndReturned()
        {
            var id = await Create("Guarded");
            // The ACL route returns the saved access list, and a later GET shows the same groups.
            var acl = await Data(HttpMethod.Put, $"/{Type}/{id}/ACL", new { groups = new[] { new { id = "g1", code = "staff" } } });
            Assert.Equal("staff", Text(acl.GetProperty("groups")[0], "code"));
            var category = await Data(HttpMethod.Get, $"/{Type}/{id}");
            Assert.Equal("g1", Text(category.GetProperty("aclObject").GetProperty("groups")[0], "id"));
        }

        [Fact]
        public async Task Delete_OneAndMany_UnknownIdIsAnError()
        {
            var one = await Create("One");
            var two = await Create("Two");
            var three = await Create("Three");
            Assert.Equal("One", Text(await Data(HttpMethod.Delete, $"/{Type}/{one}"), "name"));
            // A second delete of the same id is a 400.
            await Call(HttpMethod.Delete, $"/{Type}/{one}", status: HttpStatusCode.BadRequest);
            // One id is already gone, so the whole call fails and Two is kept, which the next
            // call's result confirms.
            await Call(HttpMethod.Post, $"/{Type}/delete/many", new[] { two, one }, HttpStatusCode.BadRequest);
            // The returned names are sorted with Order() because the order of deletion isn't
            // asserted.
            Assert.Equal(new[] { "Three", "Two" }, Names(await Call(HttpMethod.Post, $"/{Type}/delete/many", new[] { two, three })).Order());
            // Only this test's application is listed, so nothing is left.
            Assert.Empty(Names(await Call(HttpMethod.Get, $"/{Type}")));
        }

        [Fact]
        public async Task IsAvailable_FalseForACodeInUse()
        {
            await Create("Taken");
            // The route segment is the code, and "taken" is the code of "Taken".
            Assert.False((await Data(HttpMethod.Get, $"/{Type}/taken/is-available")).GetBoolean());
            Assert.True((await Data(HttpMethod.Get, $"/{Type}/free/is-available")).GetBoolean());
        }

        [Fact]
        public async Task Changes_AreAudited()
        {
            var id = await Create("Audited");
            await Call(HttpMethod.Delete, $"/{Type}/{id}");
            Assert.Contains(_factory.Logs, x => x.Contains($"[app:{_appId}][user:{_userId}][BaseService][EVENT_DELETE][BaseCategory:{id}] DeleteCategory[type:{Type}][Audited]"));
        }

        [Fact]
        public async Task RequestWithoutUserId_IsUnauthorized()
        {
            // A fresh client has no identity headers.
            var response = await _factory.CreateClient().GetAsync($"/v1/category/{Type}");
            Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        }

        [Fact]
        public async Task Swagger_ListsTheRoutes()
        {
            var paths = (await _client.GetFromJsonAsync<JsonElement>("/swagger/v1/swagger.json")).GetProperty("paths");
            Assert.True(paths.TryGetProperty("/v{api-version}/category/{type}/{id}/ACL", out _));
        }

        [Fact]
        public async Task Create_ReachesTheClientsOfItsApplicationOnly()
        {
            var received = new TaskCompletionSource<(SignalActionEnum, JsonElement)>();
            var foreignReceived = false;
            await using var own = await Connect(_appId, (action, data) => received.TrySetResult((action, data)));
            await using var foreign = await Connect(Guid.NewGuid(), (action, data) => foreignReceived = true);
            var id = await Create("Live");
            // The timeout makes a missing message fail the test rather than hang it.
            var (action, category) = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Equal(SignalActionEnum.EVENT_ADD_NEW, action);
            Assert.Equal(id, Text(category, "id"));
            // Gives any wrongly routed message time to arrive before checking that the foreign
            // client got nothing.
            await Task.Delay(500);
            Assert.False(foreignReceived);
        }

        private async Task<HubConnection> Connect(Guid appId, Action<SignalActionEnum, JsonElement> onMessage)
        {
            var connection = new HubConnectionBuilder()
                .WithUrl(new Uri(_factory.Server.BaseAddress, $"hubs/{BaseCategoryHub.HubName}"), o =>
                {
                    // The test server's in-memory handler serves plain HTTP requests, which long
                    // polling uses.
                    o.HttpMessageHandlerFactory = _ => _factory.Server.CreateHandler();
                    o.Transports = HttpTransportType.LongPolling;
                    // With these headers, the hub accepts the connection and files it under appId.
                    o.Headers["X-User-Id"] = _userId.ToString();
                    o.Headers["X-Application-Id"] = appId.ToString();
                })
                .Build();
            // The client method name is the hub name, matching what BoastcasterBase sends.
            connection.On(BaseCategoryHub.HubName, onMessage);
            await connection.StartAsync();
            return connection;
        }
    }
}
