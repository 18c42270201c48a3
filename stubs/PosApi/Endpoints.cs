// Stands in for the business server's controllers (api/<Controller>/<Method>, answers in the ApiResponseDTO<T> envelope
// { Result, Message, Data }), and for the services it fronts: the enrolment registry (Business/ResolveAsync), the
// licence server (always "not licensed") and the card gateway (declined unless a test's own call sets an approval).
// Every controller gets the common Search/Get/GetAll/GetFirst/GetLast/GetBy/GetFor/Save/Delete family over the store;
// the typed handlers below add what the jobs need beyond it.
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using DBModel;
using DBModel.DTO;
using DBModel.Enums;
using DBModel.Models;
using Microsoft.AspNetCore.SignalR;
using ShareLibrary;
using static PosApi.Store;

namespace PosApi;

public static class Endpoints
{
    private const string NotLicensed = "This device is not licensed.";
    private static IResult Ok(object? data, string? message = null) => Results.Json(new ApiResponseDTO<object?> { Result = true, Message = message!, Data = data }, Json);
    private static IResult Fail(string message, object? data = null, int status = 200) => Results.Json(new ApiResponseDTO<object?> { Result = false, Message = message!, Data = data }, Json, statusCode: status);
    private static IResult Found(JsonObject? d) => d == null ? Fail("Not found") : Ok(d);
    private static IResult Plain(bool result, string? message = null) => Results.Json(new ApiResponse { Result = result, Message = message! }, Json);
    private static IResult PdfFile(byte[] pdf) => Results.File(pdf, "application/pdf");

    private static async Task<T> Body<T>(HttpContext c) where T : class, new()
    {
        try { return await JsonSerializer.DeserializeAsync<T>(c.Request.Body, Json) ?? new T(); }
        catch (JsonException) { return new T(); }
    }

    private static async Task<JsonObject> Body(HttpContext c)
    {
        try { return await JsonSerializer.DeserializeAsync<JsonObject>(c.Request.Body, Json) ?? new JsonObject(NodeOptions); }
        catch (JsonException) { return new JsonObject(NodeOptions); }
    }

    public static void Map(WebApplication app)
    {
        var store = app.Services.GetRequiredService<Store>();
        var hub = app.Services.GetRequiredService<IHubContext<PosHub>>();
        var devices = app.Services.GetRequiredService<HubDevices>();
        var config = app.Configuration;
        var codes = config.GetSection("Registry:Codes").Get<string[]>() ?? [];
        string PublicUrl(HttpContext c) => config["PublicUrl"] ?? $"{c.Request.Scheme}://{c.Request.Host}";
        Task Raise(string name, JsonNode? id) => hub.Clients.All.SendAsync(name, Guid.Parse(Text(id)!));

        // ---- accounts: logins issue a JWT-form token ----
        string Token(JsonObject user)
        {
            var claims = new JsonObject
            {
                [ClaimTypes.NameIdentifier] = Text(user["Id"]), [ClaimTypes.Name] = Text(user["UserName"]), [ClaimTypes.Email] = Text(user["Email"]),
                [ClaimTypes.Role] = Same(user["UserRoleType"], 1) ? "Admin" : "Employee", ["exp"] = DateTimeOffset.UtcNow.AddHours(12).ToUnixTimeSeconds(),
            };
            // Base64url without padding, as a JWT has it.
            static string B64(byte[] b) => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            var unsigned = B64("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"u8.ToArray()) + "." + B64(Encoding.UTF8.GetBytes(claims.ToJsonString()));
            var key = Encoding.UTF8.GetBytes(config["Jwt:Key"] ?? "posapi-development-signing-key");
            return unsigned + "." + B64(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(unsigned)));
        }
        static bool PasswordOk(JsonObject u, string? password) => !string.IsNullOrEmpty(password) && Text(u["PasswordSalt"]) is { } salt
            && PasswordHelper.HashPassword(password, Convert.FromBase64String(salt)) == Text(u["PasswordHash"]);
        // A device logs in by its user's id (or employee code) alone; a person by user name (or e-mail) and password.
        async Task<IResult> Login(HttpContext c, bool device)
        {
            var login = await Body<LoginDTO>(c);
            var user = device
                ? store.Find("User", u => !string.IsNullOrEmpty(login.UserId) && (Same(u["Id"], login.UserId) || Same(u["UserID"], login.UserId)))
                : store.Find("User", u => !string.IsNullOrEmpty(login.UserName) && (Same(u["UserName"], login.UserName) || Same(u["Email"], login.UserName) || Same(u["Contact"]?["Email"], login.UserName)));
            if (user == null || Same(user["Disabled"], true) || (!device && !PasswordOk(user, login.Password)))
                return Results.Json(new AuthResponseDto { Result = false, Message = "Invalid user name or password." }, Json, statusCode: 400);
            return Results.Json(new AuthResponseDto { Result = true, Token = Token(user), UserId = Text(user["Id"])! }, Json);
        }
        static JsonObject Public(string set, JsonObject d)
        {
            if (Key(set) == "user") { d.Remove("PasswordHash"); d.Remove("PasswordSalt"); }
            return d;
        }

