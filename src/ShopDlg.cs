/// <summary>
/// A popup that adds only the ShopTabState enum, with the single value Vip.
/// </summary>
public class ShopDlg : BasePopupUI
{
    public enum ShopTabState
    {
        Vip
    }
}
