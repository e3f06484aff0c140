namespace Connect.Driver.Model
{
    // SetProperty and PropertyChanged for the view models.
    public class BaseNotifyChange : MvvmHelpers.ObservableObject
    {
    }
}
