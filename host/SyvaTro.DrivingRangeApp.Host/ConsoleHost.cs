using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.DrivingRangeApp.Platforms.Console;

namespace SyvaTro.DrivingRangeApp.Host
{
    /// <summary>
    /// Runs the app and shows the current view model as text: its type, its public properties and
    /// its commands. Each line read runs "Command [argument]", "set Property value", "back" or
    /// "quit"; "Property index" opens a listed view model request, as a view that hosts child
    /// views does; an empty line shows the screen again. A line that an open dialog waits for
    /// answers the dialog.
    /// </summary>
    public class ConsoleHost
    {
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(15);
        private readonly TextReader _input;
        private readonly PlatformConsole _console;
        private readonly ConsolePresenter _presenter = new ConsolePresenter();
        private Task _running = Task.CompletedTask;
        private bool _waitingForLine;

        public ConsoleHost(TextReader input, TextWriter output)
        {
            _input = input;
            _console = new PlatformConsole(output);
        }

        private TextWriter Output => _console.Output;

        public async Task RunAsync()
        {
            // A screen that the app opens by itself while the host waits for a line is shown at once.
            _presenter.Changed += (sender, e) =>
            {
                if (_waitingForLine && !_console.HasQuestion)
                {
                    Show(_presenter.Current);
                }
            };
            _running = new Setup(_presenter, _presenter, new PlatformModules(_console)).StartAsync();
            await Settle();
            string line;
            while ((line = await ReadLineAsync()) != null)
            {
                if (!_console.TryAnswer(line))
                {
                    var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                    var verb = words.FirstOrDefault() ?? string.Empty;
                    if (verb == "quit" || verb == "back" && _presenter.Count <= 1)
                    {
                        return;
                    }

                    _running = Attempt(() => verb switch
                    {
                        "" => Task.CompletedTask,
                        "back" => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(_presenter.Current),
                        "set" => Set(words.ElementAtOrDefault(1) ?? string.Empty),
                        _ => Run(verb, words.ElementAtOrDefault(1))
                    });
                }

                await Settle();
            }
        }

        private async Task<string> ReadLineAsync()
        {
            _waitingForLine = true;
            try
            {
                return await _input.ReadLineAsync();
            }
            finally
            {
                _waitingForLine = false;
            }
        }

        /// <summary>
        /// Waits until the work of the line has ended, a dialog waits for an answer, or patience
        /// runs out; then shows the screen, unless a dialog waits.
        /// </summary>
        private async Task Settle()
        {
            var watch = Stopwatch.StartNew();
            while (!_running.IsCompleted && !_console.HasQuestion && watch.Elapsed < Patience)
            {
                await Task.Delay(50);
            }

            if (_running.IsFaulted)
            {
                Output.WriteLine($"(failed) {_running.Exception.GetBaseException().Message}");
                _running = Task.CompletedTask;
            }

            if (!_console.HasQuestion)
            {
                Show(_presenter.Current);
            }
        }

        private void Show(IMvxViewModel viewModel)
        {
            lock (_presenter)
            {
                if (viewModel != null)
                {
                    ShowScreen(viewModel);
                }
            }
        }

        private void ShowScreen(IMvxViewModel viewModel)
        {
            Output.WriteLine($"=== {viewModel.GetType().Name} ===");
            var commands = Properties(viewModel).Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).ToList();
            foreach (var property in Properties(viewModel).Except(commands))
            {
                Output.WriteLine($"{property.Name} = {Text(Value(property, viewModel))}");
                if (Value(property, viewModel) is IEnumerable items && !(items is string))
                {
                    var index = 0;
                    foreach (var item in items.Cast<object>().Take(30))
                    {
                        Output.WriteLine($"  [{index++}] {Summary(item)}");
                    }
                }
            }

            Output.WriteLine("Commands: " + string.Join(", ", commands.Select(c => c.Name + Parameter(Value(c, viewModel)) switch
            {
                null => string.Empty,
                var type => $" <{type.Name}>"
            })));
            Output.Write("> ");
            Output.Flush();
        }

