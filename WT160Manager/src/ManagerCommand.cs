/*
 * Holds three routed UI commands, Setting, Upgrade and Restore, for windows to bind to. Each is
 * created once, when the class is first used, and exposed through a read-only property, so every
 * binding and handler sees the same instance.
 */
using System.Windows.Input;

namespace WT160Manager
{
    internal static class ManagerCommand
    {
        private static readonly RoutedUICommand settingCommand = CreateCommand("Setting");
        private static readonly RoutedUICommand upgradeCommand = CreateCommand("Upgrade");
        private static readonly RoutedUICommand restoreCommand = CreateCommand("Restore");

        /// <summary>
        /// The name serves as both display text and command name, with ManagerCommand as owner
        /// type; no input gestures are attached.
        /// </summary>
        private static RoutedUICommand CreateCommand(string name)
        {
            return new RoutedUICommand(name, name, typeof(ManagerCommand));
        }

        /// <summary>
        /// Each key becomes a KeyGesture with no modifier keys, so the command responds to the bare
        /// key.
        /// </summary>
        private static RoutedUICommand CreateCommand(string name,params Key[] keys)
        {
            InputGestureCollection igc = new InputGestureCollection();
            foreach (Key key in keys)
            {
                igc.Add(new KeyGesture(key));
            }
            return new RoutedUICommand(name, name, typeof(ManagerCommand), igc);
        }

        private static RoutedUICommand CreateCommand(string name, MouseAction mouseAction)
        {
            return new RoutedUICommand(name, name, typeof(ManagerCommand),
                new InputGestureCollection() { new MouseGesture(mouseAction) });
        }

        /// <summary>
        /// Takes any mix of key and mouse gestures and passes them straight into the gesture
        /// collection.
        /// </summary>
        private static RoutedUICommand CreateCommand(string name,params InputGesture[] gestures)
        {
            return new RoutedUICommand(name, name, typeof(ManagerCommand), new InputGestureCollection(gestures));
        }
        public static RoutedUICommand SettingCommand
        {
            get { return settingCommand; }
        }

        public static RoutedUICommand UpgradeCommand
        {
            get { return upgradeCommand; }
        }

        public static RoutedUICommand RestoreCommand
        {
            get { return restoreCommand; }
        }
    }
}
