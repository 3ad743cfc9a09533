/// <summary>
/// Lets an object expose a read-write MiniCoolerItem tag from the nested enum, defaulting to None.
/// </summary>
public interface IMiniCoolerItem
{
    MiniCoolerItem miniCoolerItem { get; set; }

    public enum MiniCoolerItem
    {
        None,
        Lettuce,
        TomatoBag,
        Yoghurt,
        Milk,
        LemonBag,
        BellPeppers,
        Eggs,
        Milk2
    }
}
