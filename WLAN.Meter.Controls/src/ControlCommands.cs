/*
 * Defines a fixed set of routed UI commands as static singletons that windows and diagrams bind
 * with CommandBinding and attach to menu items. Each command is built once by a CreateCommand
 * overload during type initialization and is exposed through a read-only property that returns the
 * stored field. The string passed in becomes both the command's Text and its Name, with
 * ControlCommands as the owner type, so every binding and menu item across the application refers
 * to the same instance.
 */
using System.Windows.Input;

namespace WLAN.Meter.Controls
{
    /// <summary>
    /// routed commands shared by the configuration windows and the diagrams
    /// </summary>
    public static class ControlCommands
    {
        #region factory
        /// <summary>
        /// The name serves as both the display text and the command Name. ControlCommands is the
        /// owner type.
        /// </summary>
        private static RoutedUICommand CreateCommand(string name)
        {
            return new RoutedUICommand(name, name, typeof(ControlCommands));
        }

        /// <summary>
        /// Each key becomes a KeyGesture with no modifier keys.
        /// </summary>
        private static RoutedUICommand CreateCommand(string name, params Key[] keys)
        {
            // Keys are not checked for duplicates, so a key passed twice adds two gestures. A key
            // that WPF does not accept without a modifier, such as a plain letter, makes the
            // KeyGesture constructor throw. Because this runs from a static field initializer,
            // that would surface as a TypeInitializationException on first use of any command.
            InputGestureCollection gestures = new InputGestureCollection();
            foreach (Key key in keys)
            {
                gestures.Add(new KeyGesture(key));
            }
            return new RoutedUICommand(name, name, typeof(ControlCommands), gestures);
        }

        private static RoutedUICommand CreateCommand(string name, MouseAction mouseAction)
        {
            // The collection holds exactly one MouseGesture, built with no modifier keys.
            InputGestureCollection gestures = new InputGestureCollection();
            gestures.Add(new MouseGesture(mouseAction));
            return new RoutedUICommand(name, name, typeof(ControlCommands), gestures);
        }

        /// <summary>
        /// The gestures are wrapped as given; an empty array gives a command with no gestures.
        /// </summary>
        private static RoutedUICommand CreateCommand(string name, params InputGesture[] gestures)
        {
            return new RoutedUICommand(name, name, typeof(ControlCommands), new InputGestureCollection(gestures));
        }
        #endregion

        #region commands
        /// <summary>
        /// Each property always returns the same static instance, so a CommandBinding matches it by
        /// reference.
        /// </summary>
        public static RoutedUICommand SaveConfigCommand { get { return saveCommand; } }

        /// <summary>
        /// Every backing field is a static readonly initializer. The first access to any of these
        /// properties therefore runs all the initializers before it returns, so no property returns
        /// null.
        /// </summary>
        public static RoutedUICommand CancelConfigCommand { get { return cancelCommand; } }

        public static RoutedUICommand ApplyCommand { get { return applyCommand; } }

        public static RoutedUICommand ResetConfigCommand { get { return resetCommand; } }

        public static RoutedUICommand FitToView { get { return fitToView; } }

        public static RoutedUICommand FixedViewCommand { get { return fixedViewCommand; } }

        public static RoutedUICommand ShowLegendCommand { get { return showLegendCommand; } }

        public static RoutedUICommand DisplayingCommand { get { return displayingCommand; } }

        public static RoutedUICommand EditReferenceLineCommand { get { return editReferenceLineCommand; } }

        public static RoutedUICommand ShowReferenceLineCommand { get { return showReferenceLineCommand; } }

        public static RoutedUICommand ShowSpectrumOBWCommand { get { return showSpectrumOBWCommand; } }

        public static RoutedUICommand LoadPlotCommand { get { return loadPlotCommand; } }

        public static RoutedUICommand SaveTraceDataCommand { get { return saveTraceDataCommand; } }

        public static RoutedUICommand OnlyDisplayICommand { get { return onlyDisplayICommand; } }

        public static RoutedUICommand OnlyDisplayQCommand { get { return onlyDisplayQCommand; } }

        public static RoutedUICommand OnlyDisplaySeries3Command { get { return onlyDisplaySeries3Command; } }

        public static RoutedUICommand OnlyDisplaySeries4Command { get { return onlyDisplaySeries4Command; } }

        public static RoutedUICommand DisplayAllDataCommand { get { return displayAllDataCommand; } }

        public static RoutedUICommand HoldVisibleCommand { get { return holdVisibleCommand; } }
        #endregion

        #region member
        /// <summary>
        /// No command carries an input gesture; all are created with none.
        /// </summary>
        private static readonly RoutedUICommand saveCommand = CreateCommand("SaveConfig");
        /// <summary>
        /// A call with only a name binds to the single-argument overload, not to either params
        /// overload. C# prefers an overload that applies without expanding params.
        /// </summary>
        private static readonly RoutedUICommand cancelCommand = CreateCommand("CancelConfig");
        private static readonly RoutedUICommand applyCommand = CreateCommand("ApplyConfig");
        private static readonly RoutedUICommand resetCommand = CreateCommand("ResetConfig");
        private static readonly RoutedUICommand fitToView = CreateCommand("FitToView");
        private static readonly RoutedUICommand fixedViewCommand = CreateCommand("FixedView");
        private static readonly RoutedUICommand showLegendCommand = CreateCommand("ShowLegend");
        private static readonly RoutedUICommand displayingCommand = CreateCommand("Displaying");
        private static readonly RoutedUICommand editReferenceLineCommand = CreateCommand("EditReferenceLine");
        private static readonly RoutedUICommand showReferenceLineCommand = CreateCommand("ShowReferenceLine");
        private static readonly RoutedUICommand showSpectrumOBWCommand = CreateCommand("ShowSpectrumOBW");
        private static readonly RoutedUICommand loadPlotCommand = CreateCommand("LoadPlot");
        private static readonly RoutedUICommand saveTraceDataCommand = CreateCommand("SaveTraceData");
        /// <summary>
        /// The Name and Text of these four commands are numbered OnlyDisplay1 to OnlyDisplay4. For
        /// the first two, these differ from the property names OnlyDisplayICommand and
        /// OnlyDisplayQCommand, so any code that matches a command by Name must use these strings.
        /// </summary>
        private static readonly RoutedUICommand onlyDisplayICommand = CreateCommand("OnlyDisplay1");
        private static readonly RoutedUICommand onlyDisplayQCommand = CreateCommand("OnlyDisplay2");
        private static readonly RoutedUICommand onlyDisplaySeries3Command = CreateCommand("OnlyDisplay3");
        private static readonly RoutedUICommand onlyDisplaySeries4Command = CreateCommand("OnlyDisplay4");
        private static readonly RoutedUICommand displayAllDataCommand = CreateCommand("DisplayAllData");
        private static readonly RoutedUICommand holdVisibleCommand = CreateCommand("HoldVisible");
        #endregion
    }
}
