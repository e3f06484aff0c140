/*
 * A Xamarin.Forms page that loads an existing event into editable controls, lets the user change
 * vehicle, status, date, time and readings, and submits the result through
 * CreateEventViewModel.EventCreate. The constructor fills the controls through updateBeanOnView
 * and, on Android only, loads annotation buttons from a list cached in Utility.AnnotationList. The
 * picker handlers store the chosen vehicle id and event code in fields, which
 * Update_Button_Clicked passes on once Validate accepts the form. Preset comment buttons add their
 * text as comma-separated entries, and a label shows how many of 60 comment characters remain.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Acr.UserDialogs;
using Connect.Driver.Model;
using Connect.Driver.ViewModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Connect.Driver.Model.Utility;

namespace Connect.Driver.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateEvent : ContentPage
    {
        /// <summary>
        /// Working copy of the comment text, rewritten by both Validate and
        /// updateDefaultCommentText.
        /// </summary>
        string strComment;
        EventCodeBean eventCodeBean;
        EventModel eventdata;
        DriverModel driverData;
        public List<VehicleModel> ListOfVehicle { get; set; }

        DateTime eventDateTime;
        /// <summary>
        /// Event code chosen in StatusPicker; it is sent to EventCreate as the event's status.
        /// </summary>
        EventCodeBean selectedItem;
        /// <summary>
        /// Id of the vehicle picked in VehicleListPickers; it stays 0 until a vehicle is picked,
        /// and Validate rejects 0.
        /// </summary>
        int VehiclePickerId = 0;

        public CreateEvent(EventModel data, DateTime logDate, DriverModel driverData)
        {
            InitializeComponent();
            this.eventdata = data;
            this.driverData = driverData;
            // The edit flag label and switch appear only when Utility._DEditFg is set; turning the
            // switch on shows the save button.
            lblEditFg.IsVisible = chkEditFg.IsVisible = Utility._DEditFg;
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                GetAnnotationApi();
                AnnotationView.IsVisible = true;
            }
            else
            {
                AnnotationView.IsVisible = false;
            }

            // Runs after InitializeComponent, because it writes to the named controls that call
            // creates.
            updateBeanOnView(data);
        }

        /// <summary>
        /// Async void, so the constructor does not wait for it. When offline it shows the alert and
        /// leaves the list without items. It fetches only while the cache is empty, so an empty
        /// response means the next page fetches again.
        /// </summary>
        public async void GetAnnotationApi()
        {
            if (!Utility.IsInternet())
            {
                await Utility.ShowOfflineAlert();
                return;
            }

            if (Utility.AnnotationList.Count == 0)
            {
                UserDialogs.Instance.ShowLoading("Loading", MaskType.Black);
                Utility.AnnotationList = await AnnotationModel.AnnotationList();
                AnnotationView.ItemsSource = Utility.AnnotationList;
                UserDialogs.Instance.HideLoading();
            }
            else
            {
                AnnotationView.ItemsSource = Utility.AnnotationList;
            }
        }

        async void Update_Button_Clicked(object sender, EventArgs e)
        {

            if (!Utility.IsInternet())
            {
                await Utility.ShowOfflineAlert();
                return;
            }
            UserDialogs.Instance.ShowLoading("Loading", MaskType.Black);
            // Joins the date, formatted with Utility.d3, to the TimeSpan's default hh:mm:ss text,
            // for example "<date> 14:05:00".
            string strDate = EventDate.Date.ToString(Utility.d3) + " " + EventTime.Time.ToString();

            // The loading dialog is already showing, so every branch below must hide it.
            if (Validate())
            {
                // Validate has already checked that both texts parse as double, so these
                // conversions follow its checks.
                double eHours = Convert.ToDouble(EngineHours.Text.Trim());
                double OdometerRead = Convert.ToDouble(OdometerReading.Text.Trim());
                // Null trailer and shipping texts become empty strings so the Trim calls in the
                // request do not meet null.
                if (string.IsNullOrEmpty(Trailer.Text))
                {
                    Trailer.Text = "";
                }
                if (string.IsNullOrEmpty(Shipping.Text))
                {
                    Shipping.Text = "";
                }
                PostApiResultModel postApiResultModel = await CreateEventViewModel.EventCreate(eventdata, Commment.Text.Trim(), driverData.UserId, eHours
                    , Location.Text.Trim(), OdometerRead, Shipping.Text.Trim(), Trailer.Text.Trim(), strDate, selectedItem, VehiclePickerId);
                // A positive Id counts as success. The confirmation and closing of the master menu
                // happen only when an existing event (Id > 0) was edited.
                if (postApiResultModel.Id > 0)
                {
                    UserDialogs.Instance.HideLoading();
                    if (eventdata.Id > 0)
                    {
                        await DisplayAlert("", "Event Updated Successfully", "OK");
                        (App.Current.MainPage as MasterDetailPage).IsPresented = false;
                    }
                }
                else
                {
                    UserDialogs.Instance.HideLoading();
                    await Application.Current.MainPage.DisplayAlert("", postApiResultModel.Message, "OK");
                }
            }
            else
            {
                UserDialogs.Instance.HideLoading();
            }
        }

        public void updateBeanOnView(EventModel bean)
        {
            ListOfVehicle = Utility.vechileList;
            VehicleListPickers.ItemsSource = ListOfVehicle;

            StatusPicker.ItemsSource = Utility.getEventCodeList();
            eventCodeBean = Utility.getEvenCodeBean(bean.EventCode, bean.EventType);
            // Assumes event code ids start at 1 in list order, so id 3 selects index 2.
            StatusPicker.SelectedIndex = eventCodeBean.id - 1;

            // A vehicle missing from the list gives -1, and the picker is left unselected.
            if (getVechicle(eventdata.VehicleId) != -1)
            {
                VehicleListPickers.SelectedIndex = getVechicle(eventdata.VehicleId);
            }
            eventDateTime = Convert.ToDateTime(bean.EventDateTime);
            EventDate.Date = eventDateTime;
            EventTime.Time = eventDateTime.TimeOfDay;
            Location.Text = bean.LocationDescription;

            OdometerReading.Text = bean.OdometerReading.ToString();
            EngineHours.Text = bean.EngineHours.ToString();
            Trailer.Text = bean.TrailerNo;
            Shipping.Text = bean.ShippingNo;
            Commment.Text = bean.Comment;
            // Shows the remaining count from 60; a 45-character comment shows 15.
            int maxchar = 60-bean.Comment.Length;
            MaxChar.Text= "Max Character : "+maxchar.ToString();

        }
        /// <summary>
        /// Linear search giving the index of the vehicle in Utility.vechileList, or -1 if no entry
        /// has that id.
        /// </summary>
        private int getVechicle(int vechicleId)
        {
            for (int i = 0; i < Utility.vechileList.Count; i++)
            {
                if (vechicleId == Utility.vechileList[i].Id)
                {
                    return i;
                }
            }
            return -1;
        }

        private void CalenderDate_DateSelected(object sender, DateChangedEventArgs e)
        {
            // Each time a date is picked, the latest allowed date is set again from
            // Utility.newDate().
            EventDate.MaximumDate = Utility.newDate();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // The caption of the tapped button is the preset text added to the comment.
            string text = ((Button)sender).Text;
            updateDefaultCommentText(text);
        }

        /// <summary>
        /// Checks run in order and stop at the first failure. DisplayAlert is not awaited, so false
        /// is returned while the alert is still open.
        /// </summary>
        bool Validate()
        {
            if (string.IsNullOrEmpty(EventDate.Date.ToString()))
            {
                DisplayAlert("", "Please enter event date", "OK");
                return false;
            }
            else if (string.IsNullOrEmpty(EventTime.Time.ToString()))
            {
                DisplayAlert("", "Please enter event time", "OK");
                return false;

            }
            else if (VehiclePickerId == 0)
            {
                DisplayAlert("", "Please select vehicle", "OK");
                return false;
            }
            else if (string.IsNullOrEmpty(Location.Text))
            {
                DisplayAlert("", "Please enter location", "OK");
                return false;
            }
            else if (Location.Text.Length < 5)
            {
                // Four characters are rejected; five pass.
                DisplayAlert("", "Location character length should be more than equal to 5", "OK");
                return false;
            }
            else if (!double.TryParse(OdometerReading.Text, out _))
            {
                DisplayAlert("", "Please enter odometer reading", "OK");
                return false;
            }
            else if (!double.TryParse(EngineHours.Text, out _))
            {
                DisplayAlert("", "Please enter engine hours", "OK");
                return false;
            }
            // The trimmed text is kept, so a comment of only spaces fails the next check.
            strComment = Commment.Text.Trim();
            if (string.IsNullOrEmpty(strComment))
            {
                DisplayAlert("", "Please enter Comment", "OK");
                return false;
            }
            return true;
        }

        public void updateDefaultCommentText(string str)
        {
            strComment = Commment.Text;
            // Compares the raw lengths without the separating comma. For example, 55 + 5 passes,
            // although the joined result "…,xxxxx" has 61 characters.
            if (strComment.Length + str.Length > 60)
            {
                DisplayAlert("", "You can enter maximum 60 characters for comment", "OK");
                return;
            }
            if (strComment.Length > 0)
            {

                // The duplicate check matches whole split pieces exactly, so " Late" and "Late"
                // count as different.
                List<string> comments = new List<string>(strComment.Split(','));
                if (!comments.Contains(str))
                {
                    // A trailing comma is removed first, so "A," is treated as "A".
                    if (strComment[strComment.Length - 1].Equals(','))
                    {
                        strComment = strComment.Substring(0, strComment.Length - 1);
                        Commment.Text = strComment;
                    }
                    // Worked trace with "A" and "B": "A" becomes "A,", then "A,B,", and the final
                    // Substring cuts it to "A,B".
                    strComment = Commment.Text + ",";

                    strComment = strComment + str + ",";
                    // Drops a leading comma left by text that began with one, such as ",A".
                    if (strComment[0].Equals(','))
                    {
                        strComment = strComment.Substring(1);

                    }

                    strComment = strComment.Substring(0, strComment.Length - 1);

                    Commment.Text = strComment;


                }
            }
            else
            {
                // An empty comment simply takes the preset text.
                strComment = str;
                Commment.Text = strComment;

            }
        }
        private void VehicleListPickers_SelectedIndexChanged(object sender, EventArgs e)
        {
            var p = sender as Picker;
            var item = p.SelectedItem as VehicleModel;
            // Keeps only the id; Validate and EventCreate use this value.
            VehiclePickerId = item.Id;
        }
        private void StatusPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var p = sender as Picker;
            selectedItem = p.SelectedItem as EventCodeBean;
        }



        private void Commment_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Recomputed on every edit; typing past 60 is not blocked here, so the count can go
            // negative.
            int maxchar = 60 - e.NewTextValue.Length;
            MaxChar.Text = "Max Character : " + maxchar.ToString();
        }

        private void EventTime_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        private void chkEditFg_Toggled(object sender, ToggledEventArgs e)
        {
            // The save button is visible only while the edit switch is on.
            btnEventSave.IsVisible = chkEditFg.IsToggled;
        }
    }
}
