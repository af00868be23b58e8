using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using SyvaTro.AppCore.ViewModels;
using SyvaTro.DrivingRangeApp.Debugging.Models;
using SyvaTro.DrivingRangeApp.Models;
using SyvaTro.DrivingRangeApp.Platforms.Console;
using SyvaTro.DrivingRangeApp.ViewModels.Bases;
using SyvaTro.DrivingRangeApp.ViewModels.Games;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.FindMyDistance;
using SyvaTro.DrivingRangeApp.ViewModels.Practice.Table;

namespace SyvaTro.DrivingRangeApp.Host
{
    /// <summary>
    /// Runs the app and shows the current view model as text, as its Android view shows it: its
    /// public properties (lists with their items, models with their values one level down), the
    /// states its ObservableData members posted, its commands and methods; banners are printed as
    /// they come. Each line read runs "Command [argument]" or "Method [argument]", taps an item
    /// ("List index") or presses it long ("long List index"), "set Property value", "back" or
    /// "quit"; a name may be a path such as "HomeItems[3].Items", through a posted state's values
    /// too. An empty line shows the screen again. A line that an open dialog waits for answers the
    /// dialog.
    /// </summary>
    public class ConsoleHost
    {
        private static readonly TimeSpan Patience = TimeSpan.FromSeconds(15);
        private readonly TextReader _input;
        private readonly PlatformConsole _console;
        private readonly ConsolePresenter _presenter = new ConsolePresenter();
        private readonly ConditionalWeakTable<object, Dictionary<string, Dictionary<Type, object>>> _states = new ConditionalWeakTable<object, Dictionary<string, Dictionary<Type, object>>>();
        private Task _running = Task.CompletedTask;
        private Task _resumed = Task.CompletedTask;
        private bool _waitingForLine;
        private int _posted;
        private int _shown;

        public ConsoleHost(TextReader input, TextWriter output)
        {
            _input = input;
            _console = new PlatformConsole(output);
            _presenter.Creating += Watch;
            _presenter.Appeared += viewModel => _resumed = Attempt(() => Resume(viewModel));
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
                        "long" => LongPress(words.ElementAtOrDefault(1) ?? string.Empty),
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
        /// Waits until the work of the line and of the view that it showed has ended, a dialog
        /// waits for an answer, or patience runs out; then shows the screen, unless a dialog waits.
        /// </summary>
        private async Task Settle()
        {
            var watch = Stopwatch.StartNew();
            while (!(_running.IsCompleted && _resumed.IsCompleted) && !_console.HasQuestion && watch.Elapsed < Patience)
            {
                await Task.Delay(50);
            }

            foreach (var work in new[] { _running, _resumed }.Where(work => work.IsFaulted))
            {
                Output.WriteLine($"(failed) {work.Exception.GetBaseException().Message}");
            }

            _running = _running.IsFaulted ? Task.CompletedTask : _running;
            _resumed = _resumed.IsFaulted ? Task.CompletedTask : _resumed;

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
            _shown = _posted;
            Output.WriteLine($"=== {viewModel.GetType().Name} ===");
            var commands = Properties(viewModel).Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).ToList();
            foreach (var property in Properties(viewModel).Except(commands))
            {
                Describe(property.Name, Value(property, viewModel), string.Empty, true);
            }

            foreach (var (name, states) in _states.TryGetValue(viewModel, out var observed) ? observed : new Dictionary<string, Dictionary<Type, object>>())
            {
                Output.WriteLine($"{name}:");
                foreach (var state in Snapshot(states))
                {
                    Describe(null, state, "  ", true);
                }
            }

            Output.WriteLine("Commands: " + string.Join(", ", commands.Select(c => c.Name + Parameter(Value(c, viewModel)) switch
            {
                null => string.Empty,
                var type => $" <{type.Name}>"
            })));
            if (Methods(viewModel).Any())
            {
                Output.WriteLine("Methods: " + string.Join(", ", Methods(viewModel).Select(m => m.Name + string.Concat(m.GetParameters().Select(p => $" <{p.ParameterType.Name}>")))));
            }

            Output.Write("> ");
            Output.Flush();
        }

