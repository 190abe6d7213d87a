// Stand-in for MahApps.Metro's ThemeManager, Accent and AppTheme: an accent sets the resources
// AccentColor and AccentColorBrush, a theme sets WhiteBrush (background) and BlackBrush
// (foreground), and ChangeAppStyle writes both into the application's resources.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro
{
    public class Accent
    {
        public string Name { get; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public Accent(string name, Color color)
        {
            Name = name;
            Resources["AccentColor"] = color;
            Resources["AccentColorBrush"] = new SolidColorBrush(color);
        }
    }

    public class AppTheme
    {
        public string Name { get; }

        public ResourceDictionary Resources { get; } = new ResourceDictionary();

        public AppTheme(string name, Color background, Color foreground)
        {
            Name = name;
            Resources["WhiteBrush"] = new SolidColorBrush(background);
            Resources["BlackBrush"] = new SolidColorBrush(foreground);
        }
    }

    public static class ThemeManager
    {
        /// <summary>
        /// Accent names that are no WPF colour name get a near colour of their own.
        /// </summary>
        static readonly Dictionary<string, Color> OwnAccentColors = new Dictionary<string, Color>
        {
            { "Emerald", Colors.MediumSeaGreen },
            { "Cobalt", Colors.RoyalBlue },
            { "Amber", Colors.Goldenrod },
            { "Steel", Colors.SteelBlue },
            { "Mauve", Colors.MediumPurple },
            { "Taupe", Colors.RosyBrown },
        };

        /// <summary>
        /// Returns null for a name that is neither a WPF colour nor one of the own accents.
        /// </summary>
        public static Accent GetAccent(string accentName)
        {
            if (string.IsNullOrWhiteSpace(accentName))
                return null;
            if (OwnAccentColors.TryGetValue(accentName, out var own))
                return new Accent(accentName, own);
            try
            {
                return new Accent(accentName, (Color) ColorConverter.ConvertFromString(accentName));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public static AppTheme GetAppTheme(string appThemeName)
        {
            switch (appThemeName)
            {
                case "BaseLight":
                    return new AppTheme(appThemeName, Colors.White, Colors.Black);
                case "BaseDark":
                    return new AppTheme(appThemeName, Color.FromRgb(0x25, 0x25, 0x25), Colors.White);
                default:
                    return null;
            }
        }

        public static void ChangeAppStyle(Application app, Accent newAccent, AppTheme newTheme)
        {
            foreach (var resources in new[] { newAccent.Resources, newTheme.Resources })
                foreach (var key in resources.Keys)
                    app.Resources[key] = resources[key];
        }
    }
}
