namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='AddStandaloneHost_TaskCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class AddStandaloneHost_TaskCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps the caller's array reference as given. The base class stores the exception, the
        /// cancel flag and the user state.
        /// </summary>
        internal AddStandaloneHost_TaskCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='AddStandaloneHost_TaskCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // This runs first, so that a failed or cancelled call throws before element zero
                // is read.
                this.RaiseExceptionIfNecessary();
                // A null element yields null, and a value of another type throws
                // InvalidCastException.
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
