/// <summary>
/// Product ids handed to PurchaseManager.Purchase.
/// </summary>
public static class PurchaseID
{
    public const int AR = 1;
}
