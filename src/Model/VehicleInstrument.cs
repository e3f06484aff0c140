/*
 * Plain data holder for an id, image, name and border color, all strings.
 */
namespace Connect.Driver.Model
{
    class VehicleInstrument
    {
        public string ID { get; set; }
        public string image { get; set; }
        public string Name { get; set; }
        public string BorderCOlor { get; set; }
    }
}
