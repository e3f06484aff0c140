// Stand-in for the ELD service: its state and its endpoints (see Program.cs).
using System.Globalization;
using System.Text.Json.Nodes;

namespace Connect.Driver.Server;

public class State
{
    const string DateFormat = "yyyy-MM-dd HH:mm:ss";
    static readonly string[] TicketStatus = { "New", "Assigned", "In-Progress", "Pending", "Resolved", "Re-Opened", "Closed" };
    readonly Seed seed;
    readonly List<Event> events = new();
    readonly List<Ticket> tickets = new();
    readonly Dictionary<string, User> tokens = new();
    readonly TimeZoneInfo zone;
    readonly object gate = new();

    public State(Seed seed)
    {
        this.seed = seed;
        zone = TimeZoneInfo.FindSystemTimeZoneById(seed.Company.TimeZoneId);
        tickets.AddRange(seed.Tickets);
        LayPattern();
    }

    DateTime Now => TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, zone);

    // The seed's daily pattern of duty events, laid over the last days for each driver (not on days off).
    void LayPattern()
    {
        foreach (var user in seed.Users)
        {
            var vehicle = seed.Vehicles.First(v => v.Id == user.VehicleId);
            double odometer = 120000 + user.UserId * 1000;
            for (int daysAgo = seed.Days - 1; daysAgo >= 0; daysAgo--)
            {
                var day = Now.Date.AddDays(-daysAgo);
                if (seed.DaysOff.Contains(daysAgo))
                    continue;
                foreach (var item in seed.Pattern)
                {
                    var time = day + TimeSpan.Parse(item.Time, CultureInfo.InvariantCulture);
                    if (time > Now)
                        break;
                    odometer += item.Miles;
                    events.Add(new Event
                    {
                        Id = events.Count + 1, DriverId = user.UserId, CompanyId = seed.Company.Id, EventType = item.EventType, EventCode = item.EventCode,
                        EventDateTime = time.ToString(DateFormat), LocationDescription = item.Location, Comment = item.Comment,
                        ShippingNo = item.ShippingNo.Replace("{day}", day.ToString("yyyyMMdd")), TrailerNo = item.TrailerNo,
                        OdometerReading = odometer, EngineHours = Math.Round(odometer / 45, 1), VehicleId = vehicle.Id, UnitNo = vehicle.UnitNo, VIN = vehicle.VIN,
                        MotorCarrier = seed.Company.Name, Origin = 1, Status = 1
                    });
                }
            }
        }
    }

    static string Q(HttpContext c, string key) => c.Request.Query[key].ToString();
    static int QInt(HttpContext c, string key) => int.TryParse(Q(c, key), out var v) ? v : 0;
    static DateTime QDate(HttpContext c, string key) => DateTime.Parse(Q(c, key), CultureInfo.InvariantCulture);
    static async Task<string> Read(HttpContext c) => await new StreamReader(c.Request.Body).ReadToEndAsync();

    // A call that sends a token must send a known one.
    IResult Guarded(HttpContext c, Func<object?> answer)
    {
        lock (gate)
        {
            if (c.Request.Query.ContainsKey("token") && !tokens.ContainsKey(Q(c, "token")))
                return Results.Unauthorized();
            var value = answer();
            return value == null ? Results.NotFound() : Results.Json(value);
        }
    }

    public void Map(RouteGroupBuilder api)
    {
        api.MapGet("/User/Login/", (HttpContext c) => Guarded(c, () => Login(Q(c, "companycode"), Q(c, "userName"), Q(c, "password"))));
        api.MapGet("/api/dailylog/get/", (HttpContext c) => Guarded(c, () => DailyLog(QInt(c, "driverId"))));
        api.MapGet("/api/dailylog/event/get/", (HttpContext c) => Guarded(c, () => DayEvents(QInt(c, "driverId"), QDate(c, "logDate"))));
        api.MapPost("/api/dailylog/event/post", async (HttpContext c) => { var body = await Read(c); return Guarded(c, () => SaveEvent(EldServer.Body<Event>(body))); });
        api.MapGet("/Log/Recap/", (HttpContext c) => Guarded(c, () => Recap(QInt(c, "driverId"), QDate(c, "fromDate"), QDate(c, "toDate"))));
        api.MapGet("/api/vehicle/get/", (HttpContext c) => Guarded(c, () => seed.Vehicles.Where(v => v.StatusId == 1)));
        api.MapGet("/Vehicle/Detail/Get/", (HttpContext c) => Guarded(c, () => seed.Vehicles.FirstOrDefault(v => v.Id == QInt(c, "vehicleId"))));
        api.MapGet("/api/vehicle/group/get/", (HttpContext c) => Guarded(c, () => seed.Groups));
        api.MapGet("/ReferenceData/Get/", (HttpContext c) => Guarded(c, () => seed.ReferenceData.GetValueOrDefault(Q(c, "entity") + "/" + Q(c, "lookupname"), new())));
        api.MapPost("/Vehicle/Save", async (HttpContext c) => { var body = await Read(c); return Guarded(c, () => SaveVehicle(EldServer.Body<Vehicle>(body))); });
        api.MapGet("/api/annotation/get/", (HttpContext c) => Guarded(c, () => seed.Annotations.Select(a => new { Value = a })));
        api.MapGet("/Document/Get/", (HttpContext c) => Guarded(c, () => seed.Documents.Where(d => Q(c, "documenttype").Split(',').Contains((string?)d["DocumentType"]))));
        api.MapGet("/api/app/info/get/", (HttpContext c) => Guarded(c, () => AppInfo(Q(c, "appname"), Q(c, "operatingsystem"))));
        api.MapGet("/Ticket/Get/", (HttpContext c) => Guarded(c, () => tickets.Where(t => t.CreatedBy == QInt(c, "userId") && t.CompanyId == QInt(c, "companyId"))));
        api.MapPost("/Ticket/Driver/Post", async (HttpContext c) => { var body = await Read(c); return Guarded(c, () => SaveTicket(EldServer.Body<Ticket>(body))); });
        api.MapPost("/User/Password/Reset", async (HttpContext c) => { var body = await Read(c); return Guarded(c, () => ResetPassword(EldServer.Body<JsonObject>(body))); });
        api.MapGet("/State/Get/", (HttpContext c) => Guarded(c, () => seed.States));
        api.MapGet("/Report/Get/", (HttpContext c) => Guarded(c, () => seed.Reports));
        api.MapGet("/Location/Get/", (HttpContext c) => Guarded(c, () => Route(QInt(c, "vehicleId"), QDate(c, "locationDate"))));
        api.MapGet("/User/Detail/Get/", (HttpContext c) => Guarded(c, () => UserDetail(seed.Users.FirstOrDefault(u => u.UserId == QInt(c, "userId")))));
        api.MapGet("/api/user/get/", (HttpContext c) => Guarded(c, () => seed.Users.Select(u => new
        {
            u.UserId, u.UserName, u.FirstName, u.LastName, FullName = u.FirstName + " " + u.LastName, EmailId = u.Email, u.MobileNo, u.StatusId, u.UserType
        })));
    }

    object Login(string companyCode, string userName, string password)
    {
        var user = seed.Users.FirstOrDefault(u => u.UserName.Equals(userName, StringComparison.OrdinalIgnoreCase));
        if (!companyCode.Equals(seed.Company.Code, StringComparison.OrdinalIgnoreCase) || user == null)
            return new { StatusId = -1 };
        string given;
        try
        {
            given = EldServer.Decrypt(password);
        }
        catch (Exception)
        {
            given = "";
        }
        if (given != user.Password)
            return new { StatusId = -2 };
        var token = Guid.NewGuid().ToString("N");
        tokens[token] = user;
        return new
        {
            StatusId = 1, Token = token, CompanyId = seed.Company.Id, CompanyName = seed.Company.Name, user.UserId, user.FirstName, user.LastName,
            seed.Company.TimeZoneId, user.DEditFg, user.MobileNo, user.Email, RechargeLink = "", ReferralLink = "", ReferralCode = ""
        };
    }

    List<Event> DutyEvents(int driverId) => events.Where(e => e.DriverId == driverId && e.Duty).OrderBy(e => e.Time).ToList();

    // Minutes in [from, to) spent in the statuses `which` picks, each status lasting to the next one or to now.
    int Minutes(int driverId, DateTime from, DateTime to, Func<Event, bool> which)
    {
        var duty = DutyEvents(driverId);
        double total = 0;
        for (int i = 0; i < duty.Count; i++)
        {
            var start = duty[i].Time > from ? duty[i].Time : from;
            var end = i + 1 < duty.Count ? duty[i + 1].Time : Now;
            end = end < to ? end : to;
            if (which(duty[i]) && end > start)
                total += (end - start).TotalMinutes;
        }
        return (int)total;
    }

    object? DailyLog(int driverId)
    {
        var user = seed.Users.FirstOrDefault(u => u.UserId == driverId);
        if (user == null)
            return null;
        var today = Now.Date;
        int Cycle(int days, int limit) => Math.Max(0, limit - Minutes(driverId, today.AddDays(1 - days), Now, e => e.Driving || e.OnDuty));
        var driving = Minutes(driverId, today, Now, e => e.Driving);
        var shiftStart = DutyEvents(driverId).FirstOrDefault(e => e.Time >= today && (e.Driving || e.OnDuty));
        return new
        {
            user.UserId, seed.Company.TimeZoneId, user.CurrentRule,
            DrivingTimeRemaining = Math.Max(0, 660 - driving),
            WorkShiftRemaining = shiftStart == null ? 840 : Math.Max(0, 840 - (int)(Now - shiftStart.Time).TotalMinutes),
            TimeRemainingUs70 = Cycle(8, 4200),
            TimeRemaining70 = Cycle(7, 4200),
            TimeRemaining120 = Cycle(14, 7200),
            ViolationId = driving > 660 ? 27 : 0
        };
    }

    // The day's events, and the status in force at midnight as an event at 00:00:00 with LastEventFg 1.
    List<Event> DayEvents(int driverId, DateTime day)
    {
        var list = events.Where(e => e.DriverId == driverId && e.Time.Date == day.Date).OrderBy(e => e.Time).ToList();
        var before = DutyEvents(driverId).LastOrDefault(e => e.Time < day.Date);
        if (before != null)
        {
            var carried = before.Copy();
            carried.EventDateTime = day.Date.ToString(DateFormat);
            carried.LastEventFg = 1;
            list.Insert(0, carried);
        }
        return list;
    }

    object SaveEvent(Event posted)
    {
        NoNulls(posted);
        var vehicle = seed.Vehicles.FirstOrDefault(v => v.Id == posted.VehicleId);
        if (vehicle == null)
            return new { Id = 0, Message = "Vehicle not found." };
        if (posted.Time > Now)
            return new { Id = 0, Message = "Future date is not allowed!" };
        var stored = events.FirstOrDefault(e => e.Id == posted.Id);
        if (posted.Id > 0 && (stored == null || stored.DriverId != posted.DriverId))
            return new { Id = 0, Message = "Event not found for this driver." };
        if (stored == null)
        {
            stored = new Event { Id = events.Max(e => e.Id) + 1, DriverId = posted.DriverId, CompanyId = posted.CompanyId };
            events.Add(stored);
        }
        stored.EventType = posted.EventType;
        stored.EventCode = posted.EventCode;
        stored.EventCodeDescription = posted.EventCodeDescription;
        stored.EventDateTime = posted.Time.ToString(DateFormat);
        stored.LocationDescription = posted.LocationDescription;
        stored.OdometerReading = posted.OdometerReading;
        stored.EngineHours = posted.EngineHours;
        stored.VehicleId = vehicle.Id;
        stored.UnitNo = vehicle.UnitNo;
        stored.VIN = vehicle.VIN;
        stored.TrailerNo = posted.TrailerNo;
        stored.ShippingNo = posted.ShippingNo;
        stored.Comment = posted.Comment;
        stored.Origin = posted.Origin;
        stored.CreatedBy = posted.CreatedBy;
        return new { stored.Id, Message = posted.Id > 0 ? "Event Updated Successfully" : "Event Created Successfully" };
    }

    static string HoursMinutes(int minutes) => (minutes / 60).ToString("00") + ":" + (minutes % 60).ToString("00");

    object Recap(int driverId, DateTime from, DateTime to)
    {
        var rows = new List<object>();
        for (var day = to.Date; day >= from.Date; day = day.AddDays(-1))
            rows.Add(new
            {
                LogDate = day.ToString("yyyy-MM-dd"),
                DrivingTime = HoursMinutes(Minutes(driverId, day, day.AddDays(1), e => e.Driving)),
                OnDutyTime = HoursMinutes(Minutes(driverId, day, day.AddDays(1), e => e.OnDuty))
            });
        return rows;
    }

    // Text fields are never null in answers.
    static T NoNulls<T>(T item)
    {
        foreach (var field in typeof(T).GetFields().Where(f => f.FieldType == typeof(string) && f.GetValue(item) == null))
            field.SetValue(item, "");
        return item;
    }

    object SaveVehicle(Vehicle posted)
    {
        NoNulls(posted);
        var index = seed.Vehicles.FindIndex(v => v.Id == posted.Id);
        if (posted.Id > 0 && index < 0)
            return new { Id = 0, Message = "Vehicle not found." };
        if (index < 0)
        {
            posted.Id = seed.Vehicles.Max(v => v.Id) + 1;
            seed.Vehicles.Add(posted);
            return new { posted.Id, Message = "Vehicle Saved Successfully" };
        }
        seed.Vehicles[index] = posted;
        return new { posted.Id, Message = "Vehicle Updated Successfully" };
    }

    object? AppInfo(string appName, string operatingSystem)
    {
        var app = seed.AppInfo.FirstOrDefault(a => a.AppName == appName && a.OperatingSystem.Equals(operatingSystem, StringComparison.OrdinalIgnoreCase));
        return app == null ? null : new { app.VersionCode, VersionDate = DateTime.UtcNow.AddDays(-app.AgeDays).ToString(DateFormat) };
    }

    // A new ticket gets a number and the status New; a known one is answered as stored.
    Ticket SaveTicket(Ticket posted)
    {
        if (posted.TicketId > 0)
            return tickets.FirstOrDefault(t => t.TicketId == posted.TicketId) ?? new Ticket();
        NoNulls(posted);
        posted.TicketId = tickets.Select(t => t.TicketId).DefaultIfEmpty().Max() + 1;
        posted.TicketNo = "TK-" + posted.TicketId.ToString("00000");
        posted.StatusId = 1;
        posted.TicketStatus = TicketStatus[0];
        posted.TicketDate = Now.ToString(DateFormat);
        posted.UnitNo = seed.Vehicles.FirstOrDefault(v => v.Id == posted.VehicleId)?.UnitNo ?? "";
        tickets.Add(posted);
        return posted;
    }

    object ResetPassword(JsonObject body)
    {
        var user = seed.Users.FirstOrDefault(u => u.UserId == (int?)body["UserId"]);
        var password = (string?)body["Password"] ?? "";
        if (user == null)
            return new { Id = -1, Message = "User not found." };
        if (password.Length == 0)
            return new { Id = -2, Message = "Password is required." };
        user.Password = password;
        return new { Id = 0, Message = "Password is reset." };
    }

    object Route(int vehicleId, DateTime date)
    {
        var vehicle = seed.Vehicles.FirstOrDefault(v => v.Id == vehicleId);
        var driver = seed.Users.FirstOrDefault(u => u.VehicleId == vehicleId);
        if (vehicle == null || date.Date > Now.Date)
            return new object[0];
        return seed.Locations.Select(l => date.Date + TimeSpan.Parse(l.Time, CultureInfo.InvariantCulture)).Zip(seed.Locations)
            .Where(p => p.First <= Now).Select(p => new
            {
                VehicleId = vehicle.Id, vehicle.UnitNo, VehicleType = seed.ReferenceData.GetValueOrDefault("Vehicle/EquipmentType", new())
                    .Select(t => (string?)t["Name"]).ElementAtOrDefault(vehicle.EquipmentTypeId - 1) ?? "",
                DriverId = driver?.UserId ?? 0, DriverName = driver == null ? "" : driver.FirstName + " " + driver.LastName,
                LocationDate = p.First.ToString(DateFormat), p.Second.Latitude, p.Second.Longitude, p.Second.Heading, p.Second.Speed,
                p.Second.LocationAddress, p.Second.StatusCode
            });
    }

    static object? UserDetail(User? user) => user == null ? null : new
    {
        user.UserId, user.UserName, user.FirstName, user.LastName, EmailId = user.Email, user.MobileNo, user.StatusId, user.UserType,
        user.AccountType, user.LicenseNo, user.DlIssueState, user.DEditFg, CompanyId = 1, TimeZoneId = "America/Los_Angeles", Password = "",
        SpecialCategory = "", CompanyDEditFg = true, ExemptELDUseFg = false, ExemptionRemarks = ""
    };
}
