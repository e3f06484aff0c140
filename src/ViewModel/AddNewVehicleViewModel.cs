/*
 * Empty view model that holds no state and does no work.
 */
namespace Connect.Driver.ViewModel
{
    public class AddNewVehicleViewModel
    {
        public AddNewVehicleViewModel() { }
    }
}