        private Task Run(string name, string argument)
        {
            var viewModel = _presenter.Current;
            var property = Properties(viewModel).FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException($"{viewModel.GetType().Name} has no {name}.");
            if (Value(property, viewModel) is ICommand command)
            {
                var parameter = argument == null ? null : Convert(argument, Parameter(command) ?? typeof(string), viewModel);
                if (!command.CanExecute(parameter))
                {
                    Output.WriteLine($"({property.Name} can't run now)");
                    return Task.CompletedTask;
                }

                return command is IMvxAsyncCommand asyncCommand ? asyncCommand.ExecuteAsync(parameter) : Task.Run(() => command.Execute(parameter));
            }

            var request = (Value(property, viewModel) as IEnumerable)?.Cast<object>().ElementAtOrDefault(int.Parse(argument ?? "-1")) switch
            {
                MvxViewModelRequest itself => itself,
                var item => item?.GetType().GetProperties().Where(p => p.PropertyType == typeof(MvxViewModelRequest))
                    .Select(p => (MvxViewModelRequest)p.GetValue(item)).FirstOrDefault()
            };
            return request != null ? _presenter.Show(request) : throw new InvalidOperationException($"{property.Name} is no command.");
        }

        private static Task Attempt(Func<Task> work)
        {
            try
            {
                return work();
            }
            catch (Exception e)
            {
                return Task.FromException(e);
            }
        }

        private Task Set(string assignment)
        {
            var viewModel = _presenter.Current;
            var words = assignment.Split(' ', 2);
            var property = Properties(viewModel).FirstOrDefault(p => string.Equals(p.Name, words[0], StringComparison.OrdinalIgnoreCase) && p.CanWrite)
                ?? throw new InvalidOperationException($"{viewModel.GetType().Name} has no settable {words[0]}.");
            property.SetValue(viewModel, Convert(words.ElementAtOrDefault(1) ?? string.Empty, property.PropertyType, viewModel));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Text that the type's converter reads, else the item at that index of a listed collection
        /// that fits the type; "null" is null.
        /// </summary>
        private static object Convert(string text, Type type, object viewModel)
        {
            if (text == "null")
            {
                return null;
            }

            var converter = TypeDescriptor.GetConverter(type);
            if (type.IsAssignableFrom(typeof(string)) || converter.CanConvertFrom(typeof(string)) && converter.IsValid(text))
            {
                return type.IsAssignableFrom(typeof(string)) ? text : converter.ConvertFromInvariantString(text);
            }

            return int.TryParse(text, out var index)
                ? Properties(viewModel).Select(p => Value(p, viewModel)).OfType<IEnumerable>().Where(items => !(items is string))
                    .Select(items => items.Cast<object>().ElementAtOrDefault(index)).FirstOrDefault(type.IsInstanceOfType)
                : throw new InvalidOperationException($"\"{text}\" is no {type.Name}.");
        }

        private static PropertyInfo[] Properties(object viewModel) => viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType.Assembly != typeof(MvxViewModel).Assembly).ToArray();

        private static object Value(PropertyInfo property, object viewModel)
        {
            try
            {
                return property.GetValue(viewModel);
            }
            catch (TargetInvocationException e)
            {
                return $"({e.InnerException?.GetType().Name})";
            }
        }

        private static Type Parameter(object command) => command?.GetType().GetInterfaces()
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxCommand<>))?.GetGenericArguments()[0];

        /// <summary>
        /// An item without text of its own shows its type and its plain values.
        /// </summary>
        private static string Summary(object item) => item == null || item.ToString() != item.GetType().ToString()
            ? Text(item)
            : $"{item.GetType().Name} {{ " + string.Join(", ", Properties(item)
                .Where(p => p.PropertyType.IsPrimitive || p.PropertyType.IsEnum || p.PropertyType == typeof(string) || p.PropertyType == typeof(Type))
                .Select(p => $"{p.Name} = {Text(Value(p, item) is Type type ? type.Name : Value(p, item))}")) + " }";

        private static string Text(object value) => value switch
        {
            null => "null",
            string text => text,
            IEnumerable items => $"({items.Cast<object>().Count()} items)",
            _ => value.ToString()
        };
    }
}
