using System;
using System.Collections.Generic;

/// <summary>
/// Messages between the game's screens: sendMsg hands its data to every listener of that type.
/// </summary>
public static class MsgFacade
{
    public enum MsgType
    {
        ShowShopDlg,
        ShowChangeNameDlg,
        ShowEventDetailDlg,
        ShowMaintainDlg,
        ShowCarSaleDlg,
        RestartGame,
        BackToGarage
    }

    private static readonly Dictionary<MsgType, Action<object>> listeners = new Dictionary<MsgType, Action<object>>();

    public static void addListener(MsgType type, Action<object> listener)
    {
        listeners.TryGetValue(type, out Action<object> current);
        listeners[type] = current + listener;
    }

    public static void sendMsg(MsgType type, object data = null)
    {
        if (listeners.TryGetValue(type, out Action<object> listener))
        {
            listener(data);
        }
    }
}