        var accounts = app.MapGroup("api/accounts");
        accounts.MapGet("ping", () => Plain(true, "pong"));
        accounts.MapPost("login", async Task<IResult> (HttpContext c) => await Login(c, false));
        accounts.MapPost("logindevices", async Task<IResult> (HttpContext c) => await Login(c, true));
        accounts.MapPost("logout", () => Plain(true));
        accounts.MapPost("RequestTwoFactorAuthCode", async Task<IResult> (HttpContext c) =>
        {
            // The code goes out by e-mail: the outbox is the EmailNotification list.
            var b = await Body<RegisterDTO>(c);
            var user = store.Get("User", b.Id) ?? store.Find("User", u => Same(u["UserName"], b.UserName));
            if (user == null || string.IsNullOrEmpty(b.Code)) return Results.Json(new AuthResponseDto { Result = false, Message = "UserNotFound" }, Json);
            store.Save("EmailNotification", new JsonObject { ["UserId"] = Text(user["Id"]), ["To"] = Text(user["Email"]), ["Subject"] = "Authentication code", ["Body"] = $"Your authentication code is {b.Code}" });
            return Results.Json(new AuthResponseDto { Result = true, UserId = Text(user["Id"])! }, Json);
        });

        // ---- enrolment: the registry resolves known business codes to this server; the business side issues secrets ----
        bool Known(string? code) => code != null && codes.Contains(code.Trim().ToUpperInvariant());
        app.MapGet("api/Business/ResolveAsync", (string? code, HttpContext c) => Known(code) ? Ok(new BusinessEndpointDTO { ApiUrl = PublicUrl(c) }) : Fail("ActivationCodeNotFound"));
        IResult Enroll(HttpContext c, JsonObject req, string code)
        {
            var deviceId = Text(req["DeviceId"]);
            var old = IsEmptyId(deviceId) ? null : store.Find("DeviceEnrollment", d => Same(d["DeviceId"], deviceId));
            var location = store.All("Location").FirstOrDefault();
            var secret = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            store.Save("DeviceEnrollment", new JsonObject
            {
                ["Id"] = Text(old?["Id"]), ["DeviceId"] = deviceId, ["DeviceName"] = Text(req["DeviceName"]), ["Platform"] = Text(req["Platform"]),
                ["AppVersion"] = Text(req["AppVersion"]), ["BusinessCode"] = code, ["DeviceSecret"] = secret,
            });
            return Ok(new { ApiUrl = PublicUrl(c), BusinessCode = code, LocationId = Text(location?["Id"]), StationName = Text(req["DeviceName"]), DeviceSecret = secret });
        }
        app.MapPost("api/DeviceEnrollment/RedeemAsync", async Task<IResult> (HttpContext c) =>
        {
            var req = await Body(c);
            return Known(Text(req["Code"])) ? Enroll(c, req, Text(req["Code"])!.Trim().ToUpperInvariant()) : Fail("InvalidActivationCode");
        });
        app.MapPost("api/DeviceEnrollment/AdoptAsync", async Task<IResult> (HttpContext c) =>
        {
            var req = await Body(c);
            var known = IsEmptyId(Text(req["DeviceId"])) ? null : store.Find("DeviceEnrollment", d => Same(d["DeviceId"], Text(req["DeviceId"])));
            return known == null ? Fail("DeviceNotEnrolled") : Enroll(c, req, Text(known["BusinessCode"])!);
        });

