// State and rules of the driver backend stand-in (see Program.cs). Seeded from seed.json; times
// there are minutes from the server's start. Enum strings as the Core's JsonStringEnumConverter
// writes them (IN_PROCESS, SHIFT_STARTED, ...); times are unix milliseconds, as the Core's models
// read them (VehiclePeriod.PeriodEndDateTime and ActualShiftStarted are longs there too).
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace GalmeLio.Backend;

public class ApiError(int status, string code, string message) : Exception(message)
{
    public int Status => status; public string Code => code;
}

public class Seed
{
    public string MinAppVersion; public OpsZone OpsZone; public List<Driver> Drivers = new();
    public List<PartnerBase> Bases = new(); public List<Vehicle> Vehicles = new();
}
public class OpsZone
{
    public Guid Id; public string OperationPhoneNumber;
    public double StopWaitingTime, VehiclePositionFrequency, TripRoutePositionFrequency, TripStartRestrictionTime, MinTimeBeforeStartOfShift;
}
public class Driver { public string Username, Password, FirstName, LastName; public bool Disabled; }
public class PartnerBase { public string BaseId, Name, Address, Latitude, Longitude; }
public class Vehicle
{
    public Guid Id; public string LicensePlate, Model, Status, Driver; public int VehicleCapacity; public List<Period> Periods = new();
    public IEnumerable<Trip> Trips => Periods.SelectMany(p => p.Trips);
}
public class Period
{
    public string Id, StartBaseId, EndBaseId, State; public double StartMinutes, EndMinutes;
    public List<Trip> Trips = new();
    public long Start, End, ArrivedAt; public long? ActualShiftStarted; public object ArrivalPoint;
}
public class Trip
{
    public Guid TripId; public string TripType, DepartureAddress, ArrivalAddress, TripStatus = "READY_FOR_TRIP"; public long EstimatedDistance;
    public List<Stop> Stops = new(); public List<Booking> Bookings = new();
    public long StatusChangedTime, ActualStart, ActualEnd, UpdatedAt; public double PointLatitude, PointLongitude;
    public Vehicle Vehicle; public Period Period;
}
public class Stop
{
    public Guid StopId; public Guid? BookingId; public double AtMinutes; public string Latitude, Longitude, Address, StopStatus = "NEW";
    public long Assumed, ActualArrival, ActualDeparture, ChangedTime;
}
public class Booking
{
    public Guid BookingId; public string FirstName, LastName, Email, Phone, BoardingCode, FlightNumber, Comment, BookingStatus = "ASSIGNED";
    public long AdultCount, InfantCount, ExtraPlaceCount;
}

public class Store
{
    public static readonly JsonSerializerOptions Json = new(JsonSerializerDefaults.Web)
    {
        IncludeFields = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };
    readonly Seed seed;
    readonly long t0 = DateTimeOffset.UtcNow.ToUnixTimeSeconds() * 1000;
    readonly Dictionary<string, string> tokens = new(), idempotent = new();
    readonly List<object> locations = new(), routePoints = new(), emergencies = new();

