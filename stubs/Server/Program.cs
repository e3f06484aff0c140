// Stand-in for the ELD service (FleetApi.svc and ZalnoviaApi.svc, both served here): an ASP.NET Core
// minimal API holding its state in memory, seeded from seed.json (or the file named by --data), computing
// every answer from that state. Dates are "yyyy-MM-dd HH:mm:ss" in the company's time zone.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Connect.Driver.Server;

public static class EldServer
{
    public const string Key = "eROD-Driver-Password-Key-2020-32"; // the app's Crypto.Key
    static readonly JsonSerializerOptions Json = new() { IncludeFields = true, PropertyNamingPolicy = null, PropertyNameCaseInsensitive = true };

    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Logging.ClearProviders();
        builder.Services.ConfigureHttpJsonOptions(o =>
        {
            o.SerializerOptions.IncludeFields = true;
            o.SerializerOptions.PropertyNamingPolicy = null;
        });
        var file = builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json");
        var state = new State(JsonSerializer.Deserialize<Seed>(File.ReadAllText(file), Json)!);
        var app = builder.Build();
        foreach (var root in new[] { "/FleetApi.svc", "/ZalnoviaApi.svc" })
            state.Map(app.MapGroup(root));
        return app;
    }

    public static string Decrypt(string text)
    {
        var bytes = Convert.FromBase64String(text);
        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(Key);
        return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16)));
    }

    internal static T Body<T>(string text) => JsonSerializer.Deserialize<T>(text, Json)!;
}

public class Seed
{
    public Company Company = new();
    public List<User> Users = new();
    public List<Vehicle> Vehicles = new();
    public List<JsonObject> Groups = new();
    public Dictionary<string, List<JsonObject>> ReferenceData = new();
    public List<string> Annotations = new();
    public List<JsonObject> Documents = new();
    public List<JsonObject> States = new();
    public List<JsonObject> Reports = new();
    public List<AppVersion> AppInfo = new();
    public List<Ticket> Tickets = new();
    public int Days;
    public List<int> DaysOff = new();
    public List<PatternItem> Pattern = new();
    public List<LocationItem> Locations = new();
}

public class Company { public int Id; public string Code = "", Name = "", TimeZoneId = ""; }

public class User
{
    public int UserId, CurrentRule, VehicleId, AccountType, DlIssueState, StatusId = 1;
    public string UserName = "", Password = "", FirstName = "", LastName = "", MobileNo = "", Email = "", UserType = "", LicenseNo = "";
    public bool DEditFg;
}

public class Vehicle
{
    public int Id, VehicleYear, EquipmentTypeId, GroupId, StatusId, CompanyId, CreatedBy, DeviceId;
    public string UnitNo = "", PlateNo = "", VIN = "", Make = "", Model = "", DiagnosticPort = "", TireSize = "", SerialNo = "";
}

public class AppVersion { public string AppName = "", OperatingSystem = ""; public int VersionCode, AgeDays; }

public class PatternItem { public string Time = "", Location = "", Comment = "", ShippingNo = "", TrailerNo = ""; public int EventType, EventCode; public double Miles; }

public class LocationItem { public string Time = "", LocationAddress = "", StatusCode = ""; public decimal Latitude, Longitude, Heading, Speed; }

public class Event
{
    public int Id, DriverId, CompanyId, CreatedBy, EventType, EventCode, VehicleId, Origin, Status, LastEventFg;
    public string EventCodeDescription = "", EventDateTime = "", LocationDescription = "", UnitNo = "", VIN = "", TrailerNo = "", ShippingNo = "", Comment = "", MotorCarrier = "", Manufacturer = "";
    public double OdometerReading, EngineHours;
    internal DateTime Time => DateTime.ParseExact(EventDateTime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
    internal Event Copy() => (Event)MemberwiseClone();
    internal bool Duty => EventType == 1 || (EventType == 3 && EventCode is 1 or 2);
    internal bool Driving => EventType == 1 && EventCode == 3;
    internal bool OnDuty => (EventType == 1 && EventCode == 4) || (EventType == 3 && EventCode == 2);
}

public class Ticket
{
    public int TicketId, TicketTypeId, StatusId, VehicleId, CompanyId, CreatedBy, Rating;
    public string TicketNo = "", TicketDate = "", Title = "", Comment = "", TicketStatus = "", UnitNo = "", AssignedTo = "", IssueType = "", UserFeedback = "";
}