        // ---- licence server: always refuses ----
        app.MapPost("api/DeviceRegistration/RegisterDeviceAsync", () => Plain(false, NotLicensed));
        foreach (var licence in new[] { "License", "LicenseClient", "LicenseModule", "LicensePaymentLog" })
            app.Map($"api/{licence}/{{**rest}}", () => Fail(NotLicensed));
        app.MapPost("api/DeviceRegistration/UpdateStationInfoAsync", async Task<IResult> (HttpContext c) =>
        {
            var info = await Body(c);
            info["Id"] = Text(store.Find("StationInfo", d => Same(d["DeviceId"], Text(info["DeviceId"])))?["Id"]);
            store.Save("StationInfo", info);
            return Plain(true);
        });

        // ---- card gateway: declined unless a test's own call set ApproveCardPayments ----
        app.MapPost("api/PaymentGateway/{action:regex(^(Api|Device)_)}", async (string action, HttpContext c) =>
        {
            var payment = await Body(c);
            if (!store.ApproveCardPayments)
                return action == "Device_Ping" ? Fail("The card terminal is not connected.", new { connected = false }) : Fail("Declined");
            if (action == "Device_Ping") return Ok(new { connected = true });
            payment["ApiGateWayResponse"] = new JsonObject { ["Approved"] = true, ["Action"] = action, ["AuthCode"] = RandomNumberGenerator.GetInt32(100000, 999999).ToString() };
            return Ok(payment, "Approved");
        });

        // ---- hardware commands: relayed over the hub to the hardware hub that announced itself ----
        app.MapPost("api/HardwareCommand/{method}", async Task<IResult> (HttpContext c) =>
        {
            var cmd = await Body(c);
            var target = Text(cmd["HubDeviceId"]) ?? Text(cmd["DeviceId"]);
            var hubId = Text(store.Get("HardwareDevice", target)?["HubDeviceId"]) ?? target;
            object Failed(string error) => new { CorrelationId = cmd["CorrelationId"]?.DeepClone(), Success = false, Error = error };
            if (hubId == null || !devices.TryGetValue(hubId, out var connection)) return Fail("The hardware hub is not connected.", Failed("The hardware hub is not connected."));
            try
            {
                using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
                return Ok(await hub.Clients.Client(connection).InvokeAsync<JsonObject>("HardwareCommand", cmd, timeout.Token));
            }
            catch (Exception ex) { return Fail(ex.Message, Failed(ex.Message)); }
        });

