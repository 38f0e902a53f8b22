namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='DVSRollback_TaskCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class DVSRollback_TaskCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps a reference to the caller's array, not a copy. The exception, cancel flag and user
        /// state go to the base class, which decides whether reading Result throws.
        /// </summary>
        internal DVSRollback_TaskCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='DVSRollback_TaskCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // This check runs before indexing, so a failed or cancelled call throws here
                // instead of returning a reply.
                this.RaiseExceptionIfNecessary();
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
