/// <summary>
/// Lets an object expose a read-write CoffeeItem tag from the nested enum, whose default is None.
/// </summary>
public interface ICoffeeSequenceItem
{
    CoffeeItem coffeeItem { get; set; }

    public enum CoffeeItem
    {
        None,
        CoffeePods,
        CoffeeCupEmpty,
        HasWater,
        HasCoffee,
        AddedCreamer,
        HasLid,
        IsCreamer,
        IsLid,
        DrankCoffee,
        IsStick,
        IsTea
    }
}