        // ---- orders: numbering, print claims, status/item changes raised on the hub ----
        var numbering = new object();
        static IEnumerable<JsonObject> ItemsOf(JsonObject o) => Objects(o["Items"]);
        static string ItemsKey(JsonObject o) => string.Join(",", ItemsOf(o).Select(i => $"{Text(i["Id"])}:{Text(i["Qty"])}:{Text(i["Status"])}:{Text(i["Ready"])}:{Text(i["Deleted"])}"));
        async Task<JsonObject> SaveOrder(JsonObject order)
        {
            JsonObject? old;
            JsonObject saved;
            lock (numbering)
            {
                old = store.Get("Order", Text(order["Id"]));
                if (old == null)
                {
                    if (string.IsNullOrWhiteSpace(Text(order["OrderNumber"])))
                        order["OrderNumber"] = (store.All("Order").Select(o => long.TryParse(Text(o["OrderNumber"]), out var n) ? n : 0).DefaultIfEmpty(1000).Max() + 1).ToString();
                    order["ReceivedDateTimeUtC"] ??= DateTime.UtcNow;
                }
                foreach (var item in ItemsOf(order))
                {
                    if (IsEmptyId(Text(item["Id"]))) item["Id"] = Guid.NewGuid().ToString();
                    if (old != null && ItemsOf(old).FirstOrDefault(i => Same(i["Id"], Text(item["Id"]))) is { } before)
                        item["KitchenPrinted"] = before["KitchenPrinted"]?.DeepClone();
                }
                if (order["Location"] == null && store.Get("Location", Text(order["LocationId"])) is { } location) order["Location"] = location;
                if (order["Customer"] == null && store.Get("Customer", Text(order["CustomerId"])) is { } customer) order["Customer"] = customer;
                saved = store.Save("Order", order);
            }
            if (old == null) await Raise("NewOrderNotification", saved["Id"]);
            else
            {
                if (Text(old["Status"]) != Text(saved["Status"])) await Raise("ChangeOrderStatusNotification", saved["Id"]);
                if (ItemsKey(old) != ItemsKey(saved)) await Raise("ChangeOrderItemNotification", saved["Id"]);
            }
            return saved;
        }
        bool CardPaid(JsonObject o) => (o["LPayments"] as JsonArray ?? []).Any(p => Same(p?["PaymentMethodType"], PaymentMethodType.CreditCard) || Same(p?["PaymentMethodType"], PaymentMethodType.DebitCard));
        async Task<IResult> Close(JsonObject? order, OrderStatus status, OrderItemStatus itemStatus, Func<JsonObject, bool> which)
        {
            if (order == null) return Fail("Order not found");
            if (Same(order["Status"], OrderStatus.Voided) || Same(order["Status"], OrderStatus.Refunded)) return Fail($"The order is already {Enum.GetName((OrderStatus)int.Parse(Text(order["Status"])!))}.", order);
            if (CardPaid(order) && !store.ApproveCardPayments) return Fail("Declined", order);
            foreach (var item in ItemsOf(order).Where(which)) { item["Status"] = (int)itemStatus; item["Selected"] = false; }
            if (!ItemsOf(order).Any(i => Same(i["Status"], OrderItemStatus.Done))) order["Status"] = (int)status;
            return Ok(await SaveOrder(order));
        }
        var orders = app.MapGroup("api/Order");
        orders.MapPost("SaveAsync", async Task<IResult> (HttpContext c) => Ok(await SaveOrder(await Body(c))));
        // An order placed with payments that cover it leaves hold and frees its table (as the app's UpdateOrderTableAsync).
        orders.MapPost("ProcessOrderFromPosSystem", async Task<IResult> (HttpContext c) =>
        {
            var order = await Body(c);
            if (Objects(order["LPayments"]).Any() && Pdf.Dec(order["AmountDue"]) <= 0)
            {
                if (Same(order["Status"], OrderStatus.OnHold)) order["Status"] = (int)OrderStatus.Pending;
                store.Update("SectionTable", Text(order["SectionTableId"]), t =>
                {
                    if (!Same(t["TableStatus"], TableStatus.OutOfService) && (IsEmptyId(Text(t["OrderId"])) || Same(t["OrderId"], Text(order["Id"]))))
                        (t["TableStatus"], t["OrderId"]) = ((int)TableStatus.Available, null);
                });
            }
            return Ok(await SaveOrder(order));
        });
        orders.MapPost("VoidOrderAsync/{id:guid}", (Guid id) => Close(store.Get("Order", id.ToString()), OrderStatus.Voided, OrderItemStatus.Void, _ => true));
        orders.MapPost("RefundOrderAsync", async Task<IResult> (HttpContext c) => await Close(await Body(c), OrderStatus.Refunded, OrderItemStatus.Refund, i => Same(i["Selected"], true) && Same(i["Status"], OrderItemStatus.Done)));
        orders.MapPost("TryClaimOrderPrintAsync/{id:guid}", (Guid id) =>
        {
            var claimed = false;
            store.Update("Order", id.ToString(), o => { if (!Same(o["ReceivedAndPrinter"], true)) { o["ReceivedAndPrinter"] = claimed = true; } });
            return Plain(claimed, claimed ? null : "Already claimed");
        });
        orders.MapPost("ReleaseOrderPrintAsync/{id:guid}", (Guid id) => Plain(store.Update("Order", id.ToString(), o => o["ReceivedAndPrinter"] = false) != null));
        orders.MapPost("ReleaseKitchenPrintAsync", async Task<IResult> (HttpContext c) =>
        {
            var ids = (await Body<List<Guid>>(c)).Select(g => g.ToString()).ToHashSet();
            foreach (var o in store.All("Order").Where(o => ItemsOf(o).Any(i => ids.Contains(Text(i["Id"])!))))
                store.Update("Order", Text(o["Id"]), live => { foreach (var i in ItemsOf(live).Where(i => ids.Contains(Text(i["Id"])!))) i["KitchenPrinted"] = false; });
            return Plain(ids.Count > 0);
        });
        // Order counts per status or per type (the KDS asks with KdsOnly: only the orders it shows).
        foreach (var (answer, field) in new[] { ("OrderStatus", "Status"), ("OrderType", "OrderType") })
            orders.MapPost($"GetOrdersAmoutBy{answer[5..]}Async", async Task<IResult> (HttpContext c) =>
                Ok(store.Where("Order", await Body<GenericModel<JsonObject>>(c)).GroupBy(o => Text(o[field])).Select(g => new JsonObject { [answer] = int.Parse(g.Key!), ["Total"] = g.Count() })));

