// Stand-in for the Windows Runtime: the simulated phone's screen, status bar, back button,
// dispatcher, dialogs and string resources. Tests and the example change the screen through the
// plain setters here.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Windows.Foundation;
using Windows.UI.Core;
using Windows.UI.Xaml;

namespace Windows.ApplicationModel.Resources
{
    /// <summary>
    /// Reads the package's one map, whoever calls it: the .resw files embedded in the loaded
    /// assemblies, the one in the folder of the current UI culture, else the first.
    /// </summary>
    public sealed class ResourceLoader
    {
        private readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public ResourceLoader()
        {
            var files = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .SelectMany(a => a.GetManifestResourceNames().Where(n => n.EndsWith(".resw", StringComparison.OrdinalIgnoreCase)).Select(n => new { Assembly = a, Name = n }))
                .ToList();
            var file = files.FirstOrDefault(f => f.Name.StartsWith(CultureInfo.CurrentUICulture.Name + "/", StringComparison.OrdinalIgnoreCase)) ?? files.FirstOrDefault();
            if (file == null)
            {
                return;
            }
            using (var stream = file.Assembly.GetManifestResourceStream(file.Name))
            {
                foreach (var data in XDocument.Load(stream).Root.Elements("data"))
                {
                    strings[(string)data.Attribute("name")] = (string)data.Element("value");
                }
            }
        }

        public string GetString(string resource)
        {
            string value;
            return strings.TryGetValue(resource, out value) ? value : string.Empty;
        }
    }
}

namespace Windows.UI.Core
{
    public enum CoreDispatcherPriority { Idle = -2, Low = -1, Normal = 0, High = 1 }

    public delegate void DispatchedHandler();

    /// <summary>
    /// The phone has one UI thread; here the callback runs on the caller's thread.
    /// </summary>
    public sealed class CoreDispatcher
    {
        public IAsyncAction RunAsync(CoreDispatcherPriority priority, DispatchedHandler agileCallback)
        {
            agileCallback();
            return Task.CompletedTask.AsAsyncAction();
        }
    }

    public sealed class CoreWindow
    {
        private static readonly CoreWindow current = new CoreWindow();
        private readonly CoreDispatcher dispatcher = new CoreDispatcher();

        public static CoreWindow GetForCurrentThread() { return current; }

        public CoreDispatcher Dispatcher { get { return dispatcher; } }
    }
}

namespace Windows.ApplicationModel.Core
{
    public sealed class CoreApplicationView
    {
        public CoreWindow CoreWindow { get { return CoreWindow.GetForCurrentThread(); } }
    }

    public static class CoreApplication
    {
        private static readonly CoreApplicationView mainView = new CoreApplicationView();

        public static CoreApplicationView MainView { get { return mainView; } }
    }
}

namespace Windows.UI.Popups
{
    public delegate void UICommandInvokedHandler(IUICommand command);

    public interface IUICommand
    {
        string Label { get; }
        UICommandInvokedHandler Invoked { get; }
    }

    public sealed class UICommand : IUICommand
    {
        public UICommand(string label) { Label = label; }
        public UICommand(string label, UICommandInvokedHandler action) { Label = label; Invoked = action; }
        public string Label { get; private set; }
        public UICommandInvokedHandler Invoked { get; private set; }
    }

    /// <summary>
    /// Records what it shows; the person reading it presses its first command.
    /// </summary>
    public sealed class MessageDialog
    {
        private static readonly List<string> shown = new List<string>();
        private static readonly ConcurrentBag<Action> pressed = new ConcurrentBag<Action>();
        private readonly IList<IUICommand> commands = new List<IUICommand>();

        public MessageDialog(string content) { Content = content; }

        /// <summary>
        /// The text of every dialog shown, oldest first.
        /// </summary>
        public static List<string> Shown { get { return shown; } }

        public string Content { get; private set; }

        public IList<IUICommand> Commands { get { return commands; } }

        /// <summary>
        /// While set, dialogs stay open until PressFirstCommand.
        /// </summary>
        public static bool HoldOpen { get; set; }

