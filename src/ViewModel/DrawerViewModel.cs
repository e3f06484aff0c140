/*
 * Exposes the stored user name to the drawer, defaulting to an empty string.
 */
using Connect.Driver.Model;
using Xamarin.Essentials;

namespace Connect.Driver.ViewModel
{
    public class DrawerViewModel : BaseNotifyChange
    {
        public string UserName
        {
            get;
            set;
        }
        public DrawerViewModel()
        {
            // Read once at construction, so later changes to the preference are not picked up.
            UserName = Preferences.Get("_UserName", "");
        }
    }
}
