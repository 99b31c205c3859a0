// Hosting and routes of the driver backend stand-in (see Program.cs). Tests start it in-process:
//   var app = await BackendApp.StartAsync("http://127.0.0.1:0"); var url = app.Urls.First(); ... await app.StopAsync();
using System.Text.Json;

namespace GalmeLio.Backend;

public static class BackendApp
{
    const string V = "/d2g-driver/api/v1/vehicle";

    /// <summary>Builds the app; args as for `dotnet run` (--urls URL, --seed PATH; default seed: seed.json beside the binary).</summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ApplicationName = typeof(BackendApp).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory
        });
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var store = new Store(builder.Configuration["seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"));
        builder.Services.AddSingleton(store);
        var app = builder.Build();
        Map(app, store);
        return app;
    }

    /// <summary>Builds and starts it on the given loopback URL (port 0: a free port; read it from app.Urls).</summary>
    public static async Task<WebApplication> StartAsync(string url = "http://127.0.0.1:0", string seedPath = null)
    {
        var args = new List<string> { "--urls", url };
        if (seedPath != null) args.AddRange(new[] { "--seed", seedPath });
        var app = Build(args.ToArray());
        await app.StartAsync();
        return app;
    }

    static void Map(WebApplication app, Store s)
    {
        // Every path with /api/ needs a bearer token handed out by the login.
        app.Use(async (c, next) =>
        {
            if (c.Request.Path.Value?.Contains("/api/") == true)
            {
                var h = c.Request.Headers.Authorization.ToString();
                var user = h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? s.UserOf(h[7..].Trim()) : null;
                if (user == null)
                {
                    await Store.Error(c.Request.Path, new ApiError(401, "UNAUTHORIZED", "A valid bearer token is required")).ExecuteAsync(c);
                    return;
                }
                c.Items["user"] = user;
            }
            await next();
        });

        Handle(app, "POST", "/d2g-driver/public/v1/support/driver/login", (u, b, c) => s.Login(b));
        Handle(app, "GET", "/user/api/v1/driver/profile", (u, b, c) => s.Profile(u));
        Handle(app, "GET", "/d2g-driver/api/v1/ops-zone", (u, b, c) => s.OpsZoneInfo());
        Handle(app, "GET", V, (u, b, c) => s.VehicleInfo(u));
        Handle(app, "POST", V + "/checkin/registration-plate", (u, b, c) => s.CheckIn(u, b));
        Handle(app, "POST", V + "/checkout", (u, b, c) => s.CheckOut(u));
        Handle(app, "GET", V + "/periods", (u, b, c) => s.AllTrips(u, Q(c, "tripsDateFrom"), Q(c, "tripsDateTo")));
        Handle(app, "POST", V + "/trips/search", (u, b, c) => s.Search(u, b));
        Handle(app, "GET", V + "/trips/period", (u, b, c) => s.Updates(u, Q(c, "vehiclePeriodId"), Q(c, "updateAtGreaterThan")));
        Handle(app, "GET", V + "/trips/{tripId}", (u, b, c) => s.Details(u, R(c, "tripId")));
        Handle(app, "GET", V + "/trips/{tripId}/status", (u, b, c) => s.TripStatus(u, R(c, "tripId")));
        Handle(app, "PATCH", V + "/trips/{tripId}/status", (u, b, c) => s.SetTripStatus(u, R(c, "tripId"), b));
        Handle(app, "GET", V + "/trips/{tripId}/stops", (u, b, c) => s.Stops(u, R(c, "tripId")));
        Handle(app, "PATCH", V + "/trips/{tripId}/trip-stops/{stopId}/status", (u, b, c) => s.SetStopStatus(u, R(c, "tripId"), R(c, "stopId"), b));
        Handle(app, "PATCH", V + "/trips/{tripId}/boarding/{bookingId}", (u, b, c) => s.Board(u, R(c, "tripId"), R(c, "bookingId")));
        Handle(app, "PUT", V + "/trips/{tripId}/route-points", (u, b, c) => s.RoutePoints(u, R(c, "tripId"), b));
        Handle(app, "POST", V + "/location", (u, b, c) => s.Location(u, b));
        Handle(app, "POST", V + "/emergency", (u, b, c) => s.Emergency(u, b));
        Handle(app, "PATCH", V + "/start-shift", (u, b, c) => s.StartShift(u, b));
        Handle(app, "PATCH", V + "/return-to-base", (u, b, c) => s.ReturnToBase(u, b));
        Handle(app, "PATCH", V + "/arrive-to-base", (u, b, c) => s.ArriveToBase(u, b));
        Handle(app, "GET", "/debug/state", (u, b, c) => s.DebugState());
        Handle(app, "POST", "/debug/trips/{tripId}/cancel", (u, b, c) => s.CancelTrip(R(c, "tripId"))); // the operator cancels a trip
        app.MapFallback((HttpContext c) => Store.Error(c.Request.Path, new ApiError(404, "NOT_FOUND", $"No endpoint {c.Request.Method} {c.Request.Path}")));
    }

    static void Handle(WebApplication app, string methods, string pattern, Func<string, JsonElement, HttpContext, object> f) =>
        app.MapMethods(pattern, methods.Split(','), async (HttpContext c) =>
        {
            var body = await ReadBody(c);
            return app.Services.GetRequiredService<Store>().Run(c.Request.Path, c.Request.Headers["Idempotency-Key"].ToString(),
                () => f(c.Items["user"] as string, body, c));
        });

    static string Q(HttpContext c, string name) => c.Request.Query[name].ToString();

    static string R(HttpContext c, string name) => c.Request.RouteValues[name]?.ToString();

    static async Task<JsonElement> ReadBody(HttpContext c)
    {
        using var reader = new StreamReader(c.Request.Body);
        var text = await reader.ReadToEndAsync();
        if (string.IsNullOrWhiteSpace(text)) return default;
        try { return JsonSerializer.Deserialize<JsonElement>(text); }
        catch (JsonException) { return default; }
    }
}
