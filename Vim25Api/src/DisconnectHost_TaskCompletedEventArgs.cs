namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='DisconnectHost_TaskCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DisconnectHost_TaskCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps a reference to the array as passed. The base class keeps the error and cancel
        /// state that Result checks.
        /// </summary>
        internal DisconnectHost_TaskCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='DisconnectHost_TaskCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // This runs first, so a failed call surfaces as TargetInvocationException and a
                // cancelled one as InvalidOperationException, never as an indexing fault.
                this.RaiseExceptionIfNecessary();
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
