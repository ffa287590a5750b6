namespace JalreVo.Services
{
    /// <summary>
    /// Why a store purchase failed, paired with the result of StartPurchaseAsync. Nothing reads its
    /// contents yet.
    /// </summary>
    public class AppPurchaseError
    {
    }
}
