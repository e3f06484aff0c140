/*
 * Manages a single support ticket whose id, number, type, status and vehicle are kept in
 * Preferences between sessions. Initialize reads that saved state and loads the vehicle list with
 * a "None" entry first. SaveCommand either rejects a second ticket type, resubmits the open ticket
 * directly, or validates and asks for confirmation before posting. Post sends the ticket, saves or
 * clears the stored state depending on the returned status, then pops the page. Navigation must be
 * set before Post runs.
 */
using Acr.UserDialogs;
using MvvmHelpers;
using Connect.Driver.Model;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Connect.Driver.ViewModel
{
    public class TicketViewModel : BaseNotifyChange
    {
        public INavigation Navigation;

        public ObservableRangeCollection<VehicleModel> VehicleList
        {
            get;
            set;
        }
        
        public Command SaveCommand { get; set; }

        public string Title { get; set; }
        public int TicketId { get; set; }

        string ticketNo;
        public string TicketNo
        {
            get
            {
                return ticketNo;
            }

            set
            {
                SetProperty(ref ticketNo, value);
            }
        }

        string mobileNo;
        public string MobileNo
        {
            get
            {
                return mobileNo;
            }

            set
            {
                SetProperty(ref mobileNo, value);
            }
        }

        int ticketType;
        public int TicketType
        {
            get
            {
                return ticketType;
            }

            set
            {
                SetProperty(ref ticketType, value);
            }
        }

        string ticketStatus;
        public string TicketStatus
        {
            get
            {
                return ticketStatus;
            }

            set
            {
                SetProperty(ref ticketStatus, value);
            }
        }

        public int VehicleId { get; set; }

        VehicleModel vehicle;
        public VehicleModel Vehicle
        {
            get
            {
                return vehicle;
            }

            set
            {
                SetProperty(ref vehicle, value);
            }
        }
        public TicketViewModel()
        {
            // The command is created here so that SaveCommand exists before the view binds to it.
            VehicleList = new ObservableRangeCollection<VehicleModel>();
            InitializeCommand();
        }
        public async Task Initialize()
        {
            UserDialogs.Instance.ShowLoading("Loading");

            // Restores the saved ticket before the vehicles load, so VehicleId below is the stored
            // value.
            GetTickeParam();

            var templist = await VehicleModel.VehicleList();
            VehicleList.Clear();

            // The placeholder has Id 0, which Validation treats as no vehicle chosen.
            VehicleModel vehicleModel = new VehicleModel
            {
                Id = 0,
                UnitNo = "None"
            };
            VehicleList.Add(vehicleModel);

            VehicleList.AddRange(templist);
            // Vehicle is never left null: the placeholder is the fallback, including when the
            // stored id is no longer in the fetched list.
            Vehicle = vehicleModel;

            if (VehicleId > 0)
            {
                Vehicle = templist.Find(x => x.Id == VehicleId) ?? vehicleModel;
            }            

            UserDialogs.Instance.HideLoading();
        }

        /// <summary>
        /// async void: callers cannot await it, so the command handler returns while the request is
        /// still in flight.
        /// </summary>
        public async void Post(int type)
        {
            TicketType = type;
            // Throws if TicketModel.Type has no entry for this type.
            Title = TicketModel.Type[TicketType];
            VehicleId = Vehicle.Id;

            TicketModel ticketModel = new TicketModel();
            ticketModel.TicketId = TicketId;
            // TicketTypeId is always 4; the chosen type only affects Title.
            ticketModel.TicketTypeId = 4;
            ticketModel.Title = Title;
            // The callback number is sent as the ticket comment.
            ticketModel.Comment = MobileNo;
            ticketModel.VehicleId = Vehicle.Id;
            ticketModel.CompanyId = Utility._CompanyId;
            ticketModel.CreatedBy = Utility._UserId;

            UserDialogs.Instance.ShowLoading("Loading");
            var tempModel = await TicketModel.TicketPost(ticketModel);
            // The service error code means the request failed. An id of 0 means the server did not
            // create the ticket.
            if (tempModel.TicketId == Utility.SERVICE_ERROR)
            {
                await Application.Current.MainPage.DisplayAlert("Alert", "Unable to process your request. Please check your internet connection. If problem still persist then contact Zalnovia Support!", "ok");
            }
            else if (tempModel.TicketId == 0)
            {
                await Application.Current.MainPage.DisplayAlert("Error", "Error while creating Ticket. Please contact administrator", "ok");
            }
            else
            {
                UpdateTickeParam(tempModel.TicketId, tempModel.TicketNo, TicketType, tempModel.StatusId);
            }

            UserDialogs.Instance.HideLoading();
            // Runs after every outcome, including errors, so the page always closes once the post
            // finishes.
            await Navigation.PopAsync();
        }
        private void UpdateTickeParam(int ticketId, string ticketNo, int ticketTypeId, int statusId)
        {
            // Status 5 or 7 resets every stored key to the defaults that GetTickeParam uses, which
            // leaves no open ticket. Any other status saves this ticket.
            if (statusId == 5 || statusId == 7)
            {
                Preferences.Set("_ticket_id", 0);
                Preferences.Set("_ticket_no", "");
                Preferences.Set("_ticket_type_id", -1);
                Preferences.Set("_ticket_status_id", 1);

                Preferences.Set("_vehicle_id", 0);
            }
            else
            {
                Preferences.Set("_ticket_id", ticketId);
                Preferences.Set("_ticket_no", ticketNo);
                Preferences.Set("_ticket_type_id", ticketTypeId);
                Preferences.Set("_ticket_status_id", statusId);

                Preferences.Set("_vehicle_id", VehicleId);
            }

            // Reads back what was just saved so the bound properties match the stored values.
            GetTickeParam();
        }

        private void GetTickeParam()
        {
            TicketId = Preferences.Get("_ticket_id", 0);
            TicketNo = Preferences.Get("_ticket_no", "");
            TicketType = Preferences.Get("_ticket_type_id", -1);
            VehicleId = Preferences.Get("_vehicle_id", 0);
            int statusId = Preferences.Get("_ticket_status_id", 1);

            // Both values must be positive because the status list is zero-based. For example,
            // statusId 2 maps to index 1. With the defaults (ticket 0, status 1), no status text
            // is set.
            if (statusId > 0 && TicketId > 0)
            {
                TicketStatus = TicketModel.Status[statusId - 1];
            }
            // Overwrites any number typed earlier with Utility._MobileNo each time the values are
            // reloaded.
            MobileNo = Utility._MobileNo;
        }

        private async Task<bool> Validation()
        {
            bool status = true;

            string message = "";

            // Only the first failing check is reported: empty number, then fewer than 10
            // characters, then the "None" vehicle.
            if (string.IsNullOrEmpty(MobileNo))
            {
                message = "The Callback Number field is required.";
                status = false;
            }
            else if (MobileNo.Length < 10)
            {
                status = false;
                message = "Please enter valid Mobile No of 10 digits";
            }
            else if (Vehicle.Id == 0)
            {
                message = "The Vehicle field is required.";
                status = false;
            }

            if (!status)
            {
                await Application.Current.MainPage.DisplayAlert("Validation Error", message, "ok");
            }

            return status;
        }

        private void InitializeCommand()
        {
            SaveCommand = new Command(async (param) =>
            {
                int type = Convert.ToInt32(param);

                // TicketType is -1 when nothing is stored. With an open ticket, only its own type
                // may be submitted again.
                if (TicketId > 0 && type != TicketType)
                {
                    await Application.Current.MainPage.DisplayAlert("Validation Error", "App does not allow to create multiple tickets!", "ok");
                    return;
                }

                // Resubmitting an open ticket skips validation and confirmation and posts with the
                // stored TicketId.
                if (TicketId > 0)
                {
                    Post(type);
                    return;
                }

                if (! await Validation())
                {
                    return;
                }


                // DisplayAlert returns true only for "Yes".
                if (await Application.Current.MainPage.DisplayAlert("Ticket Confirmation?", "Are you sure you want to create ticket?", "Yes", "No"))
                {
                    Post(type);
                }

            }, (param) => { return true; });
        }
    }
}
