/*
 * Routes commands to handlers through the MvvmLight default messenger and turns each handler's
 * outcome into a status object. Register and RegisterAsync wrap the caller's delegate in an action
 * that takes one of the wrapper classes below. They store that action in a static list and
 * subscribe it for the recipient. Invoke and InvokeAsync build the matching wrapper with a
 * callback that writes into a local variable, send it, and read that variable once Send returns.
 * The sync and async families use different wrapper types, so a handler added with Register is not
 * reached by InvokeAsync, and one added with RegisterAsync is not reached by Invoke.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Bradevik.RemoteControl.Infrastructure;
using GalaSoft.MvvmLight.Messaging;
using System;

namespace Bradevik.RemoteControl
{
    /// <summary>
    /// Предоставляет API к RemoteControl Module
    /// </summary>
    public static class RemoteControlMediator
    {
        /// <summary>
        /// Регистрация обработчика команды
        /// </summary>
        /// <typeparam name="TCommand">Обрабатываемая команда</typeparam>
        /// <param name="recipient">Объект принимающий команду</param>
        /// <param name="action">Действие обрабатывающее команду</param>
        public static void Register<TCommand>(object recipient, Action<TCommand> action) where TCommand : BaseCommand
        {
            // Handler exceptions are caught here and reported as an Error result holding only
            // ex.Message, so a throwing handler does not propagate out of Messenger.Send to the
            // invoker.
            Action<BaseCommandCallbackWrapper<TCommand>> outerAction = commandWrapper =>
            {
                try
                {
                    action(commandWrapper.Command);
                    commandWrapper.Callback(new ExecutionResult { Status = ExecutionStatus.Ok });
                }
                catch(Exception ex)
                {
                    commandWrapper.Callback(new ExecutionResult { Status = ExecutionStatus.Error, Exception = ex.Message });
                }
            };
            // Keeps a strong reference to the wrapping closure; the messenger holds registrations
            // weakly, so without this list the closure could be collected and the handler would
            // stop receiving commands.
            internalActions.Add(outerAction);

            Messenger.Default.Register(recipient, outerAction);
        }

        public static ExecutionResult Invoke<TCommand>(TCommand command) where TCommand : BaseCommand
        {
            // Stays null when no handler is registered for this exact wrapper type, and that null
            // is what the caller gets back. With several handlers, each one calls the callback and
            // the last write wins.
            ExecutionResult result = null;

            var commandWrapper = new BaseCommandCallbackWrapper<TCommand>
            {
                Command = command,
                Callback = res=>
                {
                    result = res;
                }
            };
            // Send delivers synchronously, so by the time it returns every matching handler has
            // run and set result.
            Messenger.Default.Send(commandWrapper);
            return result;
        }

        /// <summary>
        /// Регистрация обработчика команды
        /// </summary>
        /// <typeparam name="TCommand">Обрабатываемая команда</typeparam>
        /// <param name="recipient">Объект принимающий команду</param>
        /// <param name="func">Функция обрабатывающая команду</param>
        public static void Register<TCommand, TData>(object recipient, Func<TCommand, TData> func) where TCommand : BaseDataCommand<TData>
        {
            Action<BaseDataCommandCallbackWrapper<TCommand, TData>> outerAction = commandWrapper =>
            {
                try
                {
                    // func runs inside the object initializer, so if it throws, no Ok result is
                    // built and the catch reports Error instead.
                    commandWrapper.Callback(new ExecutionDataResult<TData>{ Status = ExecutionStatus.Ok, Data = func(commandWrapper.Command) });
                }
                catch (Exception ex)
                {
                    commandWrapper.Callback(new ExecutionDataResult<TData> { Status = ExecutionStatus.Error, Exception = ex.Message });
                }
            };
            internalActions.Add(outerAction);

            Messenger.Default.Register(recipient, outerAction);
        }

        /// <summary>
        /// TData cannot be inferred from the constraint on TCommand, so callers must write out both
        /// type arguments.
        /// </summary>
        public static ExecutionDataResult<TData> Invoke<TCommand, TData>(TCommand command) where TCommand : BaseDataCommand<TData>
        { 
            ExecutionDataResult<TData> result = null;

            var commandWrapper = new BaseDataCommandCallbackWrapper<TCommand, TData>
            {
                Command=command,
                Callback = res =>
                {
                    result = res;
                }
            };
            Messenger.Default.Send(commandWrapper);
            return result;
        }

        /// <summary>
        /// Регистрация обработчика Асинхронной команды
        /// </summary>
        /// <typeparam name="TCommand">Обрабатываемая команда</typeparam>
        /// <param name="recipient">Объект принимающий команду</param>
        /// <param name="action">Асинхронная функция обрабатывающая команду</param>
        public static void RegisterAsync<TCommand>(object recipient, Func<TCommand, Task> action) where TCommand : BaseCommand
        {
            // The handler's task is passed back without being awaited; awaiting it and mapping its
            // outcome to a status is done in InvokeAsync.
            Action<BaseCommandAsyncCallbackWrapper<TCommand>> outerAction = commandWrapper => commandWrapper.Callback(action(commandWrapper.Command));
            internalActions.Add(outerAction);
            Messenger.Default.Register(recipient, outerAction);
        }

        /// <summary>
        /// Ассинхронная отправка команды
        /// </summary>
        public static async Task<ExecutionResult> InvokeAsync<TCommand>(TCommand command) where TCommand: BaseCommand
        {
            // Holds the handler's task after Send; null means no handler for
            // BaseCommandAsyncCallbackWrapper<TCommand> was registered.
            Task asyncResult=null;
            var commandWrapper = new BaseCommandAsyncCallbackWrapper<TCommand>
            {
                Command=command,
                Callback = res =>
                {
                    asyncResult = res;
                }
            };
            Messenger.Default.Send(commandWrapper);
            if (asyncResult != null)
            {
                try
                {
                    // A faulted or cancelled task rethrows here and is mapped to an Error result
                    // carrying the exception message.
                    await asyncResult;
                    return new ExecutionResult { Status = ExecutionStatus.Ok };
                }
                catch (Exception ex)
                {
                    return new ExecutionResult { Status = ExecutionStatus.Error, Exception = ex.Message };
                }
            }
            // Null, rather than an Error result, signals that no handler took the command.
            return null;
         }

        /// <summary>
        /// Регистрация обработчика команды
        /// </summary>
        /// <typeparam name="TCommand">Обрабатываемая команда</typeparam>
        /// <param name="recipient">Объект принимающий команду</param>
        /// <param name="asyncFunc">Асинхронная функция обрабатывающая команду</param>
        public static void RegisterAsync<TCommand, TData>(object recipient, Func<TCommand, Task<TData>> asyncFunc) where TCommand : BaseDataCommand<TData>
        {
            // As in the non-data overload, the task goes back unawaited and InvokeAsync awaits it.
            Action<BaseDataCommandAsyncCallbackWrapper<TCommand, TData>> outerAction = commandWrapper => commandWrapper.Callback(asyncFunc(commandWrapper.Command));
            internalActions.Add(outerAction);
            Messenger.Default.Register(recipient, outerAction);
        }
        
        public static async Task<ExecutionDataResult<TData>> InvokeAsync<TCommand, TData>(TCommand command) where TCommand : BaseDataCommand<TData>
        {
            Task<TData> asyncData = null;
            var commandWrapper = new BaseDataCommandAsyncCallbackWrapper<TCommand, TData>
            {
                Command = command,
                Callback = res =>
                {
                    asyncData = res;
                }
            };
            Messenger.Default.Send(commandWrapper);
            if (asyncData != null)
            {
                try
                {
                    // The await sits inside the initializer, so an Ok result with Data is built
                    // only when the task completes successfully; a fault jumps to the catch.
                    return new ExecutionDataResult<TData> {Status = ExecutionStatus.Ok, Data = await asyncData };
                }
                catch (Exception ex)
                {
                    return new ExecutionDataResult<TData> { Status = ExecutionStatus.Error, Exception = ex.Message };
                }
            }
            // Null here likewise means no handler was registered for this command and data type
            // pair.
            return null;
        }

        /// <summary>
        /// One entry is added per registration call and entries stay for the life of the process,
        /// keeping each wrapping closure reachable.
        /// </summary>
        private static List<object> internalActions = new List<object>();
    }

    /// <summary>
    /// Message carrying a command plus the callback through which a synchronous handler reports its
    /// ExecutionResult back to Invoke.
    /// </summary>
    class BaseCommandCallbackWrapper<TCommand> where TCommand : BaseCommand
    {
        public TCommand Command { get; set; }
        public Action<ExecutionResult> Callback { get; set; }
    }

    /// <summary>
    /// Same shape for data commands; the callback receives an ExecutionDataResult carrying the
    /// handler's return value.
    /// </summary>
    class BaseDataCommandCallbackWrapper<TCommand,TData> where TCommand : BaseDataCommand<TData>
    {
        public TCommand Command { get; set; }
        public Action<ExecutionDataResult<TData>> Callback { get; set; }
    }

    /// <summary>
    /// Async message whose callback receives the handler's Task, letting InvokeAsync await it after
    /// Send returns.
    /// </summary>
    class BaseCommandAsyncCallbackWrapper<TCommand> where TCommand : BaseCommand
    {
        public TCommand Command { get; set; }
        public Action<Task> Callback { get; set; }
    }

    /// <summary>
    /// Async data message whose callback receives the handler's Task&lt;TData&gt;, awaited by
    /// InvokeAsync to fill Data.
    /// </summary>
    class BaseDataCommandAsyncCallbackWrapper<TCommand,TData> where TCommand : BaseDataCommand<TData>
    {
        public TCommand Command { get; set; }
        public Action<Task<TData>> Callback { get; set; }
    }
}