        // ---- promotions in force, and event notifications (kept in the EventNotification outbox) ----
        app.MapPost("api/ProductPromotion/GetActivePromotionsAsync", async Task<IResult> (HttpContext c) =>
        {
            var m = await Body<GenericModel<JsonObject>>(c);
            var (at, amount) = (m.LocalDate ?? DateTime.Now, m.OrderAmt);
            return Ok(store.Search("ProductPromotion", m, d => !Same(d["Disabled"], true)
                && !(Date(d["DateTimeInfo"]?["StartDate"]) > at) && !(Date(d["DateTimeInfo"]?["EndDate"]) < at) && (amount <= 0 || Pdf.Dec(d["MinOrderAmount"]) <= amount)));
        });
        app.MapPost("api/EventNotificationSettings/SendEventNotificationAsync", async Task<IResult> (HttpContext c) =>
        {
            var e = await Body(c);
            var contact = e["order"]?["Customer"]?["Contact"] ?? e["order"]?["DeliveryContact"] ?? e["confirmationCode"]?["Contact"];
            store.Save("EventNotification", new JsonObject
            {
                ["EventNotificationType"] = e["EventNotificationType"]?.DeepClone(), ["OrderId"] = Text(e["order"]?["Id"]), ["OrderNumber"] = Text(e["order"]?["OrderNumber"]),
                ["Email"] = Text(contact?["Email"]), ["PhoneNumber"] = Text(contact?["PhoneNumber"]), ["OtpCode"] = Text(e["confirmationCode"]?["OtpCode"]),
            });
            return Plain(true);
        });

        // ---- digital signage: the device's own playlist, else the one for every device (no DeviceId); media kept among
        // this server's own files (a path) is given with its address ----
        app.MapGet("api/DigitalSignage/GetByDeviceIdAsync", (string? deviceId, HttpContext c) =>
        {
            var playlist = store.Find("DigitalSignage", d => Same(d["DeviceId"], deviceId)) ?? store.Find("DigitalSignage", d => Text(d["DeviceId"]) == null);
            foreach (var item in Objects(playlist?["Items"]))
                foreach (var (owner, field) in new[] { (item, "VideoUrl"), (item["Attachment"] as JsonObject, "FullUrl") })
                    if (owner != null && Text(owner[field]) is { } url && url.StartsWith('/')) owner[field] = PublicUrl(c) + url;
            return Found(playlist);
        });

        // ---- in-app update: the package of version N is the file named N in AppUpdate:PackageFolder ----
        app.MapGet("api/AppUpdate/DownloadAsync", (long code) => config["AppUpdate:PackageFolder"] is { Length: > 0 } folder
            && Path.GetFullPath(Path.Combine(folder, code.ToString())) is var package && File.Exists(package)
                ? Results.File(package, "application/octet-stream") : Results.NotFound());

