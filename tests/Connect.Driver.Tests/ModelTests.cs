/*
 * Calls the vehicle, user, reference-list, route and ticket models directly, the way the app does,
 * against the service that TestPhone.LoggedIn seeded and logged into. Each call blocks on its Task
 * through Result, and every test starts its own service from a new copy of the seed.
 */
using Connect.Driver.Model;
using Connect.Driver.ViewModel;
using System;
using System.Linq;
using Xunit;

namespace Connect.Driver.Tests
{
    // The models' calls that have no screen, made as the app makes them, after a login through the app.
    public class ModelTests
    {
        [Fact]
        public void VehiclesAreListedDetailedGroupedTypedSavedAndEdited()
        {
            TestPhone.LoggedIn();

            Assert.Equal(new[] { "T-101", "T-102", "T-103" }, VehicleModel.VehicleList().Result.Select(v => v.UnitNo));
            Assert.Equal("3AKJHHDR7KSKA1022", VehicleModel.VehicleDetail(102).Result.VIN);
            Assert.Equal(new[] { "Long Haul", "Regional" }, VehicleModel.VehicleGroupGet().Result.Select(g => g.GroupName));
            Assert.Equal("Straight Truck", VehicleTypeModel.listOfVehicleType("Vehicle", "EquipmentType").Result.Single(t => t.Id == 2).Name);

            // Passing 0 as the ninth argument creates T-104, whose new id must exceed 103; the
            // same call with that id and the model changed to VNR then edits the vehicle in place.
            var saved = VehicleTypeViewModel.vehicleDetails("2HSCNAPR17C123456", "T-104", "8XYZ104", "Volvo", "VNL", 2021, 1, 1, 0, "9-pin", 2, "295/75R22.5").Result;
            Assert.True(saved.Id > 103);
            Assert.Equal("VNL", VehicleModel.VehicleList().Result.Single(v => v.UnitNo == "T-104").Model);
            Assert.True(VehicleTypeViewModel.vehicleDetails("2HSCNAPR17C123456", "T-104", "8XYZ104", "Volvo", "VNR", 2021, 1, 1, saved.Id, "9-pin", 2, "295/75R22.5").Result.Id > 0);
            Assert.Equal("VNR", VehicleModel.VehicleDetail(saved.Id).Result.Model);
        }

        [Fact]
        public void UsersAreListedAndDetailed()
        {
            TestPhone.LoggedIn();

            var users = UserListModel.UserListGet().Result;
            Assert.Equal(new[] { "Sam Carter", "Ana Reyes" }, users.Select(u => u.FullName));
            var detail = UserDetailsModel.UserDetailGet(users[1].UserId).Result;
            Assert.Equal("driver2", detail.UserName);
            Assert.Equal("D7654321", detail.LicenseNo);
            // This matches EventTests, where the second user gets no edit switch.
            Assert.False(detail.DEditFg);
        }

        [Fact]
        public void ReferenceListsComeFromTheService()
        {
            TestPhone.LoggedIn();

            Assert.Equal(new[] { "CA", "OR", "BC" }, StatesModel.StateList().Result.Select(s => s.ShortStateName));
            Assert.Equal(new[] { "DL", "IFTA" }, ReportsModel.ReportsListGet().Result.Select(r => r.ReportCode));
            // AccountTypeGet returns its list directly, not as a Task.
            Assert.Equal(new[] { "Driver", "User" }, AccountTypeModel.AccountTypeGet().Select(a => a.Type));
        }

        [Fact]
        public void TheRouteAndTheTicketsAreTheDriversOwn()
        {
            var phone = TestPhone.LoggedIn();
            var yesterday = Utility.newDate("America/Los_Angeles").Date.AddDays(-1);

            var route = TrackRouteModel.TrackRouteGet(101, yesterday.ToString("yyyy-MM-dd")).Result;
            Assert.Equal(new[] { "Fresno, CA", "Bakersfield, CA", "Tulare, CA" }, route.Select(r => r.LocationAddress));
            Assert.All(route, r => Assert.Equal("Sam Carter", r.DriverName));
            // Two days after yesterday there are no route points, so the list is empty.
            Assert.Empty(TrackRouteModel.TrackRouteGet(101, yesterday.AddDays(2).ToString("yyyy-MM-dd")).Result);
            var token = Utility._TOKEN;
            // An expired token also yields an empty list rather than an exception; the real token
            // is put back so that the ticket calls below still succeed.
            Utility._TOKEN = "expired";
            Assert.Empty(TrackRouteModel.TrackRouteGet(101, yesterday.ToString("yyyy-MM-dd")).Result);
            Utility._TOKEN = token;

            Assert.Empty(TicketModel.TicketGet().Result);
            // Creates a ticket through the screens with account type index 1 and the training
            // item, after which the model finds exactly one ticket.
            phone.Run("menu\ntap Create Ticket\npick AccountTypePicker 1\ntap help_training\naccept");
            var ticket = TicketModel.TicketGet().Result.Single();
            Assert.Equal("Training", ticket.Title);
            Assert.Equal("New", ticket.TicketStatus);
        }
    }
}