        /// <summary>
        /// A value as its view shows it: a list with its items, a model with its plain values and,
        /// when expanded, its lists one level down.
        /// </summary>
        private void Describe(string name, object value, string indent, bool expand)
        {
            Output.WriteLine(name == null ? indent + Summary(value, false) : $"{indent}{name} = {Summary(value, false)}");
            if (Items(value) is { } items)
            {
                var index = 0;
                foreach (var item in items)
                {
                    Output.WriteLine($"{indent}  [{index++}] {Summary(item, true)}");
                }
            }
            else if (expand && IsModel(value))
            {
                foreach (var property in Properties(value).Where(p => Items(Value(p, value)) != null))
                {
                    Describe(property.Name, Value(property, value), indent + "  ", false);
                }
            }
        }

        /// <summary>
        /// Hooks a view model up as its Android view does before it appears: its banners are
        /// printed, and the states that its ObservableData members post are kept, the latest of
        /// each kind.
        /// </summary>
        private void Watch(IMvxViewModel viewModel)
        {
            (viewModel as BaseViewModel)?.BannerRequest.Subscribe(banner => Output.WriteLine($"(banner) {banner.Text}"));
            var observed = _states.GetOrCreateValue(viewModel);
            var members = viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0)
                .Select(p => (p.Name, Type: p.PropertyType, Get: (Func<object>)(() => p.GetValue(viewModel))))
                .Concat(viewModel.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => !m.IsSpecialName && m.GetParameters().Length == 0)
                    .Select(m => (Name: m.Name + "()", Type: m.ReturnType, Get: (Func<object>)(() => m.Invoke(viewModel, null)))));
            foreach (var (name, type, get) in members.Where(m => Observed(m.Type) != null))
            {
                var states = observed[name] = new Dictionary<Type, object>();
                typeof(ConsoleHost).GetMethod(nameof(Observe), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(Observed(type))
                    .Invoke(null, new[] { get(), (Action<object>)(state => Keep(viewModel, states, state)) });
            }

            foreach (var property in viewModel.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => Requested(p.PropertyType) != null))
            {
                typeof(ConsoleHost).GetMethod(nameof(Listen), BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(Requested(property.PropertyType))
                    .Invoke(null, new[] { property.GetValue(viewModel), (Action<object>)Ask });
            }
        }

        private static void Listen<T>(IMvxInteraction<T> interaction, Action<object> ask) => interaction?.Requested += (sender, request) => ask(request);

