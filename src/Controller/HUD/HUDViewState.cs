/*
 * Bit flags for HUD parts. Combine them with |, so PlayerBar | Bottom equals 5.
 */
using System;

namespace Galletor.Hunter.Controller.HUD
{
    [Flags]
    public enum HUDViewState
    {
        None     = 0,
        PlayerBar= 1,
        TopBtns  = 2,
        Bottom = 4,
    }
}
