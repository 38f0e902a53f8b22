namespace Vim25Api {
    
    
    /// <summary>
    ///Provides data for the <see cref='PowerUpHostFromStandBy_TaskCompletedEventHandler'/> events.
    ///</summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.17929")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.ComponentModel.DesignerCategoryAttribute("code")]
    public partial class PowerUpHostFromStandBy_TaskCompletedEventArgs : global::System.ComponentModel.AsyncCompletedEventArgs {
        
        private object[] results;
        
        /// <summary>
        /// Keeps the array reference as passed. The exception, cancel flag and user state are
        /// handed to the base class.
        /// </summary>
        internal PowerUpHostFromStandBy_TaskCompletedEventArgs(object[] results, global::System.Exception exception, bool cancelled, object userState) : 
                base(exception, cancelled, userState) {
            this.results = results;
        }
        
        /// <summary>
        ///Gets the '<see cref='returnval'/>' property value from the struct received in the '<see cref='PowerUpHostFromStandBy_TaskCompletedEventArgs.Result'/>' method.
        ///</summary>
        public global::Vim25Api.ManagedObjectReference Result {
            get {
                // Must precede the index: a failed call throws TargetInvocationException wrapping
                // Error, and a cancelled one throws InvalidOperationException.
                this.RaiseExceptionIfNecessary();
                // A null element yields a null reference.
                return ((global::Vim25Api.ManagedObjectReference)(this.results[0]));
            }
        }
    }
}
