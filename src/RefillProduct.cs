/// <summary>
/// A refill entry: its coins and a localized price text.
/// </summary>
public class RefillProduct
{
    public int coins;
    public string localizedPrice;
}
