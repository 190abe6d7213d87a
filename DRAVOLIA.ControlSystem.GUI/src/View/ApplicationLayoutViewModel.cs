/*
 * Holds application-wide state for the layout, namely whether a user is authenticated and whether
 * service mode is on, both raised as change notifications through NotifyStorage. The start, stop
 * and pause commands each send a new machine command object to the command executor. An
 * authentication listener keeps the two flags in step with log-ins and log-outs. One instance is
 * shared and can also be reached through Instance.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using DRAVOLIA.ControlSystem.Core;
using DRAVOLIA.ControlSystem.Core.Authorization;
using DRAVOLIA.ControlSystem.Core.Event;
using DRAVOLIA.ControlSystem.Core.Machine.Command;
using DRAVOLIA.ControlSystem.GUI.Util;
using DRAVOLIA.WPFUtil.Command;

namespace DRAVOLIA.ControlSystem.GUI.View
{
    
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ApplicationLayoutViewModel : NotifyStorage {

        public static ApplicationLayoutViewModel Instance { get; protected set; }
        
        public bool IsInService
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool IsAuthenticated
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ICommand StartCommand { get; }
        public ICommand StopCommand { get; }
        public ICommand PauseCommand { get; }
        
        private readonly DelegateEventListener<AuthenticationEvent> authenticationListener;
        
        protected readonly CommandExecutor commandExecutor;

        [ImportingConstructor]
        internal ApplicationLayoutViewModel(IEventDispatcher eventDispatcher, CommandExecutor commandExecutor)
        {
            // Only one instance may exist: a second construction throws, so Instance refers to the
            // first and only one built.
            if (Instance != null) throw new InvalidOperationException("Instance already set.");
            Instance = this;
            this.commandExecutor = commandExecutor;
            
            authenticationListener = new DelegateEventListener<AuthenticationEvent>(eventDispatcher, Authentication);
            
            StartCommand = new SimpleCommand(Start);
            StopCommand = new SimpleCommand(Stop);
            PauseCommand = new SimpleCommand(Pause);
        }

        private void Start(object o)
        {
            commandExecutor.ExecuteCommand(new StartCommand());
        }

        private void Stop(object o)
        {
            commandExecutor.ExecuteCommand(new StopCommand());
        }

        private void Pause(object o) {
            commandExecutor.ExecuteCommand(new PauseCommand());
        }

        private void Authentication(AuthenticationEvent ev)
        {
            // Any authentication event while someone is logged in leaves service mode first; for
            // example, logging out from service mode sets IsInService to false, then
            // IsAuthenticated to false.
            if (IsAuthenticated) IsInService = false;
            IsAuthenticated = ev.IsLoggingIn;
        }

    }
    
    
}
