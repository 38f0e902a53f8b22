namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='UpdateDVSHealthCheckConfig_TaskCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class UpdateDVSHealthCheckConfig_TaskCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the array reference without copying it. The base class keeps the error and cancel
        /// state that Result consults.
        /// </summary>
        internal UpdateDVSHealthCheckConfig_TaskCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='UpdateDVSHealthCheckConfig_TaskCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // This must stay ahead of the index, so that a reply is read only from a call that
                // neither failed nor was cancelled.
                this.RaiseExceptionIfNecessary();
                // Only element zero is read; if it holds another type, the cast throws
                // InvalidCastException.
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
