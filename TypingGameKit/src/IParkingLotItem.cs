/// <summary>
/// Lets an object expose a ParkingLotItem tag through its coffeeItem property.
/// </summary>
public interface IParkingLotItem
{
    ParkingLotItem coffeeItem { get; set; }

    public enum ParkingLotItem
    {
        None,
        suitcase
    }
}
