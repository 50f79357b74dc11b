/// <summary>
/// A popup that adds only the CarSaleFrom enum, with the single value TestDrive.
/// </summary>
public class CarSaleDlg : BasePopupUI
{
    public enum CarSaleFrom
    {
        TestDrive
    }
}