        // ---- PDFs of what the store holds ----
        JsonObject? Business() => store.All("Business").FirstOrDefault();
        IResult OrderPdf(Guid id, Func<JsonObject, IResult> write) => store.Get("Order", id.ToString()) is { } order ? write(order) : Results.NotFound("Order not found");
        async Task<IResult> Receipt(Guid id, HttpContext c, bool totals)
        {
            var p = await Body<PrinterTB>(c);
            return OrderPdf(id, o => PdfFile(Pdf.Receipt(o, Business(), store.Get("Location", Text(o["LocationId"])), p.PaperWidth, totals)));
        }
        var pdf = app.MapGroup("api/PdfGeneration");
        pdf.MapPost("PrintOrderReceiptTestAsync", async Task<IResult> (HttpContext c) =>
        {
            var p = await Body<PrinterTB>(c);
            return PdfFile(new Pdf(p.PaperWidth).Line("PRINTER TEST", 12).Rule().Line(p.Name).Line(p.PrinterPath)
                .Line($"Paper width: {p.PaperWidth} in").Line(DateTime.Now.ToString("g")).Rule().Line(Text(Business()?["Name"])).Build());
        });
        pdf.MapPost("PrintOrderReceiptAsync/{id:guid}", (Guid id, HttpContext c) => Receipt(id, c, true));
        pdf.MapPost("PrintOrderReceiptNoTotalsAsync/{id:guid}", (Guid id, HttpContext c) => Receipt(id, c, false));
        pdf.MapPost("PrintOrderNumber/{id:guid}", async (Guid id, HttpContext c) =>
        {
            var p = await Body<PrinterTB>(c);
            return OrderPdf(id, o => PdfFile(new Pdf(p.PaperWidth).Line(Text(Business()?["Name"])).Rule().Line("ORDER", 12)
                .Line(Text(o["OrderNumber"]), 28).Line(Text(o["IdentifierName"])).Line(DateTime.Now.ToString("g")).Build()));
        });
        pdf.MapPost("PrintSelectedLabelsReceipt/{id:guid}", async (Guid id, HttpContext c) =>
        {
            var p = await Body<PrinterTB>(c);
            return OrderPdf(id, o =>
            {
                var items = Pdf.Items(o).Where(i => Same(i["Ready"], true)).ToList();
                if (items.Count == 0) items = Pdf.Items(o).ToList();
                var doc = new Pdf(p.PaperWidth);
                foreach (var (item, n) in items.Select((x, n) => (x, n)))
                    (n > 0 ? doc.Page() : doc).Line($"#{Text(o["OrderNumber"])}  {Text(o["IdentifierName"])}", 10).Item(item, false);
                return PdfFile(doc.Build(p.PaperHeight));
            });
        });
        pdf.MapPost("PrintKitchenProducts/{id:guid}", async (Guid id, HttpContext c) =>
        {
            var p = await Body<PrinterTB>(c);
            var route = p.VirtualPrinterId?.ToString();
            var claimed = new List<JsonObject>();
            // Claims the live items (not voided or refunded) routed to this printer that no kitchen ticket has printed yet.
            var order = store.Update("Order", id.ToString(), o =>
            {
                claimed = Pdf.Items(o).Where(i => (route == null ? Text(i["VirtualPrinterId"]) != null : Same(i["VirtualPrinterId"], route)) && !Same(i["KitchenPrinted"], true)
                    && !Same(i["Status"], OrderItemStatus.Void) && !Same(i["Status"], OrderItemStatus.Refund)).ToList();
                foreach (var i in claimed) i["KitchenPrinted"] = true;
                claimed = claimed.Select(Clone).ToList();
            });
            if (order == null) return Results.NotFound("Order not found");
            if (claimed.Count == 0) return Results.NotFound("Nothing left to print on this kitchen printer");
            var doc = new Pdf(p.PaperWidth).Line("KITCHEN", 12).Header(order, null, null);
            foreach (var item in claimed) doc.Item(item, false);
            c.Response.Headers["X-Kitchen-Claimed-Items"] = string.Join(",", claimed.Select(i => Text(i["Id"])));
            return PdfFile(doc.Build());
        });
        IResult Shift(RptEmployeeShiftRequest req, bool closing)
        {
            var shifts = store.All("ShiftEmployee").Where(s => Same(s["EmployeeId"], req.UserId)).OrderBy(s => Date(s["CreatedDate"])).ToList();
            var open = shifts.LastOrDefault(s => Same(s["ShiftType"], 0));
            var close = closing ? shifts.LastOrDefault(s => !Same(s["ShiftType"], 0) && Date(s["CreatedDate"]) >= Date(open?["CreatedDate"])) : null;
            var (from, to) = (Date(open?["CreatedDate"]) ?? DateTime.UtcNow.Date, Date(close?["CreatedDate"]) ?? DateTime.UtcNow);
            var sold = store.All("Order").Where(o => Date(o["CreatedDate"]) >= from && Date(o["CreatedDate"]) <= to).ToList();
            var payments = sold.Where(o => !Same(o["Status"], OrderStatus.Voided)).SelectMany(o => Objects(o["LPayments"])).ToList();
            var user = store.Get("User", req.UserId);
            var doc = new Pdf(req.Printer?.PaperWidth ?? 0).Line(closing ? "CLOSE SHIFT" : "OPEN SHIFT", 12).Line(Text(Business()?["Name"])).Rule()
                .Line($"Employee: {Text(user?["Person"]?["FirstName"])} {Text(user?["Person"]?["LastName"])} ({Text(user?["UserName"])})")
                .Line($"From: {from.ToLocalTime():g}").Line($"To:   {to.ToLocalTime():g}").Rule()
                .Pair("Opening drawer", Pdf.Money(open?["DrawerAmt"])).Pair("Transactions", sold.Count.ToString());
            foreach (var g in payments.GroupBy(p => Text(p["PaymentMethodType"])))
                doc.Pair($"  {Pdf.Name<PaymentMethodType>(g.First()["PaymentMethodType"])}", Pdf.Money(g.Sum(p => Pdf.Dec(p["Amount"]))));
            foreach (var (label, status) in new[] { ("Voided", OrderStatus.Voided), ("Refunded", OrderStatus.Refunded) })
                doc.Pair(label, Pdf.Money(sold.Where(o => Same(o["Status"], status)).Sum(o => Pdf.Dec(o["TotalAmt"]))));
            var expected = Pdf.Dec(open?["DrawerAmt"]) + payments.Where(p => Same(p["PaymentMethodType"], PaymentMethodType.Cash)).Sum(p => Pdf.Dec(p["Amount"]));
            doc.Rule().Pair("Expected cash", Pdf.Money(expected));
            if (close != null) doc.Pair("Counted cash", Pdf.Money(close["DrawerAmt"])).Pair("Difference", Pdf.Money(Pdf.Dec(close["DrawerAmt"]) - expected));
            return PdfFile(doc.Build());
        }
        pdf.MapPost("PrintRptCloseShiftAsync", async Task<IResult> (HttpContext c) => Shift(await Body<RptEmployeeShiftRequest>(c), true));
        pdf.MapPost("PrintRptOpenShiftAsync", async Task<IResult> (HttpContext c) => Shift(await Body<RptEmployeeShiftRequest>(c), false));