    public Store(string seedPath)
    {
        seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedPath), Json);
        foreach (var v in seed.Vehicles)
            foreach (var p in v.Periods)
            {
                (p.Start, p.End) = (At(p.StartMinutes), At(p.EndMinutes));
                foreach (var t in p.Trips)
                {
                    (t.Vehicle, t.Period, t.UpdatedAt, t.StatusChangedTime) = (v, p, t0, t0);
                    foreach (var s in t.Stops) (s.Assumed, s.ChangedTime) = (At(s.AtMinutes), t0);
                }
            }
    }

    long At(double minutes) => t0 + (long)(minutes * 60000);
    static long Now => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    static DateTime Iso(long ms) => DateTimeOffset.FromUnixTimeMilliseconds(ms).UtcDateTime;
    static ApiError Bad(string code, string message) => new(400, code, message);
    static ApiError NotFound(string code, string message) => new(404, code, message);

    // ---- plumbing: one lock, remembered Idempotency-Keys, error bodies as ErrorNetworkResponse ----

    public IResult Run(string path, string key, Func<object> action)
    {
        lock (this)
        {
            if (key != "" && idempotent.TryGetValue(key, out var done)) return Results.Content(done, "application/json");
            try
            {
                var json = JsonSerializer.Serialize(action() ?? new { }, Json);
                if (key != "") idempotent[key] = json;
                return Results.Content(json, "application/json");
            }
            catch (ApiError e) { return Error(path, e); }
        }
    }

    public static IResult Error(string path, ApiError e) => Results.Json(new
    {
        status = Upper(((HttpStatusCode)e.Status).ToString()), errorCode = e.Code, message = e.Message, path,
        errorDetails = Array.Empty<object>(), timestamp = DateTime.UtcNow.ToString("o")
    }, Json, statusCode: e.Status);

    public string UserOf(string token) { lock (this) return tokens.GetValueOrDefault(token); }

    static JsonElement? Prop(JsonElement e, string name)
    {
        if (e.ValueKind == JsonValueKind.Object)
            foreach (var p in e.EnumerateObject())
                if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.Value.ValueKind != JsonValueKind.Null) return p.Value;
        return null;
    }
    static IEnumerable<JsonElement> Arr(JsonElement e, string name) =>
        Prop(e, name) is { ValueKind: JsonValueKind.Array } a ? a.EnumerateArray() : Enumerable.Empty<JsonElement>();
    static string Str(JsonElement e, string name) => Prop(e, name) is { } v ? (v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString()) : null;
    static double Num(JsonElement e, string name) =>
        Prop(e, name) is { ValueKind: JsonValueKind.Number } v ? v.GetDouble() : double.TryParse(Str(e, name), out var d) ? d : 0;
    static long Long(string s) => long.TryParse(s, out var x) ? x : 0;
    // "InProcess", "IN_PROCESS", "in_process" -> "IN_PROCESS"
    static string Upper(string s) => s == null ? null : Regex.Replace(s.Trim(), "(?<=[a-z0-9])(?=[A-Z])", "_").ToUpperInvariant();
    static string Plate(string s) => new string((s ?? "").Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
    static bool Same(Guid id, string s) => Guid.TryParse(s, out var g) && g == id;
    static JsonElement Require(JsonElement b) =>
        b.ValueKind is JsonValueKind.Object or JsonValueKind.Array ? b.Clone() : throw Bad("INVALID_REQUEST_BODY", "A JSON body is required");

    Vehicle VehicleOf(string user) => seed.Vehicles.FirstOrDefault(v => v.Driver == user)
        ?? throw Bad("D2G_DRIVER_VEHICLE_NOT_CHECKED_IN", "Not checked in to a vehicle");
    Trip TripOf(string user, string tripId) => VehicleOf(user).Trips.FirstOrDefault(t => Same(t.TripId, tripId))
        ?? throw NotFound("D2G_DRIVER_TRIP_NOT_FOUND", $"No trip {tripId} for this vehicle");
    Period PeriodOf(string user, string id) => VehicleOf(user).Periods.FirstOrDefault(p => p.Id == id)
        ?? throw NotFound("D2G_DRIVER_VEHICLE_PERIOD_NOT_FOUND", $"No period {id} for this vehicle");
    PartnerBase BaseOf(string id) => seed.Bases.FirstOrDefault(b => b.BaseId == id);
    static void Touch(Trip t) => t.UpdatedAt = Now;

    // ---- JSON shapes the Core reads ----

    // a period is current from MinTimeBeforeStartOfShift before its start to its end
    bool Current(Period p) => Now >= p.Start - (long)(seed.OpsZone.MinTimeBeforeStartOfShift * 60000) && Now < p.End;

    object PeriodJson(Period p)
    {
        var (sb, eb) = (BaseOf(p.StartBaseId), BaseOf(p.EndBaseId));
        return new
        {
            id = p.Id, state = p.State, current = Current(p),
            startBaseId = p.StartBaseId, startBaseName = sb?.Name, startBaseAddress = sb?.Address, startBaseLatitude = sb?.Latitude,
            startBaseLongitude = sb?.Longitude, endBaseId = p.EndBaseId, endBaseAddress = eb?.Address,
            actualShiftStarted = p.ActualShiftStarted, periodStartDateTime = p.Start, periodEndDateTime = p.End
        };
    }

    object CheckInInfo(Vehicle v) => new
    {
        vehiclePeriods = v.Periods.Select(PeriodJson).ToList(), currentVehiclePeriod = v.Periods.Where(Current).Select(PeriodJson).FirstOrDefault(),
        partnerBasesLocations = seed.Bases, model = v.Model, vehicleCapacity = v.VehicleCapacity, licensePlate = v.LicensePlate, status = v.Status
    };

    object StopJson(Trip t, Stop s) => new
    {
        stopId = s.StopId, bookingId = s.BookingId, stopNumber = t.Stops.IndexOf(s), assumedArrivalTime = s.Assumed,
        actualArrivalTime = s.ActualArrival, actualDepartureTime = s.ActualDeparture,
        maxBoardingTime = s.Assumed + (long)(seed.OpsZone.StopWaitingTime * 60000), stopLatitude = s.Latitude, stopLongitude = s.Longitude,
        stopAddressDetails = s.Address, stopStatus = s.StopStatus, stopStatusChangedTime = s.ChangedTime
    };

    Dictionary<string, object> StopsJson(Trip t) => t.Stops.ToDictionary(s => s.StopId.ToString(), s => StopJson(t, s));

    static object BookingJson(Booking b) => new
    {
        bookingId = b.BookingId, adultCount = b.AdultCount, infantCount = b.InfantCount, extraPlaceCount = b.ExtraPlaceCount,
        bookingUserFirstName = b.FirstName, bookingUserLastName = b.LastName, bookingUserEmail = b.Email, bookingUserPhone = b.Phone,
        boardingCode = b.BoardingCode, flightNumber = b.FlightNumber, bookingComment = b.Comment, bookingStatus = b.BookingStatus
    };

    // Trip fields shared by TripDetails and TripNetworkModel (which names the planned times differently).
    Dictionary<string, object> TripJson(Trip t, bool details)
    {
        var active = t.Bookings.Where(b => b.BookingStatus != "CANCELLED").ToList();
        var live = t.Stops.Where(s => s.StopStatus != "CANCELLED").ToList();
        var (start, end) = (live.Min(s => s.Assumed), live.Max(s => s.Assumed));
        var j = new Dictionary<string, object>
        {
            ["tripId"] = t.TripId, ["vehicleId"] = t.Vehicle.Id, ["opsZoneId"] = seed.OpsZone.Id,
            ["bookedSeatsNumber"] = active.Sum(b => b.AdultCount + b.InfantCount), ["stopsNumber"] = live.Count,
            ["estimatedDistance"] = t.EstimatedDistance, ["arrivalAddress"] = t.ArrivalAddress, ["departureAddress"] = t.DepartureAddress,
            ["tripStatus"] = t.TripStatus, ["tripStatusChangedTime"] = t.StatusChangedTime, ["tripDateTime"] = start, ["tripType"] = t.TripType,
            ["adultCount"] = active.Sum(b => b.AdultCount), ["infantCount"] = active.Sum(b => b.InfantCount),
            ["extraPlaceCount"] = active.Sum(b => b.ExtraPlaceCount)
        };
        if (!details) { j["expectedDepartureTime"] = start; j["expectedArrivalTime"] = end; return j; }
        j["expectedTripStartTime"] = start; j["expectedTripEndTime"] = end;
        j["actualTripStartTime"] = t.ActualStart; j["actualTripEndTime"] = t.ActualEnd;
        j["stops"] = StopsJson(t); j["bookings"] = t.Bookings.Select(BookingJson).ToList();
        return j;
    }

    object TripStatusJson(Trip t) => new
    {
        tripStatus = t.TripStatus, tripStatusUpdateTime = t.StatusChangedTime, pointLatitude = t.PointLatitude, pointLongitude = t.PointLongitude
    };

    static object Page(IEnumerable<object> trips) { var l = trips.ToList(); return new { totalCount = l.Count, trips = l }; }

    // ---- driver, vehicle ----

    public object Login(JsonElement b)
    {
        var version = Str(b, "appVersion");
        if (!string.IsNullOrWhiteSpace(version))
        {
            static Version Parse(string s) => Version.TryParse(s.Contains('.') ? s.Trim() : s.Trim() + ".0", out var v)
                ? new Version(v.Major, v.Minor, Math.Max(v.Build, 0), Math.Max(v.Revision, 0)) : null; // 1.0 == 1.0.0
            var v = Parse(version) ?? throw Bad("LOGIN_FAILED_INVALID_VERSION_FORMAT", $"Invalid application version '{version}'");
            if (v < Parse(seed.MinAppVersion))
                throw Bad("LOGIN_FAILED_SOFTWARE_VERSION_IS_OUTDATED",
                    $"Application version {version} is outdated, please update to {seed.MinAppVersion} or later");
        }
        var d = seed.Drivers.FirstOrDefault(x => string.Equals(x.Username, Str(b, "username")?.Trim(), StringComparison.OrdinalIgnoreCase));
        if (d == null || d.Password != Str(b, "password")) throw Bad("LOGIN_FAILED_INVALID_CREDENTIALS", "Invalid username or password");
        if (d.Disabled) throw Bad("USER_ACCOUNT_DISABLED", "The driver's account is disabled");
        var plate = Str(b, "vehicleRegistrationPlate");
        if (!string.IsNullOrWhiteSpace(plate) && FindVehicle(plate) == null)
            throw Bad("D2G_DRIVER_VEHICLE_NOT_FOUND", $"No vehicle has the plate {plate}");
        var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
        tokens[token] = d.Username;
        return new { accessToken = token };
    }

    Vehicle FindVehicle(string plate) => seed.Vehicles.FirstOrDefault(v => Plate(v.LicensePlate) == Plate(plate) && Plate(plate) != "");

    public object Profile(string user)
    {
        var d = seed.Drivers.First(x => x.Username == user);
        return new { firstName = d.FirstName, lastName = d.LastName };
    }

    public object OpsZoneInfo()
    {
        var z = seed.OpsZone;
        return new
        {
            operationPhoneNumber = z.OperationPhoneNumber, stopWaitingTime = z.StopWaitingTime, vehiclePositionFrequency = z.VehiclePositionFrequency,
            tripRoutePositionFrequency = z.TripRoutePositionFrequency, tripStartRestrictionTime = z.TripStartRestrictionTime,
            minTimeBeforeStartOfShift = z.MinTimeBeforeStartOfShift
        };
    }

    public object VehicleInfo(string user) => CheckInInfo(VehicleOf(user));

    public object CheckIn(string user, JsonElement b)
    {
        var plate = Str(b, "licensePlate");
        var v = FindVehicle(plate) ?? throw Bad("D2G_DRIVER_VEHICLE_NOT_FOUND", $"No vehicle has the plate {plate}");
        var mine = seed.Vehicles.FirstOrDefault(x => x.Driver == user);
        if (mine != null && mine != v)
            throw Bad("D2G_DRIVER_VEHICLE_ALREADY_CHECKED_IN_TO_ANOTHER_VEHICLE", $"The driver is already checked in to {mine.LicensePlate}");
        if (v.Status == "ON_HOLD") throw Bad("D2G_DRIVER_VEHICLE_IS_ON_HOLD", $"Vehicle {v.LicensePlate} is on hold");
        if (v.Status == "INACTIVE") throw Bad("D2G_DRIVER_VEHICLE_IS_INACTIVE", $"Vehicle {v.LicensePlate} is inactive");
        if (v.Driver != null && v.Driver != user)
            throw Bad("D2G_DRIVER_VEHICLE_OCCUPIED_BY_OTHER_DRIVER", $"Vehicle {v.LicensePlate} is taken by another driver");
        (v.Driver, v.Status) = (user, "DRIVER_ASSIGNED");
        return CheckInInfo(v);
    }

    public object CheckOut(string user)
    {
        var v = seed.Vehicles.FirstOrDefault(x => x.Driver == user);
        if (v != null) (v.Driver, v.Status) = (null, "ACTIVE");
        return new { };
    }

    // ---- trips ----

    public object AllTrips(string user, string from, string to) => Page(VehicleOf(user).Trips.Select(x => TripJson(x, false))
        .Where(j => (from == "" || (long)j["tripDateTime"] >= Long(from)) && (to == "" || (long)j["tripDateTime"] <= Long(to))));

    // SearchRequest: numeric and string filters on the TripDetails fields, sort, offset, limit
    public object Search(string user, JsonElement b)
    {
        var trips = VehicleOf(user).Trips.Select(t => JsonSerializer.SerializeToElement(TripJson(t, true), Json)).ToList();
        static JsonElement? Field(JsonElement j, string name) => j.TryGetProperty(name ?? "", out var p) ? p : null;
        foreach (var f in Arr(b, "numericFilters"))
        {
            var (op, value) = (Upper(Str(f, "operationType")), Num(f, "value"));
            trips = trips.Where(j => Field(j, Str(f, "fieldName")) is { ValueKind: JsonValueKind.Number } p && op switch
            {
                "GT" => p.GetDouble() > value, "GTE" => p.GetDouble() >= value, "LT" => p.GetDouble() < value,
                "LTE" => p.GetDouble() <= value, "EQ" or "EQUALS" => p.GetDouble() == value, _ => throw Bad("INVALID_FILTER", $"Unknown operation {op}")
            }).ToList();
        }
        foreach (var f in Arr(b, "stringFilters").Where(f => Arr(f, "values").Any()))
            trips = trips.Where(j => Field(j, Str(f, "fieldName"))?.ToString() is { } x && Arr(f, "values").Any(v =>
                Prop(f, "exactMatch")?.ValueKind == JsonValueKind.True ? string.Equals(x, v.ToString(), StringComparison.OrdinalIgnoreCase)
                    : x.Contains(v.ToString(), StringComparison.OrdinalIgnoreCase))).ToList();
        (double, string) Key(JsonElement j) => Field(j, Str(b, "sortField") ?? "tripDateTime") is { } p
            ? (p.ValueKind == JsonValueKind.Number ? p.GetDouble() : 0, p.ToString()) : (double.MinValue, "");
        var sorted = Prop(b, "descending")?.ValueKind == JsonValueKind.True ? trips.OrderByDescending(Key) : trips.OrderBy(Key);
        var limit = (int)Num(b, "limit");
        return new { totalCount = trips.Count, trips = sorted.Skip((int)Num(b, "offset")).Take(limit > 0 ? limit : int.MaxValue).ToList() };
    }

    public object Updates(string user, string periodId, string since)
    {
        if (periodId == "") throw Bad("INVALID_REQUEST", "vehiclePeriodId is required");
        return Page(PeriodOf(user, periodId).Trips.Where(t => t.UpdatedAt > Long(since)).Select(t => TripJson(t, true)));
    }

    public object Details(string user, string tripId) => TripJson(TripOf(user, tripId), true);

    public object Stops(string user, string tripId)
    {
        var t = TripOf(user, tripId);
        return new { tripId = t.TripId, stops = StopsJson(t) };
    }

    public object TripStatus(string user, string tripId) => TripStatusJson(TripOf(user, tripId));

    public object SetTripStatus(string user, string tripId, JsonElement b)
    {
        var t = TripOf(user, tripId);
        var (status, at) = (Upper(Str(b, "tripStatus")), (long)Num(b, "tripStatusUpdateTime"));
        if (at <= 0) at = Now;
        if (status == t.TripStatus) return TripStatusJson(t);
        if (status == "IN_PROCESS")
        {
            if (t.TripStatus is not ("READY_FOR_TRIP" or "OPEN"))
                throw Bad("D2G_DRIVER_TRIP_CANNOT_BE_STARTED", $"The trip is {t.TripStatus} and cannot be started");
            if (t.Period.State != "SHIFT_STARTED") throw Bad("D2G_DRIVER_SHIFT_NOT_STARTED", "Start the shift before starting a trip");
            if (t.Vehicle.Trips.Any(x => x.TripStatus == "IN_PROCESS"))
                throw Bad("D2G_DRIVER_OTHER_TRIP_IN_PROCESS", "Another trip of this vehicle is in process");
            var startable = t.Stops.Where(s => s.StopStatus != "CANCELLED").Min(s => s.Assumed) - (long)(seed.OpsZone.TripStartRestrictionTime * 60000);
            if (Now < startable)
                throw Bad("D2G_DRIVER_TRIP_START_TOO_EARLY", $"The trip can be started from {Iso(startable):HH:mm} UTC");
            t.ActualStart = at;
        }
        else if (status == "COMPLETED")
        {
            if (t.TripStatus != "IN_PROCESS") throw Bad("D2G_DRIVER_TRIP_NOT_IN_PROCESS", $"The trip is {t.TripStatus}");
            t.ActualEnd = at;
            foreach (var bk in t.Bookings)
                bk.BookingStatus = bk.BookingStatus switch { "BOARDED" => "COMPLETED", "ASSIGNED" => "NO_SHOW", var x => x };
        }
        else throw Bad("D2G_DRIVER_TRIP_STATUS_NOT_ALLOWED", $"The driver cannot set the trip status {status}");
        (t.TripStatus, t.StatusChangedTime, t.PointLatitude, t.PointLongitude) = (status, at, Num(b, "pointLatitude"), Num(b, "pointLongitude"));
        Touch(t);
        return TripStatusJson(t);
    }

    public object SetStopStatus(string user, string tripId, string stopId, JsonElement b)
    {
        var t = TripOf(user, tripId);
        var s = t.Stops.FirstOrDefault(x => Same(x.StopId, stopId)) ?? throw NotFound("D2G_DRIVER_STOP_NOT_FOUND", $"No stop {stopId} in this trip");
        var (status, at) = (Upper(Str(b, "stopStatus")), (long)Num(b, "stopStatusUpdateTime"));
        if (at <= 0) at = Now;
        if (t.TripStatus != "IN_PROCESS") throw Bad("D2G_DRIVER_TRIP_NOT_IN_PROCESS", $"The trip is {t.TripStatus}");
        if (s.StopStatus == "CANCELLED") throw Bad("D2G_DRIVER_STOP_CANCELLED", "The stop is cancelled");
        if (status == s.StopStatus) return StopJson(t, s);
        if (status == "ARRIVED")
        {
            if (s.StopStatus == "DEPARTED") throw Bad("D2G_DRIVER_STOP_ALREADY_DEPARTED", "The vehicle already left this stop");
            s.ActualArrival = at;
        }
        else if (status == "DEPARTED")
        {
            if (s.ActualArrival == 0) s.ActualArrival = at;
            s.ActualDeparture = at;
            var booking = t.Bookings.FirstOrDefault(x => x.BookingId == s.BookingId);
            if (booking != null) // a passenger's door: picked up (D2G) or dropped (G2D)
                booking.BookingStatus = booking.BookingStatus switch
                {
                    "ASSIGNED" => "NO_SHOW", "BOARDED" when t.TripType == "G2D" => "COMPLETED", var x => x
                };
            else if (t.TripType == "G2D") // leaving the gate: who did not board is a no-show, their doors are dropped
                foreach (var bk in t.Bookings.Where(x => x.BookingStatus == "ASSIGNED"))
                {
                    bk.BookingStatus = "NO_SHOW";
                    foreach (var door in t.Stops.Where(x => x.BookingId == bk.BookingId)) (door.StopStatus, door.ChangedTime) = ("CANCELLED", at);
                }
        }
        else throw Bad("D2G_DRIVER_STOP_STATUS_NOT_ALLOWED", $"The driver cannot set the stop status {status}");
        (s.StopStatus, s.ChangedTime) = (status, at);
        Touch(t);
        return StopJson(t, s);
    }

    public object Board(string user, string tripId, string bookingId)
    {
        var t = TripOf(user, tripId);
        var bk = t.Bookings.FirstOrDefault(x => Same(x.BookingId, bookingId))
            ?? throw NotFound("D2G_DRIVER_BOOKING_NOT_FOUND", $"No booking {bookingId} in this trip");
        if (t.TripStatus != "IN_PROCESS") throw Bad("D2G_DRIVER_TRIP_NOT_IN_PROCESS", $"The trip is {t.TripStatus}");
        if (bk.BookingStatus == "BOARDED") throw Bad("D2G_DRIVER_BOOKING_ALREADY_BOARDED", "The passenger has already boarded");
        if (bk.BookingStatus is not ("ASSIGNED" or "NEW"))
            throw Bad("D2G_DRIVER_BOOKING_NOT_BOARDABLE", $"The booking is {bk.BookingStatus} and cannot board");
        bk.BookingStatus = "BOARDED";
        Touch(t);
        return BookingJson(bk);
    }

    // ---- beacon, emergency ----

    public object RoutePoints(string user, string tripId, JsonElement b)
    {
        var t = TripOf(user, tripId);
        routePoints.Add(new { tripId = t.TripId, licensePlate = t.Vehicle.LicensePlate, receivedAt = DateTime.UtcNow, body = Require(b) });
        return new { };
    }

    public object Location(string user, JsonElement b)
    {
        var v = VehicleOf(user);
        locations.Add(new { licensePlate = v.LicensePlate, driver = user, receivedAt = DateTime.UtcNow, body = Require(b) });
        return new { };
    }

    public object Emergency(string user, JsonElement b)
    {
        var v = seed.Vehicles.FirstOrDefault(x => x.Driver == user);
        var trip = v?.Trips.FirstOrDefault(t => t.TripStatus == "IN_PROCESS");
        emergencies.Add(new { driver = user, licensePlate = v?.LicensePlate, tripId = trip?.TripId, receivedAt = DateTime.UtcNow, body = Require(b) });
        return new { };
    }

    // ---- shift: start at a base, return to a base, arrive there ----

    public object StartShift(string user, JsonElement b)
    {
        var p = PeriodOf(user, Str(b, "vehiclePeriodId"));
        var baseId = Str(b, "baseId") ?? p.StartBaseId;
        if (BaseOf(baseId) == null) throw Bad("D2G_DRIVER_BASE_NOT_FOUND", $"Unknown base {baseId}");
        if (p.State == "SHIFT_STARTED" && p.StartBaseId == baseId) return PeriodJson(p);
        if (p.State != null) throw Bad("D2G_DRIVER_SHIFT_ALREADY_STARTED", $"The shift of this period is already {p.State}");
        var earliest = p.Start - (long)(seed.OpsZone.MinTimeBeforeStartOfShift * 60000);
        if (Now < earliest) throw Bad("D2G_DRIVER_SHIFT_START_TOO_EARLY", $"The shift can be started from {Iso(earliest):yyyy-MM-dd HH:mm} UTC");
        if (Now > p.End) throw Bad("D2G_DRIVER_PERIOD_IS_OVER", "The period is over");
        if (VehicleOf(user).Periods.Any(x => x.State is "SHIFT_STARTED" or "RETURN_TO_BASE"))
            throw Bad("D2G_DRIVER_OTHER_SHIFT_RUNNING", "Another shift of this vehicle is running");
        (p.State, p.ActualShiftStarted, p.StartBaseId) = ("SHIFT_STARTED", Now, baseId);
        return PeriodJson(p);
    }

    public object ReturnToBase(string user, JsonElement b)
    {
        var p = PeriodOf(user, Str(b, "vehiclePeriodId"));
        var baseId = Str(b, "baseId");
        if (BaseOf(baseId) == null) throw Bad("D2G_DRIVER_BASE_NOT_FOUND", $"Unknown base {baseId}");
        if (p.State is not ("SHIFT_STARTED" or "RETURN_TO_BASE")) throw Bad("D2G_DRIVER_SHIFT_NOT_STARTED", "The shift is not running");
        if (p.Trips.Any(t => t.TripStatus == "IN_PROCESS")) throw Bad("D2G_DRIVER_TRIP_IN_PROCESS", "Complete the running trip first");
        (p.State, p.EndBaseId) = ("RETURN_TO_BASE", baseId);
        return PeriodJson(p);
    }

    public object ArriveToBase(string user, JsonElement b)
    {
        var p = PeriodOf(user, Str(b, "vehiclePeriodId"));
        if (p.State == "SHIFT_ENDED") return PeriodJson(p);
        if (p.State != "RETURN_TO_BASE") throw Bad("D2G_DRIVER_NOT_RETURNING_TO_BASE", "The vehicle is not returning to a base");
        (p.State, p.ArrivedAt) = ("SHIFT_ENDED", Now);
        p.ArrivalPoint = new { latitude = Num(b, "currentVehicleLatitude"), longitude = Num(b, "currentVehicleLongitude") };
        return PeriodJson(p);
    }

    public object CancelTrip(string tripId)
    {
        var t = seed.Vehicles.SelectMany(v => v.Trips).FirstOrDefault(x => Same(x.TripId, tripId)) ?? throw NotFound("D2G_DRIVER_TRIP_NOT_FOUND", $"No trip {tripId}");
        (t.TripStatus, t.StatusChangedTime) = ("CANCELLED", Now);
        Touch(t);
        return TripStatusJson(t);
    }

    public object DebugState() => new
    {
        startedAt = Iso(t0), locations, routePoints, emergencies,
        vehicles = seed.Vehicles.Select(v => new { licensePlate = v.LicensePlate, status = v.Status, driver = v.Driver }),
        periods = seed.Vehicles.SelectMany(v => v.Periods.Select(p => new
        {
            licensePlate = v.LicensePlate, period = PeriodJson(p), arrivedAt = p.ArrivedAt, arrivalPoint = p.ArrivalPoint
        })),
        trips = seed.Vehicles.SelectMany(v => v.Trips).Select(t => TripJson(t, true))
    };
}