        /// <summary>
        /// The T of an IMvxInteraction type, else null.
        /// </summary>
        private static Type Requested(Type type) => type.GetInterfaces().Append(type)
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxInteraction<>))?.GetGenericArguments()[0];

        /// <summary>
        /// A request that carries a callback is a dialog of its view: its texts are printed, and the
        /// next line, converted to what the callback takes, answers it; an empty line cancels.
        /// </summary>
        private async void Ask(object request)
        {
            var values = request?.GetType().GetProperties().Select(p => Value(p, request)).ToList() ?? new List<object>();
            var callback = values.OfType<Delegate>().FirstOrDefault();
            var type = callback?.GetType().GetMethod("Invoke").GetParameters().FirstOrDefault()?.ParameterType;
            if (type == null)
            {
                return;
            }

            var choices = type.IsEnum ? $" ({string.Join(", ", Enum.GetNames(type))})" : string.Empty;
            var line = await _console.AskAsync($"(dialog) {string.Join(" ", values.Where(IsModel).Prepend(request).Select(v => Summary(v, false)))}  <{type.Name}>{choices}");
            try
            {
                if (!string.IsNullOrEmpty(line))
                {
                    callback.DynamicInvoke(Convert(line, type, request));
                }
            }
            catch (Exception e)
            {
                Output.WriteLine($"(failed) {e.GetBaseException().Message}");
            }
        }

        /// <summary>
        /// States that the current screen posts, unless shown already, show the screen again once
        /// the host waits for a line, once for the states posted together.
        /// </summary>
        private void Keep(IMvxViewModel viewModel, Dictionary<Type, object> states, object state)
        {
            lock (states)
            {
                states[state?.GetType() ?? typeof(object)] = state;
            }

            var posted = Interlocked.Increment(ref _posted);
            if (viewModel == _presenter.Current)
            {
                Task.Delay(200).ContinueWith(_ =>
                {
                    if (posted == _posted && _shown != posted && _waitingForLine && !_console.HasQuestion)
                    {
                        Show(_presenter.Current);
                    }
                });
            }
        }

        private static void Observe<T>(ObservableData<T> data, Action<object> keep) => data?.Observe(state => keep(state));

        /// <summary>
        /// The T of an ObservableData type, else null.
        /// </summary>
        private static Type Observed(Type type) => type == null ? null
            : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(ObservableData<>) ? type.GetGenericArguments()[0] : Observed(type.BaseType);

        private static List<object> Snapshot(Dictionary<Type, object> states)
        {
            lock (states)
            {
                return states.Values.ToList();
            }
        }

        /// <summary>
        /// "Path [argument]": runs the command at the path with the argument, calls the method
        /// there with it, or taps the item at the path, or at the argument's index in the list
        /// at the path.
        /// </summary>
        private Task Run(string path, string argument)
        {
            var (owner, target) = Resolve(_presenter.Current, path);
            switch (target)
            {
                case ICommand command:
                    return Execute(command, argument == null ? null : Convert(argument, Parameter(command) ?? typeof(string), owner), path);
                case MethodInfo method:
                    return method.Invoke(owner, method.GetParameters().Select(p => Convert(argument ?? string.Empty, p.ParameterType, owner)).ToArray()) as Task ?? Task.CompletedTask;
                default:
                    return Tap(Item(target, path, argument), path);
            }
        }

        /// <summary>
        /// The value at the path, or the item at the argument's index in the list there.
        /// </summary>
        private static object Item(object target, string path, string argument) => argument == null ? target
            : Items(target)?.ElementAtOrDefault(int.Parse(argument)) ?? throw new InvalidOperationException($"{path} has no item {argument}.");

        /// <summary>
        /// "Path [index]": a long press on the item, as the debug menu's view gives it: the item's
        /// options if it has them, else its long-press command.
        /// </summary>
        private Task LongPress(string line)
        {
            var words = line.Split(' ', 2);
            switch (Item(Resolve(_presenter.Current, words[0]).Target, words[0], words.ElementAtOrDefault(1)))
            {
                case DebugMenuItem { ShowOptions: { } options }:
                    options(null);
                    return Task.CompletedTask;
                case DebugMenuItem { LongPressActionCommand: { } command } item:
                    return Execute(command, item, words[0]);
                default:
                    throw new InvalidOperationException($"{line} has no long press.");
            }
        }

        /// <summary>
        /// What some Android views do each time they show, beyond binding: the leaderboards tab
        /// appears again and fetches its board while it has no filters; find my distance's layout
        /// ends its transition at once.
        /// </summary>
        private static Task Resume(IMvxViewModel viewModel)
        {
            switch (viewModel)
            {
                case GamesLeaderboardsViewModel leaderboards:
                    leaderboards.ViewAppearing();
                    return leaderboards.LocationFilterViewModel == null ? leaderboards.FetchLeaderboardCommand.ExecuteAsync() : Task.CompletedTask;
                case FindMyDistanceViewModel findMyDistance:
                    findMyDistance.DidTransition = true;
                    break;
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Taps an item as its view does: opens its view model request, else runs its command with
        /// its command parameter, else calls its action with the item itself where that fits; an
        /// item without any of them is shown.
        /// </summary>
        private Task Tap(object item, string name)
        {
            var values = item?.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0).Select(p => Value(p, item)).ToList() ?? new List<object>();
            if ((item as MvxViewModelRequest ?? values.OfType<MvxViewModelRequest>().FirstOrDefault()) is { } request)
            {
                return _presenter.Show(request);
            }

            if (values.OfType<ICommand>().FirstOrDefault() is { } command)
            {
                return Execute(command, item.GetType().GetProperty("CommandParameter")?.GetValue(item), name);
            }

            if (values.OfType<Delegate>().FirstOrDefault() is { } action)
            {
                return action.DynamicInvoke(action.GetType().GetMethod("Invoke").GetParameters().Select(p => p.ParameterType.IsInstanceOfType(item) ? item : null).ToArray()) as Task ?? Task.CompletedTask;
            }

            Describe(name, item, string.Empty, true);
            return Task.CompletedTask;
        }

        private Task Execute(ICommand command, object parameter, string name)
        {
            if (!command.CanExecute(parameter))
            {
                Output.WriteLine($"({name} can't run now)");
                return Task.CompletedTask;
            }

            return command is IMvxAsyncCommand asyncCommand ? asyncCommand.ExecuteAsync(parameter) : Task.Run(() => command.Execute(parameter));
        }

        /// <summary>
        /// Follows a path of property names and list indexes ("HomeItems.3.Items" or
        /// "HomeItems[3].Items") from the view model, where a name that an object lacks may name a
        /// value of a state that it posted ("FriendsSections[0].Friends"); gives the object of the
        /// last step and what that step reaches: a value, or a method of that object.
        /// </summary>
        private (object Owner, object Target) Resolve(object viewModel, string path)
        {
            object owner = null, target = viewModel;
            foreach (var step in path.Replace('[', '.').Replace("]", string.Empty).Split('.', StringSplitOptions.RemoveEmptyEntries))
            {
                bool Named(PropertyInfo p) => string.Equals(p.Name, step, StringComparison.OrdinalIgnoreCase);
                owner = Properties(target).Any(Named) ? target : States(target).FirstOrDefault(state => Properties(state).Any(Named)) ?? target;
                var property = Properties(owner).FirstOrDefault(Named);
                target = int.TryParse(step, out var index) && Items(owner) is { } items ? items.ElementAtOrDefault(index)
                    : property != null ? Value(property, owner)
                    : Methods(owner).FirstOrDefault(m => string.Equals(m.Name, step, StringComparison.OrdinalIgnoreCase))
                        ?? throw new InvalidOperationException($"{owner?.GetType().Name ?? "null"} has no {step}.");
            }

            return (owner, target);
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
            var words = assignment.Split(' ', 2);
            var (owner, _) = Resolve(_presenter.Current, words[0]);
            var name = words[0].Split('.').Last();
            var property = Properties(owner).FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase) && p.CanWrite)
                ?? throw new InvalidOperationException($"{owner.GetType().Name} has no settable {name}.");
            property.SetValue(owner, Convert(words.ElementAtOrDefault(1) ?? string.Empty, property.PropertyType, owner));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Text that the type's converter reads, else the item at that index of a listed collection
        /// that fits the type, else the value at that path from the owner; "null" is null.
        /// </summary>
        private object Convert(string text, Type type, object owner)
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

            if (int.TryParse(text, out var index))
            {
                return Lists(owner).Select(items => items.ElementAtOrDefault(index)).FirstOrDefault(type.IsInstanceOfType);
            }

            var (_, value) = Resolve(owner, text);
            return type.IsInstanceOfType(value) ? value : throw new InvalidOperationException($"\"{text}\" is no {type.Name}.");
        }

        /// <summary>
        /// The lists that the screen shows of an object: its own, those of its models one level
        /// down, and those of the states it posted.
        /// </summary>
        private IEnumerable<IEnumerable<object>> Lists(object owner)
        {
            var values = Properties(owner).Select(p => Value(p, owner)).Concat(States(owner)).ToList();
            return values.Concat(values.Where(IsModel).SelectMany(model => Properties(model).Select(p => Value(p, model))))
                .Select(Items).Where(items => items != null);
        }

        /// <summary>
        /// The latest states that an object posted, of each kind.
        /// </summary>
        private IEnumerable<object> States(object owner) => _states.TryGetValue(owner, out var observed) ? observed.Values.SelectMany(Snapshot) : Enumerable.Empty<object>();

        private static PropertyInfo[] Properties(object owner) => owner.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType.Assembly != typeof(MvxViewModel).Assembly && Observed(p.PropertyType) == null).ToArray();

        /// <summary>
        /// The public methods of the app's own that a view calls: none or one argument, no
        /// ObservableData (whose states the screen shows), no lifecycle of a framework's interface.
        /// </summary>
        private static IEnumerable<MethodInfo> Methods(object owner) => owner.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .Where(m => !m.IsSpecialName && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && Observed(m.ReturnType) == null
                && m.GetBaseDefinition().DeclaringType.Namespace?.StartsWith(nameof(SyvaTro)) == true
                && !owner.GetType().GetInterfaces().Where(i => i.Namespace?.StartsWith(nameof(SyvaTro)) != true).SelectMany(i => i.GetMethods()).Any(frameworkMethod => frameworkMethod.Name == m.Name));

        private static object Value(PropertyInfo property, object owner)
        {
            try
            {
                return property.GetValue(owner);
            }
            catch (TargetInvocationException e)
            {
                return $"({e.InnerException?.GetType().Name})";
            }
        }

        private static Type Parameter(object command) => command?.GetType().GetInterfaces()
            .FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IMvxCommand<>))?.GetGenericArguments()[0];

        /// <summary>
        /// The items of a list (the practice table's rows begin with its average and consistency
        /// rows where its view shows them), or the spots of a render view model that its view taps;
        /// else null.
        /// </summary>
        private static IEnumerable<object> Items(object value) => value switch
        {
            string => null,
            TableViewOrderedSection table => (table.UsedGroupedAverages || table.ShowOnlyAveragesIfEmpty && table.Count == 0 ? new object[] { table.AverageItem, table.ConsistencyItem } : new object[0]).Concat(table).ToList(),
            IEnumerable items => items.Cast<object>().ToList(),
            QuavitoBaseSkiaRenderViewModel render => render.Renderer?.ChildRenderings
                .SelectMany(r => r.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance).Select(f => f.GetValue(r)))
                .OfType<IEnumerable>().Where(spots => !(spots is string)).SelectMany(spots => spots.Cast<object>())
                .Where(spot => spot?.GetType().GetProperty("OnTapAction") != null).ToList(),
            _ => null
        };

        /// <summary>
        /// An object of the app's own that no text converter reads.
        /// </summary>
        private static bool IsModel(object value) => value?.GetType().Namespace?.StartsWith(nameof(SyvaTro)) == true && !IsPlain(value.GetType());

        /// <summary>
        /// A model's own text (a record's is not one).
        /// </summary>
        private static bool HasText(object model) => model.ToString() != model.GetType().ToString() && model.GetType().GetMethod("<Clone>$") == null;

        /// <summary>
        /// A model shows its own text or else its type and plain values but empty ones (null,
        /// blank, a value type's default), and inline the labels of its plain lists.
        /// </summary>
        private static string Summary(object item, bool inline)
        {
            if (Items(item) is { } items)
            {
                return $"({items.Count()} items)";
            }

            if (!IsModel(item))
            {
                return Label(item);
            }

            var hasText = HasText(item);
            var values = Properties(item).Select(p => (Property: p, Value: Value(p, item)))
                .Where(v => !hasText && IsPlain(v.Property.PropertyType) && !IsEmpty(v.Value) || inline && Items(v.Value) != null && !IsModel(v.Value))
                .Select(v => $"{v.Property.Name} = {(Items(v.Value) is { } list ? $"[{string.Join(", ", list.Select(Label))}]" : Text(v.Value))}").ToList();
            return hasText && values.Count == 0 ? Text(item) : $"{(hasText ? Text(item) : item.GetType().Name)} {{ {string.Join(", ", values)} }}";
        }

        /// <summary>
        /// A short name: a pair's key and value, a model's own text, its name or title, or else its
        /// first text.
        /// </summary>
        private static string Label(object item) => item?.GetType() is { IsGenericType: true } type && type.GetGenericTypeDefinition() == typeof(KeyValuePair<,>)
            ? $"{Label(type.GetProperty("Key").GetValue(item))} = {Label(type.GetProperty("Value").GetValue(item))}"
            : IsModel(item) && !HasText(item) ? Properties(item).Where(p => p.PropertyType == typeof(string)).OrderBy(p => p.Name is "Name" or "Title" ? 0 : 1).Select(p => Value(p, item) as string).FirstOrDefault(t => !string.IsNullOrEmpty(t)) ?? item.GetType().Name
            : Text(item);

        private static bool IsEmpty(object value) => value == null || value is string text && string.IsNullOrWhiteSpace(text)
            || value.GetType().IsValueType && value.Equals(Activator.CreateInstance(value.GetType()));

        private static bool IsPlain(Type type) => type == typeof(Type) || TypeDescriptor.GetConverter(type).CanConvertFrom(typeof(string));

        private static string Text(object value) => value switch
        {
            null => "null",
            string text => text,
            Type type => type.Name,
            IEnumerable items => $"({items.Cast<object>().Count()} items)",
            _ => value.ToString()
        };
    }
}