        // ---- the common family, for every controller ----
        app.Map("api/{controller}/{method}/{id?}", async (string controller, string method, string? id, HttpContext c) =>
        {
            var set = controller;
            var query = c.Request.Query;
            var arg = id ?? query.Select(q => (string?)q.Value).FirstOrDefault();
            var verb = c.Request.Method;
            var name = method.EndsWith("Async") ? method[..^5] : method;
            if (verb == "POST" && name.StartsWith("Search"))
            {
                var model = await Body<GenericModel<JsonObject>>(c);
                var found = store.Search(set, model, name.Contains("Front") ? d => !Same(d["Disabled"], true) : null);
                found.Ldata = found.Ldata.Select(d => Public(set, d)).ToList();
                return Ok(found);
            }
            if (verb == "POST" && name.StartsWith("Save")) return Ok(Public(set, store.Save(set, await Body(c))));
            if (verb == "DELETE" && name.StartsWith("Delete")) return Found(store.Delete(set, arg) is { } gone ? Public(set, gone) : null);
            if (verb != "GET") return Fail($"Unknown endpoint {controller}/{method}", status: 404);
            var all = store.All(set).Select(d => Public(set, d)).ToList();
            if (name.StartsWith("GetAll")) return Ok(all);
            if (name.StartsWith("GetFirst")) return Found(all.FirstOrDefault());
            var related = all.Where(d => string.IsNullOrEmpty(arg) || Refers(d, arg));
            if (name.Contains("Last")) return Found(related.OrderBy(d => Date(d["CreatedDate"])).LastOrDefault());
            if (name.StartsWith("GetFor")) return Ok(related.ToList());
            if (name.StartsWith("GetBy"))
            {
                // GetByUpc?upc=, GetByPhoneNumber?phoneNumber=, GetByNumber?number= (OrderNumber), GetByCode (a user's UserID) ...
                var fields = query.Keys.Append(name[5..]).Concat(Key(set) == "user" && name == "GetByCode" ? ["UserID"] : []).ToList();
                var matches = all.Where(d => !string.IsNullOrEmpty(arg) && Values(d).Any(p => fields.Any(f => p.Key.EndsWith(f, StringComparison.OrdinalIgnoreCase)) && Same(p.Value, arg))).ToList();
                return Found(matches.LastOrDefault());
            }
            if (name.StartsWith("Get")) return Found(string.IsNullOrEmpty(arg) ? null : all.FirstOrDefault(d => Same(d["Id"], arg)));
            return Fail($"Unknown endpoint {controller}/{method}", status: 404);
        });
    }

    private static bool Refers(JsonObject d, string? id) => id != null && Values(d).Any(p => p.Key != "Id" && Same(p.Value, id));

    /// <summary>The document's fields and those of the objects inside it (Contact.PhoneNumber, ...).</summary>
    private static IEnumerable<KeyValuePair<string, JsonNode?>> Values(JsonObject d) =>
        d.SelectMany(p => p.Value is JsonObject o ? o.AsEnumerable() : [p]);
}
