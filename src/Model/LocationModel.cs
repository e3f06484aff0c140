namespace Connect.Driver.Model
{
    // Only named as Utility.locations' item type.
    public class LocationModel
    {
    }

    // Only named as Utility.devicesListModels' item type.
    public class DevicesListModel
    {
    }
}
