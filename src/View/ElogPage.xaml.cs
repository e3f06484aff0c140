/*
 * Shows a driver's daily log for one date. On appearing, the page checks connectivity and then
 * loads the driver's data, falling back to a default log. It shows the remaining hours, lists that
 * day's events, and draws a duty status graph off the UI thread before filling in per-status
 * totals on the main thread. The date is kept in logDate, which the arrow buttons and the date
 * picker change before loading again. Tapping certain events opens an editor page for that event.
 */
using Acr.UserDialogs;
using Connect.Driver.Model;
using Connect.Driver.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Connect.Driver.View
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ElogPage : ContentPage
    {
        DriverModel driverData;
        /// <summary>
        /// Null until the first load, which sets it to today's date. After that it keeps the chosen
        /// day, so the page reopens on that date.
        /// </summary>
        DateTime? logDate = null;
        /// <summary>
        /// Placeholder size used until RefreshGrid reads the measured size of the graph background.
        /// </summary>
        int width = 300, height = 86;

        public ElogPage()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }


        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // When offline, the page only shows an alert and keeps whatever it showed before.
            if (!Utility.IsInternet())
            {
                await Utility.ShowOfflineAlert();
                return;
            }
            await Initialize();
        }

        async Task Initialize()
        {
            try
            {



                // The loading overlay shown inside callElogViewModel is hidden here when any load
                // step throws.
                await callElogViewModel();
            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Service Error", Utility.SERVICE_ERROR_MESSAGE, "OK");
            }

        }
        public async Task callElogViewModel()
        {
            UserDialogs.Instance.ShowLoading("Loading", MaskType.Black);
            driverData = await DriverModel.DailylogInfo();

            if (driverData == null)
            {
                // A missing daily log still gives the page values to display.
                driverData = DriverModel.DefaultDailyLog();
            }

            Utility.driverData = driverData;

            if (logDate == null)
            {
                logDate = Utility.newDate().Date;
            }

            CurrentDate.Text = logDate.Value.ToString(Utility.d1);

            RemaingHoursGet();

            List<EventModel> eventList = await ElogViewModel.EventList(driverData.UserId.ToString(), logDate.Value.ToString(Utility.d2));
            // Only events whose LastEventFg is 0 are listed.
            ElogList.ItemsSource = eventList.Where(x => x.LastEventFg == 0).ToList();

            // RefreshGrid waits in a sleep loop for layout, so it runs on a worker thread.
            // Awaiting it keeps the overlay up until the graph image has been produced.
            await Task.Factory.StartNew(() =>
            {
                RefreshGrid();

            });

            UserDialogs.Instance.HideLoading();

            // Violation text is only written when the id is positive; otherwise the label keeps
            // its earlier text.
            if (driverData.ViolationId > 0)
            {
                string section = Utility.getViolation(driverData.ViolationId);

                var violation = Utility.violationInfoGet(section);
                Violation.Text = violation.title + " - " + section;
            }

        }

        private async void onDateChanged(object sender, EventArgs e)
        {
            try
            {

                // The button's CommandParameter is a day offset. For example, -1 with a logDate of
                // the 10th gives the 9th.
                DateTime SelectedDate = logDate.Value.AddDays(Convert.ToInt32((sender as ImageButton).CommandParameter));

                // A negative result means the selected day is after today; today itself is
                // allowed.
                if (DateTime.Compare(Utility.newDate().Date, SelectedDate) < 0)
                {
                    await DisplayAlert("", "Future date is not allowed!", "OK");
                    return;
                }

                logDate = SelectedDate;
                Calender.Date = logDate.Value;

                await callElogViewModel();

            }
            catch (Exception)
            {
                UserDialogs.Instance.HideLoading();
                await DisplayAlert("Service Error", Utility.SERVICE_ERROR_MESSAGE, "OK");
            }
        }

        private async void Calender_DateSelected(object sender, DateChangedEventArgs e)
        {

            // The picker is capped at today by CurrentDate_Clicked, so no future check is repeated
            // here.
            CurrentDate.Text = e.NewDate.ToString(Utility.d1);
            logDate = e.NewDate;

            await Initialize();

        }

        private void CurrentDate_Clicked(object sender, EventArgs e)
        {
            Calender.Focus();
            // Limits the picker to today whenever it is opened through the date label.
            Calender.MaximumDate = Utility.newDate();
        }

        private async void ElogList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // don't do anything if we just de-selected the row
            if (ElogList.SelectedItem == null) return;
            if (e.Item == null)
                return;

            EventModel elog = (EventModel)((ListView)sender).SelectedItem;

            // Clearing the selection lets the same row be tapped again; the resulting deselection
            // call returns early at the top.
            ElogList.SelectedItem = null; //------de-select the row        

            // Only event types 1 and 3 with a non-zero code, and not marked as the last event,
            // open the editor.
            if (elog.EventType == 1 || elog.EventType==3)
            {

                if (elog.LastEventFg != 1 && elog.EventCode != 0)
                {
                    // The vehicle list is fetched once and reused while it is non-empty.
                    if (Utility.vechileList.Count == 0)
                    {
                        Utility.vechileList = await VehicleModel.VehicleList();
                    }
                    await Navigation.PushAsync(new CreateEvent(elog, (DateTime)logDate, driverData));
                }
            }

        }


        private void RefreshGrid()
        {
            try
            {
                // Width stays at -1 until the view is laid out, so the size is sampled every 10 ms
                // until it is known.
                do
                {
                    width = (int)imgGraphBackground.Width;
                    height = (int)imgGraphBackground.Height;
                    Thread.Sleep(10);
                }
                while (width == -1);


                List<DutyStatus> dutyStatusList = ElogViewModel.DutyStatusGet();


                DutyStatusGraph statusGraph = new DutyStatusGraph(width, height, dutyStatusList);
                string addr = statusGraph.drawGraph();

                // Controls are updated only on the main thread because this method runs on a
                // worker thread.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    imgGraph.Source = addr;
                    StatusHoursGet(dutyStatusList);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        public void RemaingHoursGet()
        {
            DrivingTimeRemainings.Text = Utility.getTimeFromMinute(driverData.DrivingTimeRemaining) + " D Hrs";
            WorkShiftRemaining.Text = Utility.getTimeFromMinute(driverData.WorkShiftRemaining) + " Ws Hrs";
            // CurrentRule 2 shows TimeRemaining120, 1 shows TimeRemaining70, and any other value
            // shows TimeRemainingUs70.
            Rule.Text = Utility.getTimeFromMinute((driverData.CurrentRule == 2) ? driverData.TimeRemaining120 : driverData.CurrentRule == 1 ? driverData.TimeRemaining70 : driverData.TimeRemainingUs70) + " Hrs";
        }

        private void StatusHoursGet(List<DutyStatus> list)
        {
            // Statuses 1 to 4 feed the off, sleeper, driving and on labels; a status absent from
            // the list shows zero.
            list = ElogViewModel.StatusHoursGet(list);

            var off = list.Where(x => x.Status == 1).FirstOrDefault();
            lblOff.Text = Utility.getTimeFromMinute(off == null ? 0 : off.Duration);

            var sleeper = list.Where(x => x.Status == 2).FirstOrDefault();
            lblSleeper.Text = Utility.getTimeFromMinute(sleeper == null ? 0 : sleeper.Duration);

            var driving = list.Where(x => x.Status == 3).FirstOrDefault();
            lblDriving.Text = Utility.getTimeFromMinute(driving == null ? 0 : driving.Duration);


            var on = list.Where(x => x.Status == 4).FirstOrDefault();
            lblOn.Text = Utility.getTimeFromMinute(on == null ? 0 : on.Duration);


        }
    }
}