        public IAsyncOperation<IUICommand> ShowAsync()
        {
            lock (shown)
            {
                shown.Add(Content);
            }
            var closed = new TaskCompletionSource<IUICommand>();
            pressed.Add(() =>
            {
                var command = commands.FirstOrDefault();
                if (command != null && command.Invoked != null)
                {
                    command.Invoked(command);
                }
                closed.SetResult(command);
            });
            if (!HoldOpen)
            {
                PressFirstCommand();
            }
            return closed.Task.AsAsyncOperation();
        }

        /// <summary>
        /// The person presses the first command of every open dialog.
        /// </summary>
        public static void PressFirstCommand()
        {
            Action press;
            while (pressed.TryTake(out press))
            {
                press();
            }
        }
    }
}

namespace Windows.Graphics.Display
{
    [Flags]
    public enum DisplayOrientations { None = 0, Landscape = 1, Portrait = 2, LandscapeFlipped = 4, PortraitFlipped = 8 }

    public enum ResolutionScale { Invalid = 0, Scale100Percent = 100, Scale140Percent = 140, Scale150Percent = 150, Scale160Percent = 160, Scale180Percent = 180, Scale225Percent = 225 }

    /// <summary>
    /// The simulated screen: portrait at scale 1.0 until a test or the example sets otherwise.
    /// </summary>
    public sealed class DisplayInformation
    {
        private static readonly DisplayInformation current = new DisplayInformation();
        private DisplayOrientations currentOrientation = DisplayOrientations.Portrait;

        public static DisplayInformation GetForCurrentView() { return current; }

        public ResolutionScale ResolutionScale { get; set; } = ResolutionScale.Scale100Percent;

        public double RawPixelsPerViewPixel { get { return (int)ResolutionScale / 100.0; } }

        public float RawDpiX { get; set; } = 233f;

        /// <summary>
        /// Setting a new orientation turns the window and raises OrientationChanged.
        /// </summary>
        public DisplayOrientations CurrentOrientation
        {
            get { return currentOrientation; }
            set
            {
                if (currentOrientation == value)
                {
                    return;
                }
                currentOrientation = value;
                var bounds = Window.Current.Bounds;
                var landscape = value == DisplayOrientations.Landscape || value == DisplayOrientations.LandscapeFlipped;
                if (landscape != bounds.Width > bounds.Height)
                {
                    Window.Current.Bounds = new Rect(0, 0, bounds.Height, bounds.Width);
                }
                var handler = OrientationChanged;
                if (handler != null)
                {
                    handler(this, null);
                }
            }
        }

        public event TypedEventHandler<DisplayInformation, object> OrientationChanged;
    }
}

namespace Windows.UI.ViewManagement
{
    public enum ApplicationViewOrientation { Landscape = 0, Portrait = 1 }

    public sealed class ApplicationView
    {
        private static readonly ApplicationView current = new ApplicationView();

        public static ApplicationView GetForCurrentView() { return current; }

        public ApplicationViewOrientation Orientation
        {
            get
            {
                var bounds = Window.Current.Bounds;
                return bounds.Width > bounds.Height ? ApplicationViewOrientation.Landscape : ApplicationViewOrientation.Portrait;
            }
        }
    }

    /// <summary>
    /// Shown: 32 high along the top in portrait, 72 wide along the side in landscape.
    /// </summary>
    public sealed class StatusBar
    {
        private static readonly StatusBar current = new StatusBar();

        public static StatusBar GetForCurrentView() { return current; }

        public Rect OccludedRect
        {
            get
            {
                var bounds = Window.Current.Bounds;
                return bounds.Width > bounds.Height ? new Rect(0, 0, 72, bounds.Height) : new Rect(0, 0, bounds.Width, 32);
            }
        }
    }
}

namespace Windows.Phone.UI.Input
{
    public sealed class BackPressedEventArgs
    {
        public bool Handled { get; set; }
    }

    public static class HardwareButtons
    {
        public static event EventHandler<BackPressedEventArgs> BackPressed;

        /// <summary>
        /// A press of the phone's back button; true when an app handled it.
        /// </summary>
        public static bool PressBack()
        {
            var args = new BackPressedEventArgs();
            var handler = BackPressed;
            if (handler != null)
            {
                handler(null, args);
            }
            return args.Handled;
        }
    }
}
