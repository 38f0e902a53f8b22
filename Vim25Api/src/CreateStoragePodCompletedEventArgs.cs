namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='CreateStoragePodCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class CreateStoragePodCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Stores the caller's array without copying; the base class holds the exception, cancel
        /// flag and user state.
        /// </summary>
        internal CreateStoragePodCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='CreateStoragePodCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // Throws before indexing when the call failed or was cancelled; a set Error
                // arrives wrapped in TargetInvocationException.
                this.RaiseExceptionIfNecessary();
                // Only element zero is read; another type there throws InvalidCastException.
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
