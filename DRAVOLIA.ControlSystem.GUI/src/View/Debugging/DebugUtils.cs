/*
 * Cycles the app's MahApps accent through the declared AccentStyle members in order and applies
 * each one with the BaseLight theme. NextStyle is a static command. Each time it runs, it advances
 * the shared static Style field and passes that member's name to ThemeManager.GetAccent, so each
 * member's name must match an accent name ThemeManager knows. Style starts at Blue, so the first
 * run applies Purple.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MahApps.Metro;
using DRAVOLIA.Util;
using DRAVOLIA.WPFUtil.Command;

namespace DRAVOLIA.ControlSystem.GUI.View.Debugging
{
    public class DebugUtils
    {
        private static AccentStyle Style = AccentStyle.Blue;

        public static ICommand NextStyle { get; } = new SimpleCommand(o =>
        {
            Style++;
            // The All check is true only when the incremented value matches no declared member,
            // which happens after Sienna, the last one. That result goes to IfTrue along with the
            // reset to Red.
            Enum.GetValues(typeof (AccentStyle)).Cast<AccentStyle>().All(e => e != Style)
                .IfTrue(() => Style = AccentStyle.Red);
            ThemeManager.ChangeAppStyle(Application.Current, ThemeManager.GetAccent(Style.ToString()), ThemeManager.GetAppTheme("BaseLight"));
        });

        /// <summary>
        /// Declaration order sets the cycle order, and the wrap-around rests on the values running
        /// without gaps from Red to Sienna.
        /// </summary>
        private enum AccentStyle
        {
            Red,
            Green,
            Blue,
            Purple,
            Orange,
            Lime,
            Emerald,
            Teal,
            Cyan,
            Cobalt,
            Indigo,
            Violet,
            Pink,
            Magenta,
            Crimson,
            Amber,
            Yellow,
            Brown,
            Olive,
            Steel,
            Mauve,
            Taupe,
            Sienna,
        }
    }
}
